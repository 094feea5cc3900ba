namespace BribeRia.Interfaces
{
    public interface IServiceHelper
    {
        /// <summary>
        /// Opens the dialler on the number, as DependencyServicesHelper.DialNumber does.
        /// </summary>
        void GetCallDial(string number);
    }
}

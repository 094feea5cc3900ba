using BribeRia.HelperClasses;

namespace BribeRia.PopupClasses
{
    /// <summary>
    /// The network error message in a NormalOkAlert.
    /// </summary>
    public class NoNetAlert : NormalOkAlert
    {
        public NoNetAlert(bool isClose) : base(Constants.msg_failure_internet, isClose)
        {
        }
    }
}

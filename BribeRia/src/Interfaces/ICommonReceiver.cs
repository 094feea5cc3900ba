namespace BribeRia.Interfaces
{
    /// <summary>
    /// Marks a sender or subscriber of the MessagingCenter channels "CommonReceiver" and
    /// "ScreenReceiver" (an int from Constants.TypeofReceiver) and "LocationReceiver" (a location).
    /// </summary>
    public interface ICommonReceiver
    {
    }
}

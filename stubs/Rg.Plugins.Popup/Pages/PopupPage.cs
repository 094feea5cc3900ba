// Stand-in for Rg.Plugins.Popup's PopupPage (not served here): a page shown over the current one through PopupNavigation.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        /// <summary>
        /// When true, a tap on the dimmed background outside the content closes the pop-up.
        /// </summary>
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}

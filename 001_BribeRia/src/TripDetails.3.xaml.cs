using System.ComponentModel;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeRia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripDetails : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Builds the page from its XAML; the list and its tap handlers are declared there, not in
        /// code.
        /// </summary>
        public TripDetails()
        {
            // Must run before any named XAML element is touched, since it creates them.
            InitializeComponent();
        }
    
    }
}

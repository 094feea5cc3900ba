using System.ComponentModel;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeRia
{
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

        /// <summary>
        /// Opened on an accepted trip: from the ride request with its loaded data, or from the
        /// schedule (rideData null, fromSchedule true), where the trip is loaded on appearing.
        /// </summary>
        public TripDetails(string mobileNo, string rideType, string distanceText, ModelClasses.ViewData rideData, string tripNo, string startTime, string endTime, bool fromSchedule) : this()
        {
            drivermobilenumber = mobileNo;
            RideType = rideType;
            DistanceText = distanceText;
            PageData = rideData;
            TripNo = tripNo;
            StartTime = startTime;
            EndTime = endTime;
            IsFromSchedule = fromSchedule;
            Title = HelperClasses.Constants.PAGE_TRIP + tripNo;
            BindingContext = this;
        }

    }
}

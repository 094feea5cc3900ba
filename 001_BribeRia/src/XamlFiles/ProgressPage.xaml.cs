using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BribeRia.Interfaces;

namespace BribeRia.XamlFiles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgressPage : ContentPage, INotifyPropertyChanged, ICommonReceiver
    {
        public ProgressPage()
        {
            // InitializeComponent builds the controls declared in the XAML, so named elements stay
            // null until it runs; keep it before any code that touches them.
            InitializeComponent();
        }
    }
}

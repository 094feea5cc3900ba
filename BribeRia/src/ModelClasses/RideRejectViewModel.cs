/*
 * Builds the reject-reason choices for a picker from a collection of driver actions, keyed by
 * numeric action ID. It also tracks the selected index and raises property-change notifications
 * for binding.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BribeRia.ModelClasses
{
    public class RideRejectViewModel : INotifyPropertyChanged
    {
        private Dictionary<int, string> myList;
        private int selectedIndex;
        /// <summary>
        /// myList must exist before LoadData runs, because LoadData adds through the MyList getter.
        /// </summary>
        public RideRejectViewModel(Collection<DriverAction> driverActions)
        {
            myList = new Dictionary<int, string>();
            // -1 marks that nothing is selected.
            selectedIndex = -1;
            LoadData(driverActions);
        }

        void LoadData(Collection<DriverAction> driverActions)
        {
            try
            {
                // Only a null collection falls back to the four built-in reasons keyed 0 to 3. An
                // empty collection leaves the dictionary empty.
                if(driverActions!=null)
                {
                    foreach (var Item in driverActions)
                    {
                        // Convert.ToInt32 turns a null ActionId into 0 and throws on non-numeric
                        // text, and a duplicate key throws in Add. The empty catch stops the loop
                        // at the first failure and keeps entries already added. For example, IDs
                        // "1", "2", "2" load 1 and 2, then stop.
                        MyList.Add(System.Convert.ToInt32(Item.ActionId), Item.RejectReason);
                    }
                }
                else
                {
                    MyList.Add(0, "Cannot Report to Duty due to personal reasons");
                    MyList.Add(1, "Vehicle Breakdown");
                    MyList.Add(2, "On Planned Leave");
                    MyList.Add(3, "Others");
                }

            }
            catch (System.Exception)
            {

            }
        }

        public Dictionary<int, string> MyList
        {
            get
            {
                return myList;
            }
            // Notifies only when the whole dictionary is replaced. Adds to the existing dictionary
            // raise nothing.
            set
            {
                myList = value;
                NotifyPropertyChanged("MyList");
            }
        }

        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                // Returning early skips a notification when the value has not changed.
                if (value == selectedIndex)
                {
                    return;
                }
                selectedIndex = value;
                NotifyPropertyChanged("SelectedIndex");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }    
}

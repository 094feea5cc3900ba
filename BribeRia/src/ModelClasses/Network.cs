using System;
using System.ComponentModel;

namespace BribeRia.ModelClasses
{
    /// <summary>
    /// One shared object meant for binding a network error flag to page headers.
    /// </summary>
    public class Network : INotifyPropertyChanged
    {
        private static Network instance;
        /// <summary>
        /// Backing field for IsNetworkError.
        /// </summary>
        private bool isNetworkError;

        #region PublicVariables
        /// <summary>
        /// Title variable is used for the Page name header
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Plain auto-property, so a change raises no PropertyChanged.
        /// </summary>
        public bool IsInitialized { get; set; }

        /// <summary>
        /// Static Variable to be called throughout the Application
        /// </summary>
        public static Network Instance
        {
            get
            {
                // Created lazily on the first read. Every page that binds to Instance sees the
                // same flag.
                if (instance == null)
                {
                    instance = new Network();
                }
                return instance;
            }
        }

        /// <summary>
        /// Flags a network error
        /// </summary>
        public bool IsNetworkError
        {
            get
            {
                return isNetworkError;
            }
            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                isNetworkError = value;
                OnPropertyChanged("IsNetworkError");
            }
        }
        #endregion PublicVariables

        #region PropertyEvents
        /// <summary>
        /// Ensures binding 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;



        /// <summary>
        /// Ensures Dynamic binding for Networkerror and title labels
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers, the change is silently dropped.
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion PropertyEvents
    }
}

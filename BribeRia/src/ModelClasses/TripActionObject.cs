using System;

namespace BribeRia.ModelClasses
{
    /// <summary>
    /// Holds the values for one driver action on a trip. There is a single shared instance, so
    /// every field keeps whatever the previous action left in it. Code that builds a new action
    /// must reassign each field it relies on, including the bools and ints that would otherwise
    /// carry over. Coordinates, distance and speed are strings and are not parsed here, so empty or
    /// malformed text passes through. The UTC start and end times are longs with no unit enforced
    /// by this class. preDuration, preDistance, SealType and TotalTolls are ints that default to 0
    /// when never set.
    /// </summary>
    public class TripActionObject
    {
        #region PublicVariables

        private static TripActionObject instance;

        public static TripActionObject ActionInstance
        {
            get
            {
                // Created on the first read and never replaced afterwards. Any code holding
                // ActionInstance sees changes made through any other reference, so two actions
                // prepared at once would overwrite each other's fields.
                if (instance == null)
                {
                    instance = new ModelClasses.TripActionObject();
                }
                return instance;
            }
        }
        /// <summary>
        /// TripID variable will be passed and retrieved from the Service module  
        /// </summary>
        public string TripNumber { get; set; }

        /// <summary>
        /// Driver Action ID variable will be passed as well as retrieved
        /// </summary>
        public int ActionID { get; set; }

        /// <summary>
        /// Type flag updated if its a pick or a drop -- true means Pick
        /// </summary>     
        public bool IsPickType { get; set; }

        /// <summary>
        /// FacilityStart Flag -- true means FacilityStart
        /// </summary>     
        public bool IsFacilityStart { get; set; }

        /// <summary>
        /// SealType will be passed from the Controller to the Service module, which acts as an Index to store in the Database
        /// </summary>
        public int SealType { get; set; }

        /// <summary>
        /// This variable is used to store the Latitude value from the Location module, to be stored in the Database
        /// </summary>
        public string StartLat { get; set; }

        /// <summary>
        /// This variable is used to store the Longitude value from the Location module, to be stored in the Database
        /// </summary>
        public string StartLong { get; set; }

        /// <summary>
        /// This variable is used to store the Latitude value from the Location module, to be stored in the Service module
        /// </summary>
        public string DeviationLat { get; set; }

        /// <summary>
        /// This variable is used to store the Longitude value from the Location module, to be stored in the Service module
        /// </summary>
        public string DeviationLong { get; set; }

        /// <summary>
        /// This variable is used to store the Associate List to be Checked-In
        /// </summary>
        public string AssociateID { get; set; }

        /// <summary>
        /// This variable is used to store the AssociatePin -- For Check-In
        /// </summary>
        public string AssociatePin { get; set; }

        /// <summary>
        /// This variable is used to store the Latitude value from the Location module, to be stored in the Database
        /// </summary>
        public string Latitude { get; set; }

        /// <summary>
        /// This variable is used to store the Longitude value from the Location module, to be stored in the Database
        /// </summary>
        public string Longitude { get; set; }

        /// <summary>
        /// This variable is used to store the Distance Travelled from the GPS module, to be stored in the Database
        /// </summary>
        public string DistanceTravelled { get; set; }

        /// <summary>
        /// This variable is used to store the Speed from the GPS module, to be stored in the Database
        /// </summary>
        public string Speed { get; set; }

        /// <summary>
        /// This variable is used to check if the calls are being made Remote Check-In facility
        /// </summary>
        public bool IsRange { get; set; }

        /// <summary>
        /// This variable contains the reason for the pre-check-in
        /// </summary>
        public string ReasonID { get; set; }

        /// <summary>
        /// This variable contains the comments for the pre-check-in
        /// </summary>
        public string ReasonComments { get; set; }

        /// <summary>
        /// This variable contains the duration for current datetime and pick actualtimestamp
        /// </summary>
        public int preDuration { get; set; }

        /// <summary>
        /// This variable contains the distance for current datetime and pick actualtimestamp
        /// </summary>
        public int preDistance { get; set; }

        /// <summary>
        /// This variable is used to store the startime in utc for gps readings, to be stored in the Database
        /// </summary>
        public long StartTimeUTC { get; set; }

        /// <summary>
        /// This variable is used to store the endtime in utc for gps readings, to be stored in the Database
        /// </summary>
        public long EndTimeUTC { get; set; }

        /// <summary>
        ///  This variable is used to store the total tolls with the help of DirectionsApi
        /// </summary>
        public int TotalTolls { get; set; }

        /// <summary>
        /// This variable is used to store the Associate List and get loaded when the Driver Device is Offline as part of Checkin.
        /// </summary>
        public string AssociateCollection { get; set; }

        #endregion PublicVariables
    }
}

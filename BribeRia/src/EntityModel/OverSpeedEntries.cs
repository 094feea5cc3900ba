/*
 * Defines a row type that sqlite-net maps to a table, holding one speed reading with trip, phone,
 * vehicle, position, accuracy, speed and a UTC time stored as a long.
 */
using SQLite;

namespace BribeRia.EntityModel
{
    public class OverSpeedEntries
    {
        public OverSpeedEntries()
        {
        }

        /// <summary>
        /// Because of AutoIncrement, SQLite generates this key when the row is inserted.
        /// </summary>
        [SQLite.PrimaryKeyAttribute]
        [SQLite.AutoIncrementAttribute]
        public int ID
        {
            get;set;
        }
        public int FacilityID 
        { 
            get; set; 
        }

        public string TripNumber 
        { 
            get; set; 
        }

        public string MobileNumber
        {
            get; set;
        }

        public int SpeedType
        {
            get; set;
        }
        public double Latitude
        {
            get; set;
        }

        public double Longitude
        {
            get; set;
        }

        public double Accuracy
        {
            get; set;
        }

        public double Speed
        {
            get; set;
        }

        public long LastupdatedTimeinUTC
        {
            get; set;
        }

        /// <summary>
        /// The active flag is kept as an int, so it is stored and compared as an integer rather
        /// than a bool.
        /// </summary>
        public int bit_IsActive
        {
            get; set;
        }

        public int VehicleID
        {
            get; set;
        }
    }
}

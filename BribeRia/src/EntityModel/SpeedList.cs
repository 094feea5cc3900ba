/*
 * Describes a facility's speed settings with separate AM and PM speeds, each start time kept both
 * as a string and as hour and minute integers.
 */
namespace BribeRia.EntityModel
{
    public class SpeedList
    {
        public SpeedList()
        {
            
        }
        public string FacilityID { get; set; }
        public int SpeedType { get; set; }
        public string StartAM { get; set; }
        public string StartPM { get; set; }
        /// <summary>
        /// Speeds here are decimal, while OverSpeedEntries stores Speed as a double.
        /// </summary>
        public decimal AMSpeed { get; set; }
        public decimal PMSpeed { get; set; }
        public int StartAMHours { get; set; }
        public int StartAMMinutes { get; set; }
        public int StartPMHours { get; set; }
        public int StartPMMinutes { get; set; }
        public int SequenceOrder { get; set; }
    }
}

/*
 * One route leg, with distance and duration held both as display text and as string values.
 */
using Xamarin.Forms;

namespace BribeRia.ModelClasses
{
    public class ETA
    {
        public string Distance { get; set; }
        public string DistanceValueInMeters { get; set; }
        public string Duration { get; set; }
        public string DurationValueInSeconds { get; set; }
        public string StartAddress { get; set; }
        public string EndAddress { get; set; }
        public Location StartLocation { get; set; }
        public Location EndLocation { get; set; }
        public string Time { get; set; }   
    }
}

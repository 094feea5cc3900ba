/*
 * Groups route ETA legs, waypoint locations and a toll count into one result.
 */
using System.Collections.ObjectModel;

namespace BribeRia.ModelClasses
{
    public class DAOutputInfo
    {
        public Collection <ETA> EtaInfo { get; set; }
        public Collection <Location> WaypointInfo { get; set; }
        public int TotalTolls { get; set; }
       
    }   
}

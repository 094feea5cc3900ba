/*
 * Bundles the associates, one Summary plus a Summary collection, ETA entries, Location waypoints
 * and a toll count.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Maps;


namespace BribeRia.ModelClasses
{
   public  class ViewData
    {
        public Collection<Associate> Associates { set; get; }
        public Summary Summary { set; get; }
        public Collection<Summary> TripSummary { set; get; }
        public Collection<ETA> Eta { set; get; }
        public Collection<Location> Waypoints { set; get; }
        public int TotalTolls { set; get; }

    }
}

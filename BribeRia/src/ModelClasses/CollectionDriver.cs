/*
 * Wraps DriverAction items in one RideRejectReasons collection, null until assigned.
 */
using System.Collections.ObjectModel;

namespace BribeRia.ModelClasses
{
    public class CollectionDriver
    {
        public Collection<DriverAction> RideRejectReasons { get; set; }
    }
}

/*
 * Wraps NoShowAction items in one NoShowReasons collection, null until assigned.
 */
using System.Collections.ObjectModel;

namespace BribeRia.ModelClasses
{
    public class CollectionNoShow
    {
        public Collection<NoShowAction> NoShowReasons { get; set; }
    }
}

/*
 * Wraps ProfileDetails items in one DriverProfileDetails collection, null until assigned.
 */
using System.Collections.ObjectModel;

namespace BribeRia.ModelClasses
{
    public class ProfileCollection
    {
        public Collection<ProfileDetails> DriverProfileDetails { get; set; }
    }
}

/*
 * Pairs a bare AssociateID holder with ViewD, which collects such holders.
 */
using System.Collections.ObjectModel;

namespace BribeRia.ModelClasses
{
    public class TestID
    {
        public string AssociateID { get; set; }
    }
    public class ViewD
    {
        public Collection<TestID> IDs { get; set; }
    }
}

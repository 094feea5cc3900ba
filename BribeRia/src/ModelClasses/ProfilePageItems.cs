/*
 * Name/value pair for a profile list entry.
 */
namespace BribeRia.ModelClasses
{
    public class ProfilePageItems
    {
        public string Name { get; set; }
        public string value { get; set; }
    }
}

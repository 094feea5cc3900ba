namespace BribeRia.ModelClasses
{
    /// <summary>
    /// One labelled value of a list row.
    /// </summary>
    public class FieldClass
    {
        public string Label { get; set; }
        public string Field { get; set; }
    }
}

/*
 * Maps a JSON "text"/"value" pair, where the value is numeric.
 */
using Newtonsoft.Json;

namespace BribeRia.ModelClasses
{
   public class Element
    {
        [JsonProperty(PropertyName = "text")]
        public string Text { get; set; }

        [JsonProperty(PropertyName = "value")]
        public double Value { get; set; }

    }
}

/*
 * Shared single instance holding a flag and a string payload for posting.
 */
namespace BribeRia.ModelClasses
{
    public class PostDetails
    {
        private static PostDetails instance;

        public static PostDetails PostInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PostDetails();
                }
                return instance;
            }
        }

        public string Flag { get; set; }
        /// <summary>
        /// The payload is kept as a string; this class does no packing or unpacking itself.
        /// </summary>
        public string ZippedObjInString { get; set; }

    }
}

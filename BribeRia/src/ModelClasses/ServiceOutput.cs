/*
 * Shared single instance holding the last service content string and a success flag.
 */
namespace BribeRia.ModelClasses
{
    public class ServiceOutput
    {
        private static ServiceOutput instance;

        public static ServiceOutput ServiceInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ModelClasses.ServiceOutput();
                }
                return instance;
            }
        }

        public string Content { get; set; }

        /// <summary>
        /// Defaults to false until a caller sets it.
        /// </summary>
        public bool SuccessStatus { get; set; }

    }
}

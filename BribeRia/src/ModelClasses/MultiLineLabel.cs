/*
 * Label subclass with a plain Lines field, presumably for a platform renderer.
 */
using Xamarin.Forms;

namespace BribeRia.ModelClasses
{
    public class MultiLineLabel : Label
    {
        /// <summary>
        /// A public field rather than a bindable property, so it cannot be bound and changing it
        /// raises no notification. Defaults to 2.
        /// </summary>
        public int Lines = 2;

        public MultiLineLabel()
        {

        }
    }
}

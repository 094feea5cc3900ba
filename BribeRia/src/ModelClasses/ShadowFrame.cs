/*
 * Frame subclass with no members of its own.
 */
using Xamarin.Forms;

namespace BribeRia.ModelClasses
{
    public class ShadowFrame : Frame
    {
        public ShadowFrame()
        {
        }
    }
}

/*
 * Entry subclass that adds no members of its own.
 */
using Xamarin.Forms;

namespace BribeRia.ModelClasses
{
    public class MyEntry : Entry
    {
        public MyEntry()
        {

        }
    }
}

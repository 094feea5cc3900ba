/*
 * Xamarin.Forms helpers: a typed read of a bindable property, null-checked event raising, and an
 * EventArgs type that carries one value.
 */
using System;
using Xamarin.Forms;

namespace BribeRia
{
    public static class BindableObjectExtensions
    {
        public static T GetValue<T>(this BindableObject bindableObject, BindableProperty property)
        {
            // The cast throws if the stored value is not a T.
            return (T)bindableObject.GetValue(property);
        }
    }

    public static class EventExtensions
    {
        public static void Invoke<T>(this EventHandler<EventArgs<T>> handler, object sender, T value)
        {
            // When no handler is attached, nothing is raised and no EventArgs object is created.
            if (handler != null)
                handler(sender, new EventArgs<T>(value));
        }

        public static bool TryInvoke<T>(this EventHandler<T> handler, object sender, T args)
            where T : EventArgs
        {
            if (handler != null)
            {
                handler(sender, args);
                // The return value tells the caller whether any handler was attached.
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// An event argument that carries one value.
    /// </summary>
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        /// <summary>
        /// The private setter fixes the value at construction.
        /// </summary>
        public T Value { get; private set; }
    }
}

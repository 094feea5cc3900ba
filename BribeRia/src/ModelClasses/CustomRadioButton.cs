/*
 * Radio-button view built from bindable properties for checked state, text and text colour, plus a
 * delegate field raised from the Checked setter.
 */
using System;
using Xamarin.Forms;

namespace BribeRia.ModelClasses
{
    public class CustomRadioButton : View
    {

        /// <summary>
        /// Two-way binding, default false.
        /// </summary>
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create<CustomRadioButton, bool>(p => p.Checked, default(bool), BindingMode.TwoWay);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create<CustomRadioButton, string>(p => p.Text, string.Empty, BindingMode.TwoWay);

        /// <summary>
        /// Text colour defaults to pink when nothing sets it.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create<CustomRadioButton, Color>(p => p.TextColor, Color.Pink, BindingMode.TwoWay);

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            // CheckedChanged fires only when this property setter runs, and it fires even if the
            // value is unchanged. A binding or a direct SetValue(CheckedProperty, ...) goes around
            // this setter, so neither one raises it.
            set
            {
                SetValue(CheckedProperty, value);
                if (CheckedChanged != null)
                    CheckedChanged.Invoke(this, value);
            }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// A public delegate field rather than an event, so any holder can replace or invoke it
        /// directly.
        /// </summary>
        public EventHandler<EventArgs<bool>> CheckedChanged;

        public int Id { get; set; }
    }
}

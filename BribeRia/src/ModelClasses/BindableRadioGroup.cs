using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace BribeRia.ModelClasses
{
    /// <summary>
    /// A vertical group of CustomRadioButton, one per item of ItemsSource; at most one is checked.
    /// SelectedIndex is -1 when none is. A button built from a KeyValuePair&lt;int, string&gt; takes
    /// the key as its Id and the value as its Text; any other item takes its index and its text.
    /// </summary>
    public class BindableRadioGroup : StackLayout
    {
        public List<CustomRadioButton> Items { get; } = new List<CustomRadioButton>();

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(BindableRadioGroup), null, propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(BindableRadioGroup), -1, BindingMode.TwoWay, propertyChanged: OnSelectedIndexChanged);

        /// <summary>
        /// Raised with the checked button as sender and its index as the value.
        /// </summary>
        public event EventHandler<int> CheckedChanged;

        public BindableRadioGroup()
        {
            Orientation = StackOrientation.Vertical;
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var group = (BindableRadioGroup)bindable;
            foreach (var button in group.Items)
            {
                button.CheckedChanged -= group.OnButtonCheckedChanged;
            }
            group.Items.Clear();
            group.Children.Clear();
            if (newValue == null)
            {
                return;
            }
            int index = 0;
            foreach (var item in (IEnumerable)newValue)
            {
                var button = new CustomRadioButton { Id = index, Text = Convert.ToString(item) };
                if (item is KeyValuePair<int, string> pair)
                {
                    button.Id = pair.Key;
                    button.Text = pair.Value;
                }
                button.CheckedChanged += group.OnButtonCheckedChanged;
                group.Items.Add(button);
                group.Children.Add(button);
                index++;
            }
            group.CheckSelected(group.SelectedIndex);
        }

        static void OnSelectedIndexChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((BindableRadioGroup)bindable).CheckSelected((int)newValue);
        }

        /// <summary>
        /// Checks the button at index and clears the others; -1 or an index out of range clears
        /// them all.
        /// </summary>
        void CheckSelected(int index)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                bool check = i == index;
                if (Items[i].Checked != check)
                {
                    Items[i].Checked = check;
                }
            }
        }

        void OnButtonCheckedChanged(object sender, EventArgs<bool> e)
        {
            var button = sender as CustomRadioButton;
            if (button == null || !e.Value)
            {
                return;
            }
            int index = Items.IndexOf(button);
            // The new index clears the other buttons (CheckSelected).
            SelectedIndex = index;
            CheckedChanged?.Invoke(button, index);
        }
    }
}

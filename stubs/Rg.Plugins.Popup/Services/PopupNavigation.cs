// Stand-in for Rg.Plugins.Popup's PopupNavigation (not served here): the stack of open pop-ups, each sent Appearing when pushed and Disappearing when removed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// Each push or removal updates the locked list, then sends Appearing or Disappearing and
    /// raises the event outside the lock.
    /// </summary>
    public static class PopupNavigation
    {
        static readonly object locker = new object();
        static readonly List<PopupPage> popupStack = new List<PopupPage>();

        public static event EventHandler<PopupNavigationEventArgs> Pushed;
        public static event EventHandler<PopupNavigationEventArgs> Popped;

        /// <summary>
        /// Open pop-ups, the top one last.
        /// </summary>
        public static IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (locker)
                {
                    return popupStack.ToArray();
                }
            }
        }

        public static Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (locker)
            {
                if (popupStack.Contains(page))
                {
                    throw new InvalidOperationException("This pop-up is open already");
                }
                popupStack.Add(page);
            }
            page.SendAppearing();
            Pushed?.Invoke(null, new PopupNavigationEventArgs(page, animate));
            // Completes at once and shows nothing, whereas the library's task waits for the
            // platform to display the page.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Closes the top pop-up; throws when none is open.
        /// </summary>
        public static Task PopAsync(bool animate = true)
        {
            PopupPage page;
            lock (locker)
            {
                if (popupStack.Count == 0)
                {
                    throw new IndexOutOfRangeException("No pop-up is open");
                }
                page = popupStack[popupStack.Count - 1];
            }
            return RemovePageAsync(page, animate);
        }

        public static Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            lock (locker)
            {
                if (!popupStack.Remove(page))
                {
                    throw new InvalidOperationException("This pop-up is not open");
                }
            }
            page.SendDisappearing();
            Popped?.Invoke(null, new PopupNavigationEventArgs(page, animate));
            return Task.CompletedTask;
        }
    }
}

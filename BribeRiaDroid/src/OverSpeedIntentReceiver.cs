/*
 * Carries over-speed entries through the shared EntriesIntentReceiver base. After each recorded
 * entry it updates a per-day counter kept in two memory fields and shows the driver a message with
 * that count.
 */
using System;
using BribeRia.EntityModel;
using BribeRia.HelperClasses;

namespace BribeRia.Droid
{
    /// <summary>
    /// Over-speed events ("IntentOverSpeedServiceAndReceiver"), sent by PushOverSpeedData. The
    /// driver is shown how many there were today (OVER_SPEED_COUNT, counted from OVER_SPEED_TIME's day).
    /// </summary>
    public class OverSpeedIntentReceiver : EntriesIntentReceiver<OverSpeedEntries>
    {
        public const string Action = "IntentOverSpeedServiceAndReceiver";
        private static OverSpeedIntentReceiver instance = null;

        public static OverSpeedIntentReceiver Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new OverSpeedIntentReceiver();
                }
                return instance;
            }
        }

        public static void Send(OverSpeedEntries entry)
        {
            Send(Action, entry);
        }

        /// <summary>
        /// The stored day and count are read and written back together, so they always describe the
        /// same day.
        /// </summary>
        protected override void OnRecorded(OverSpeedEntries entry)
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            string day = DependencyServicesHelper.GetFieldInMemory(Constants.OverSpeedTime);
            // The count restarts at 1 when no day is stored yet or
            // CommonUtility.isSpeedEntryExpired judges the stored day past. Otherwise it is the
            // stored count plus one, so a stored 3 becomes 4.
            int count = string.IsNullOrEmpty(day) || CommonUtility.isSpeedEntryExpired(today, day) ? 1 : Convert.ToInt32(DependencyServicesHelper.GetFieldInMemory(Constants.OverSpeedCount)) + 1;
            // Today's day is written every time, so the next entry compares against the most
            // recent one.
            DependencyServicesHelper.SetFieldInMemory(Constants.OverSpeedTime, today);
            DependencyServicesHelper.SetFieldInMemory(Constants.OverSpeedCount, Convert.ToString(count));
            // message_overSpeed receives the count as its {0} argument.
            DependencyServicesHelper.ShowMessage(string.Format(Constants.message_overSpeed, count));
        }
    }
}

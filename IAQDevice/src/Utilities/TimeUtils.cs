using System;

namespace Utilities
{
    public static class TimeUtils
    {
        /// <summary>
        /// The multiple of step nearest to time, on a grid fixed at DateTime's zero, so a 1 min
        /// step gives whole minutes and a 10 min step 00, 10, 20 ... past the hour; half way
        /// rounds up. Export rows and record times rounded this way compare equal.
        /// </summary>
        public static DateTime RoundToNearestInterval(DateTime time, TimeSpan step)
        {
            if (step.Ticks <= 0)
                return time;
            long ticks = (time.Ticks + step.Ticks / 2) / step.Ticks * step.Ticks;
            return new DateTime(ticks, time.Kind);
        }
    }
}

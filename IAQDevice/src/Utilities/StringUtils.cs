using System;

namespace Utilities
{
    public static class StringUtils
    {
        /// <summary>
        /// Date and time in the user's short forms; DateTime.MinValue (no date held, e.g. LogDate
        /// without data) gives an empty string.
        /// </summary>
        public static string FormatDateTime(DateTime time)
        {
            if (time == DateTime.MinValue)
                return "";
            return time.ToShortDateString() + " " + time.ToShortTimeString();
        }

        /// <summary>
        /// A value for display. A ppm reading (ppm true, e.g. a bump result) is shown to the
        /// precision Packing keeps it with: three decimals below 16.384, two below 163.84, one below
        /// 1638.4, else whole ppm. Any other value (e.g. the calibration span) has three decimals.
        /// </summary>
        public static string FormatReading(double value, bool ppm)
        {
            if (!ppm)
                return value.ToString("#0.000");

            double v = Math.Abs(value);
            if (v < 16.3835)
                return value.ToString("#0.000");
            if (v < 163.835)
                return value.ToString("#0.00");
            if (v < 1638.35)
                return value.ToString("#0.0");
            return value.ToString("#0");
        }
    }
}

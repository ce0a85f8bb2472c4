using System;

namespace Utilities
{
    /// <summary>
    /// The 16-bit reduced-precision form in which a monitor keeps a reading: the PID signal word of
    /// each store record (DataStoreRecord), the bump result in the calibration flash (IAQ, offset 26)
    /// and, with ExtraTH, the pressure word of an environmental reading (Environmental, in bar).
    ///
    /// Bits 15-14 are a decimal exponent e, bits 13-0 an unsigned mantissa m:
    ///     value = m / 10^(3 - e)
    /// so e = 0 holds 0.000 to 16.383 in steps of 0.001 (the "#0.000" of the PID column, and a
    /// pressure of 1.013 bar), e = 1 holds up to 163.83 (a bump result near 100 ppm), e = 2 up to
    /// 1638.3 and e = 3 up to 16378 ppm in whole ppm. The smallest exponent that holds a value is
    /// used, keeping four to five significant figures.
    ///
    /// The top words are not readings: 0xFFFF is erased flash (no value, NaN both ways), 0xFFFE to
    /// 0xFFFC start a store block, 0xFFFC and 0xFFFB in a signal word mean lamp failure and low
    /// battery. A value is therefore packed to at most 0xFFFA (16378 ppm). Negative values pack
    /// as 0.
    /// </summary>
    public static class Packing
    {
        public const ushort NoValue = 0xFFFF;
        const ushort MaxPacked = 0xFFFA;
        const int MantissaBits = 14;
        const int MantissaMax = (1 << MantissaBits) - 1;

        public static ushort PackValue(double value)
        {
            if (Double.IsNaN(value))
                return NoValue;
            if (value <= 0)
                return 0;

            for (int e = 0; e < 4; e++)
            {
                double m = Math.Round(value * Math.Pow(10, 3 - e));
                if (m <= MantissaMax)
                {
                    int packed = (e << MantissaBits) | (int)m;
                    return (ushort)Math.Min(packed, MaxPacked);
                }
            }
            return MaxPacked;
        }

        public static double UnpackValue(ushort packed)
        {
            if (packed == NoValue)
                return Double.NaN;

            int e = packed >> MantissaBits;
            int m = packed & MantissaMax;
            return m / Math.Pow(10, 3 - e);
        }
    }
}

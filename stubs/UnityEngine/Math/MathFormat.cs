// Stand-in helper for the engine math types: numbers formatted the way Unity (Mono) prints them.
using System;
using System.Globalization;

namespace UnityEngine
{
    // Mono formats a float from its 7 significant digits and rounds halves away from zero, so
    // Unity prints 1.25f as "1.3" with "F1" where .NET 10 prints "1.2". "F<n>" formats get that
    // treatment; any other format goes to float.ToString with the invariant culture.
    internal static class MathFormat
    {
        internal static string Format(float value, string format)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            if (string.IsNullOrEmpty(format))
            {
                format = "F1";
            }
            int digits;
            bool fixedPoint = (format[0] == 'F' || format[0] == 'f')
                && (format.Length == 1 || int.TryParse(format.Substring(1), NumberStyles.None, c, out digits));
            if (!fixedPoint || float.IsNaN(value) || float.IsInfinity(value) || Math.Abs(value) >= 1e15f)
            {
                return value.ToString(format, c);
            }
            digits = format.Length == 1 ? 2 : int.Parse(format.Substring(1), c);
            if (digits > 15)
            {
                return value.ToString(format, c);
            }
            // (decimal)float keeps 7 significant digits, as Mono's float formatting does.
            decimal d = Math.Round((decimal)value, digits, MidpointRounding.AwayFromZero);
            return d.ToString("F" + digits, c);
        }
    }
}

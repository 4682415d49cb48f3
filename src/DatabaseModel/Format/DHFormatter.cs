using System.Globalization;
using System.Threading;

namespace DotaHIT.DatabaseModel.Format
{
    public class DHFormatter
    {
        /// <summary>
        /// Gives this thread the invariant number format, so numbers are written the same
        /// whatever the machine's culture.
        /// </summary>
        public static void RefreshFormatForCurrentThread()
        {
            CultureInfo culture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            culture.NumberFormat = CultureInfo.InvariantCulture.NumberFormat;
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}

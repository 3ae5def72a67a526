using System.Globalization;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGUIs
{
    /// <summary>
    /// Formats the scores shown on the screens: points, times and accuracies.
    /// </summary>
    public static class GUIStringFormatter
    {
        /// <summary>
        /// Whole points, e.g. "1250".
        /// </summary>
        public static string FormatForPoints(this float points)
        {
            return Mathf.RoundToInt(points).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Seconds with hundredths, e.g. "07.25", and minutes from one minute on, e.g. "1:03.50".
        /// </summary>
        public static string FormatForTime(this float seconds)
        {
            int hundredths = Mathf.FloorToInt(Mathf.Max(seconds, 0f) * 100f + 0.001f);
            int minutes = hundredths / 6000;
            int wholeSeconds = (hundredths / 100) % 60;
            int fraction = hundredths % 100;
            if (minutes > 0)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}.{2:00}", minutes, wholeSeconds, fraction);
            }
            return string.Format(CultureInfo.InvariantCulture, "{0:00}.{1:00}", wholeSeconds, fraction);
        }

        /// <summary>
        /// An accuracy from 0 to 1 as a percentage, e.g. "85%".
        /// </summary>
        public static string FormatForAccuracy(this float accuracy)
        {
            return Mathf.RoundToInt(accuracy * 100f).ToString(CultureInfo.InvariantCulture) + "%";
        }
    }
}

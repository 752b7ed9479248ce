/*
 * Time helpers: a sentinel meaning no date along with its test, the local time, the UTC time as a
 * file time, and the time-unit choices for selection lists.
 */
using System;
using System.Collections.Generic;

namespace Torroto.Core.Services
{
    public static class DateTimeService
    {
        /// <summary>
        /// The "no date" value, for example a task that is not paused.
        /// </summary>
        public static readonly DateTime NullDate = DateTime.MinValue;

        /// <summary>
        /// Local time, so it follows daylight-saving shifts, while CurrentFileTimeUTC does not.
        /// </summary>
        public static DateTime CurrentTime
        {
            get { return DateTime.Now; }
        }

        public static long CurrentFileTimeUTC
        {
            // A Windows file time: a count of 100-nanosecond intervals in UTC, unaffected by the
            // local time zone.
            get { return DateTime.UtcNow.ToFileTimeUtc(); }
        }

        public static bool IsNullDate(DateTime dt)
        {
            // DateTime equality compares ticks only, so a MinValue of any Kind counts as the null
            // date.
            return dt == NullDate;
        }

        public static Dictionary<TorrotoDateTimeUnitEnum, string> GetTimeUnitOptions()
        {
            Dictionary<TorrotoDateTimeUnitEnum, string> options = new Dictionary<TorrotoDateTimeUnitEnum, string>();
            // Adds every enum member keyed to its own name, for example Minutes maps to "Minutes",
            // so a new member becomes a new choice with no other change.
            foreach (TorrotoDateTimeUnitEnum unit in Enum.GetValues(typeof(TorrotoDateTimeUnitEnum)))
            {
                options.Add(unit, unit.ToString());
            }
            return options;
        }
    }
}

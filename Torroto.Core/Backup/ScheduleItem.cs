using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Torroto.Core.Services;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// When a task (or its verify) runs.
    /// </summary>
    [Serializable]
    public class ScheduleItem
    {
        public bool Enabled { get; set; }

        public TorrotoDateTimeUnitEnum RepeatUnit { get; set; }

        /// <summary>
        /// Days of the week on which the schedule does not run.
        /// </summary>
        public List<DayOfWeek> ExcludedDays { get; set; }

        [XmlIgnore]
        public bool AllDaysExcluded
        {
            get
            {
                foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
                {
                    if (ExcludedDays == null || !ExcludedDays.Contains(day))
                        return false;
                }
                return true;
            }
        }

        public ScheduleItem()
        {
            ExcludedDays = new List<DayOfWeek>();
        }
    }
}

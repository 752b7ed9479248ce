/*
 * One system log record: time, severity, the kind of object it concerns, and the text.
 */
using System;
using Torroto.Core.Services;

namespace Torroto.Core.ManagementServices
{
    public class SystemLogViewItem
    {
        public DateTime TimeStamp { get; set; }

        public SystemLogEntryTypeEnum EntryType { get; set; }

        public SystemLogObjectTypeEnum ObjectType { get; set; }

        public string Message { get; set; }
    }
}

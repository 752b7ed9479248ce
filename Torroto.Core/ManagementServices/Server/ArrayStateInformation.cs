/*
 * Reply of GetArrayStateInformation: one ArrayTaskState per entry.
 */
using System.Collections.Generic;

namespace Torroto.Core.ManagementServices.Server
{
    public class ArrayStateInformation
    {
        public List<ArrayTaskState> TaskStates { get; set; }
    }
}

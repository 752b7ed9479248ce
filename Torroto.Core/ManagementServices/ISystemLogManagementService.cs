/*
 * Paged reads of the system log. enLogType may be null, and the reply's Page and LastPage let a
 * caller step through pages of iNumRecords.
 */
using System.ServiceModel;
using Torroto.Core.Services;

namespace Torroto.Core.ManagementServices
{
    [ServiceContract]
    public interface ISystemLogManagementService
    {
        [OperationContract]
        SystemLogView GetSystemLog(string sObjectID, SystemLogEntryTypeEnum? enLogType, int iPage, int iNumRecords);
    }
}

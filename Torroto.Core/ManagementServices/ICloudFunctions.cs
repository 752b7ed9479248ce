/*
 * Cloud settings operation that both the client and the server contract inherit.
 */
using System.ServiceModel;
using Torroto.Core.Backup;

namespace Torroto.Core.ManagementServices
{
    [ServiceContract]
    public interface ICloudFunctions
    {
        [OperationContract]
        ApplyCloudSettingsOutput ApplyCloudSettings(CloudConfiguration cloudConfig);
    }
}

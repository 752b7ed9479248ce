/*
 * Carries an activation payload string and an update flag.
 */
namespace Torroto.Cloud.Common.Models
{
    public class ActivateClientInput
    {
        public string Payload { get; set; }

        public bool Update { get; set; }
    }
}

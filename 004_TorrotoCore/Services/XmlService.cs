namespace Torroto.Core.Services
{
    /// <summary>
    /// The Cloud.Common XML serialisation, plus a value comparison for configurations.
    /// </summary>
    public class XmlService : Torroto.Cloud.Common.Services.XmlService
    {
        /// <summary>
        /// True when both objects serialise to the same XML, or both are null.
        /// </summary>
        public static bool ObjectsEqual(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            return ObjectToXml(a) == ObjectToXml(b);
        }
    }
}

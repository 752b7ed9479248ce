namespace Torroto.Core.Services
{
    /// <summary>
    /// The Cloud.Common XML serialisation, plus a value comparison for configurations.
    /// </summary>
    public class XmlService : Torroto.Cloud.Common.Services.XmlService
    {
        /// <summary>
        /// A blank text gives default(T): an edit package leaves its optional parts (HyperVConfigXml) out.
        /// </summary>
        public static new T ObjectFromXml<T>(string xml)
        {
            return string.IsNullOrEmpty(xml) ? default(T) : Torroto.Cloud.Common.Services.XmlService.ObjectFromXml<T>(xml);
        }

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

/*
 * Turns objects into XML text and back with XmlSerializer. ClientConfiguration and
 * ServerConfiguration chain the two calls to make deep copies, so any member they hold must be
 * something XmlSerializer can write and read.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Torroto.Cloud.Common.Services
{
    public class XmlService
    {
        public static string ObjectToXml(object obj)
        {
            // The serializer is built from the runtime type, so a derived object is written with
            // its own members. A null obj fails right here on GetType.
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            // XmlSerializer writes the writer's Encoding into the XML declaration. A plain
            // StringWriter reports UTF-16, which would not match the UTF-8 bytes sent later.
            using (StringWriter writer = new Utf8StringWriter())
            {
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static T ObjectFromXml<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xml))
            {
                // Text that doesn't fit T makes Deserialize throw InvalidOperationException. The
                // cast only narrows the object the serializer built for typeof(T).
                return (T)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Makes the XML declaration say utf-8, the encoding in which the text is saved and posted.
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }
    }
}

// Stand-in for the outside library CGLibs.Serialization.Convertor, which no package registry serves.
// Only the members that the project calls are here; they do the work with System.Xml.Serialization.
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace CGLibs.Serialization.Convertor
{
    /// <summary>
    /// Reads and writes an object as an XML file.
    /// </summary>
    public static class Translate
    {
        /// <summary>
        /// Reads the object of type T from the XML file at path; a missing file throws.
        /// </summary>
        public static T FromXmlFile<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Writes obj as XML to path, replacing the file; indent lays the elements out on lines of their own.
        /// </summary>
        public static void ToXmlFile<T>(T obj, string path, bool indent)
        {
            using (XmlWriter writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = indent }))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
            }
        }
    }
}

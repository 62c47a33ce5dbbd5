using System;
using System.Linq;
using System.Xml.Serialization;
using System.IO;

namespace ToMapEditor.Tools
{
    public static class XmlSerializable
    {
        /// <summary>
        /// Saves serializable object to an XML-file.
        /// </summary>
        public static void SaveToFile(object data, string fileName)
        {
            // Creates missing folders first; fileName needs a directory part, or GetDirectoryName
            // gives an empty value and this throws.
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));

            // File.Create overwrites any existing file with the same name.
            using (Stream stream = File.Create(fileName))
            {
                // The serializer uses the runtime type of data, so a null data throws here.
                XmlSerializer xs = new XmlSerializer(data.GetType());
                xs.Serialize(stream, data);
            }
        }

        /// <summary>
        /// Serializes an object to a string.
        /// </summary>
        public static string SaveToString(object data)
        {
            string xml = string.Empty;

            using (TextWriter xmlText = new StringWriter())
            {
                XmlSerializer xs = new XmlSerializer(data.GetType());

                xs.Serialize(xmlText, data);
                xml = xmlText.ToString();
            }

            return xml;
        }

        /// <summary>
        /// Loads a serialized object from an xml-string.
        /// </summary>
        /// <typeparam name="T">Type of object that should be loaded.</typeparam>
        /// <param name="xml">A string that contains xml.</param>
        /// <returns>The object that was saved in the string.</returns>
        public static T LoadFromString<T>(string xml)
            where T : new()
        {
            // Starting from a new T means a failed read still returns a default object instead of
            // null.
            T instance = new T();

            // Any error, such as malformed XML, is swallowed and the default instance is returned.
            try
            {
                using (TextReader reader = new StringReader(xml))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    instance = (T)xs.Deserialize(reader);
                }
            }
            catch
            {
            }

            return instance;
        }

        /// <summary>
        /// Loads a serialized object from an xml-file.
        /// </summary>
        /// <typeparam name="T">Type of object that should be loaded.</typeparam>
        /// <returns>The object that was saved in the file.</returns>
        public static T LoadFromFile<T>(string fileName)
            where T : new()
        {
            T instance = new T();

            // A missing or unreadable file gives a new T just like bad XML, so callers cannot tell
            // failure from an empty document.
            try
            {
                using (Stream stream = File.OpenRead(fileName))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    instance = (T)xs.Deserialize(stream);
                }
            }
            catch
            {
            }

            return instance;
        }
    }
}

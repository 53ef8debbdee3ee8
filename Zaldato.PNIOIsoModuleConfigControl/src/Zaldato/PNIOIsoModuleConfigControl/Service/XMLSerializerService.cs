/*
 * Converts typed models to and from XML strings with XmlSerializer, logging failures through
 * log4net instead of letting them escape. Serialize writes indented XML without a declaration,
 * using the namespaces the caller passes, and returns an empty string when serialization throws.
 * Deserialize reads with validation turned off and returns the type's default value on failure.
 * Only bad input, checked before each try block, raises an exception.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Zaldato.PNIOIsoModuleConfigControl.Properties;
using log4net;
using Zaldato.PNIOIsoModuleConfigControl.Serialization;

namespace Zaldato.PNIOIsoModuleConfigControl.Service
{
    public class XMLSerializerService
    {
        #region Private attributes
        private static readonly ILog Log;
        private static XmlReaderSettings settings;
        #endregion Private attributes

        #region Constructor
        /// <summary>
        /// Runs once before first use and builds the logger and the reader settings that every
        /// Deserialize call shares.
        /// </summary>
        static XMLSerializerService()
        {
            Log = LogManager.GetLogger(typeof(XMLSerializerService));
            settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.None;
        }
        #endregion Constructor

        #region Public methods
        /// <summary>
        /// Serialize the model to an XML string
        /// </summary>
        /// <typeparam name="T">Model type</typeparam>
        /// <param name="obj">The model</param>
        /// <returns>XML as string or empty</returns>
        public static string Serialize<T>(T obj, XmlSerializerNamespaces nameSpace)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // This local writer settings object hides the static reader settings field within
                // Serialize.
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                // Without the declaration header the string starts directly at the root element.
                settings.OmitXmlDeclaration = true;
                using (StringWriter stringWriter = new StringWriter())
                using (XmlWriter writer = XmlWriter.Create(stringWriter, settings))
                {
                    serializer.Serialize(writer, obj, nameSpace);
                    // Flushing pushes buffered output into the StringWriter, otherwise the
                    // returned text could be cut short.
                    writer.Flush();
                    return stringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error(Resources.LogErrorSerializePDI, ex);
                }
            }

            // Reached only when serialization threw and the error was logged.
            return string.Empty;
        }

        /// <summary>
        /// Deserialize the XML to a model
        /// </summary>
        /// <typeparam name="T">Model type</typeparam>
        /// <param name="data">XML</param>
        /// <returns>The model</returns>
        public static T Deserialize<T>(string data)
        {
            // A null string and an empty string both raise ArgumentException, not
            // ArgumentNullException.
            if (data == null || data == string.Empty)
            {
                throw new ArgumentException("data");
            }

            try
            {
                XmlReader reader = XmlReader.Create(new StringReader(data), settings);
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(reader);
            }
            catch (Exception ex)
            {
                // Any parse or type mismatch error is logged, and the caller receives null (for
                // reference types).
                if (Log.IsErrorEnabled)
                {
                    Log.Error(Resources.LogErrorDeserializePDI, ex);
                }

                return default(T);
            }
        }
        #endregion Public methods
    }
}

using System;
using System.IO;
using System.Xml.Serialization;

namespace norvetor.Shared.XML {
	/// <summary>
	/// Provides methods for converting objects into XML and vice versa
	/// </summary>
	public static class XMLUtils {
		/// <summary>
		/// Deserializes an XML document into an instance of the specified type
		/// </summary>
		public static object DeserializeXml(string xml, Type objectTypeToSerializeTo) {
			// create the xml serializer
			XmlSerializer xmlSerializer = new XmlSerializer(objectTypeToSerializeTo);

			// create a string reader
			using(TextReader stringReader = new StringReader(xml)) {
				// deserialize
				return xmlSerializer.Deserialize(stringReader);
			}
		}

		/// <summary>
		/// Serializes the given object into a string of XML
		/// </summary>
		public static string SerializeXml(object objectToSerialize) {
			// create the xml serializer
			XmlSerializer xmlSerializer = new XmlSerializer(objectToSerialize.GetType());

			// create a string writer
			using(TextWriter stringWriter = new StringWriter()) {
				// serialize
				xmlSerializer.Serialize(stringWriter, objectToSerialize);

				// return the xml
				return stringWriter.ToString();
			}
		}

		/// <summary>
		/// Deserializes XML from an XML document on the file system to an instance of the specified type
		/// </summary>
		public static object DeserializeXmlFromFile(string fileName, Type objectTypeToSerializeTo) {
			// create the xml serializer
			XmlSerializer xmlSerializer = new XmlSerializer(objectTypeToSerializeTo);

			// create our object to return
			object objectToReturn = null;

			// create the text reader
			using(TextReader stringReader = new StreamReader(fileName)) {
				// A malformed document or a root element that does not match the type makes
				// Deserialize throw, so the caller gets the exception rather than a null result.
				try {
					// deserialize
					objectToReturn = xmlSerializer.Deserialize(stringReader);
				} finally {
					// Closing here and again through the using block is allowed, because a second
					// close or dispose of a reader has no further effect.
					stringReader.Close();
				}
			}

			// return the object
			return objectToReturn;

		}

		/// <summary>
		/// Serializes the given object type into XML and saves it to the specified location
		/// </summary>
		public static void SerializeXMLToFile(string fileName, object objectToSerialize) {
			// create the xml serializer
			XmlSerializer xmlSerializer = new XmlSerializer(objectToSerialize.GetType());

			// create a string writer
			using(TextWriter stringWriter = new StreamWriter(fileName)) {
				// The StreamWriter has already created or truncated the file, so if Serialize
				// throws, the exception propagates and the file is left empty or holding partial
				// XML.
				try {
					// serialize
					xmlSerializer.Serialize(stringWriter, objectToSerialize);
				} finally {
					// Close flushes the buffered text to disk. The Dispose from the using block
					// then finds the writer already closed.
					stringWriter.Close();
				}
			}
		}
	}
}

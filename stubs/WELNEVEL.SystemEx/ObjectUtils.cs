// Stands in for the maker's utility library: only the members that the project calls.
namespace WELNEVEL.SystemEx.Utils
{
	using System;
	using System.IO;
	using System.Xml.Serialization;

	public static class ObjectUtils
	{
		public static T DeserializeXML<T>(string xml)
		{
			return (T)DeserializeXML(typeof(T), xml);
		}

		/// <summary>
		/// Deserializes XML text to an object of the type; null where the text holds no such object
		/// </summary>
		public static object DeserializeXML(Type type, string xml)
		{
			try
			{
				using (var reader = new StringReader(xml))
					return new XmlSerializer(type).Deserialize(reader);
			}
			catch (InvalidOperationException)
			{
				return null;
			}
		}
	}
}

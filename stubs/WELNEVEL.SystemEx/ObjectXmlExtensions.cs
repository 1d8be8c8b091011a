// Stands in for the maker's utility library: only the members that the project calls.
namespace WELNEVEL.SystemEx.Extension.ObjectExtensions
{
	using System.IO;
	using System.Xml.Serialization;

	public static class ObjectXmlExtensions
	{
		/// <summary>
		/// Serializes the value by its runtime type to XML text
		/// </summary>
		public static string SeralizeObjectToXML(this object value)
		{
			using (var writer = new StringWriter())
			{
				new XmlSerializer(value.GetType()).Serialize(writer, value);
				return writer.ToString();
			}
		}
	}
}

namespace WELNEVEL.Framework.Rawe.Core
{
	/// <summary>
	/// Writes the serialized plug-in properties to a persistent source
	/// </summary>
	public interface IConfigurationSectionWriter
	{
		void Write(string data);
	}
}

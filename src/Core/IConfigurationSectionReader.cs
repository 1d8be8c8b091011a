namespace WELNEVEL.Framework.Rawe.Core
{
	/// <summary>
	/// Reads the serialized plug-in properties from a persistent source
	/// </summary>
	public interface IConfigurationSectionReader
	{
		string Read();
	}
}

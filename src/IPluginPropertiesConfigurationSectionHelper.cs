namespace WELNEVEL.Framework.Rawe
{
	using WELNEVEL.Framework.Rawe.Core;

	/// <summary>
	/// Reads and writes the persisted plug-in properties; a host may export its own
	/// </summary>
	public interface IPluginPropertiesConfigurationSectionHelper : IConfigurationSectionReader, IConfigurationSectionWriter
	{
	}
}

namespace WELNEVEL.Framework.Rawe
{
	using WELNEVEL.Framework.Rawe.Core;

	/// <summary>
	/// Saves and loads the properties of every plug-in
	/// </summary>
	public interface IPluginPropertiesManager
	{
		IPluginProperties[] PluginProperties { get; }

		void Save();

		void Save(IConfigurationSectionWriter writer);

		void Save(string fileName);

		void Load();

		void Load(IConfigurationSectionReader reader);

		void Load(string fileName);
	}
}

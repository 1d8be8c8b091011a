namespace WELNEVEL.Framework.Rawe.Tests
{
	/// <summary>
	/// A host's exported helper that keeps the settings in memory
	/// </summary>
	public class MemoryHelper : IPluginPropertiesConfigurationSectionHelper
	{
		public string Data { get; set; }

		public string Read()
		{
			return Data;
		}

		public void Write(string data)
		{
			Data = data;
		}
	}
}

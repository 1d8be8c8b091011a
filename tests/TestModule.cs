namespace WELNEVEL.Framework.Rawe.Tests
{
	using System.Collections.Generic;
	using System.ComponentModel.Composition;

	/// <summary>
	/// A plug-in's settings for the tests; every Update is logged by type name
	/// </summary>
	[InheritedExport(typeof(IPluginProperties))]
	public class TestModule : IPluginProperties
	{
		public static readonly List<string> Updates = new List<string>();

		public string Text { get; set; }

		public void Update()
		{
			Text = "default";
			Updates.Add(GetType().Name);
		}

		public void Update(IPluginProperties properties)
		{
			Text = ((TestModule)properties).Text;
			Updates.Add(GetType().Name);
		}
	}
}

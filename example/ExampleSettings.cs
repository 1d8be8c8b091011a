/*
 * Holds the example plug-in's text and number: Update() resets them to "Hello" and 1, and
 * Update(properties) copies both from a deserialized copy.
 */
namespace WELNEVEL.Framework.Rawe.Example
{
	using System.ComponentModel.Composition;

	/// <summary>
	/// The example's plug-in settings: a text and a number
	/// </summary>
	[Export(typeof(IPluginProperties))]
	public class ExampleSettings : IPluginProperties
	{
		#region Properties
		public string Text { get; set; }
		public int Number { get; set; }
		#endregion

		#region Methods
		public void Update()
		{
			Text = "Hello";
			Number = 1;
		}

		public void Update(IPluginProperties properties)
		{
			// Any other IPluginProperties type throws InvalidCastException here.
			var settings = (ExampleSettings)properties;
			Text = settings.Text;
			Number = settings.Number;
		}
		#endregion
	}
}

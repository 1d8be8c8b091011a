namespace WELNEVEL.Framework.Rawe.Example
{
	using System;
	using System.ComponentModel.Composition.Hosting;
	using System.Linq;

	/// <summary>
	/// The host: composes the properties manager with the example's settings and runs one command
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			var catalog = new AggregateCatalog(new AssemblyCatalog(typeof(PluginPropertiesManager).Assembly), new AssemblyCatalog(typeof(Program).Assembly));
			using (var container = new CompositionContainer(catalog))
			{
				// Composing the manager loads what the user configuration file holds.
				var manager = container.GetExportedValue<IPluginPropertiesManager>();
				var settings = manager.PluginProperties.OfType<ExampleSettings>().Single();
				switch (args.FirstOrDefault())
				{
					case "set":
						settings.Text = args[1];
						settings.Number = int.Parse(args[2]);
						manager.Save();
						break;
					case "export":
						manager.Save(args[1]);
						return;
					case "import":
						manager.Load(args[1]);
						manager.Save();
						break;
				}
				foreach (var module in manager.PluginProperties)
					Console.WriteLine("{0}: {1}", module.GetType().Name, string.Join(", ", module.GetType().GetProperties().Select(p => p.Name + " = " + p.GetValue(module))));
			}
		}
	}
}

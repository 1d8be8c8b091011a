/*
 * These tests compose the real properties manager through MEF, as a host would, and check its
 * behaviour through TestModule's static Updates log and Text values. With a MemoryHelper export,
 * saved data lives in that helper's Data string. Passing null to Compose exports no helper, so the
 * manager uses its own persistence. Module assumes exactly one composed module.
 */
namespace WELNEVEL.Framework.Rawe.Tests
{
	using System;
	using System.ComponentModel.Composition;
	using System.ComponentModel.Composition.Hosting;
	using System.IO;
	using System.Linq;
	using WELNEVEL.Framework.Rawe.Core;
	using WELNEVEL.NAVIS.Commons;
	using Xunit;

	public class PluginPropertiesManagerTests
	{
		public PluginPropertiesManagerTests()
		{
			// Updates is static and shared by every test, and xUnit builds a new instance for each
			// test, so clearing here starts each test with an empty log.
			TestModule.Updates.Clear();
		}

		#region Helpers
		/// <summary>
		/// Composes the manager as a host does, with the given modules and, unless null, an exported helper
		/// </summary>
		private static IPluginPropertiesManager Compose(MemoryHelper helper, params Type[] modules)
		{
			var catalog = new AggregateCatalog(new AssemblyCatalog(typeof(PluginPropertiesManager).Assembly), new TypeCatalog(modules));
			var container = new CompositionContainer(catalog);
			if (helper != null)
				container.ComposeExportedValue<IPluginPropertiesConfigurationSectionHelper>(helper);
			// Resolving the manager composes it, and the tests show that this already loads the
			// stored settings into each module.
			return container.GetExportedValue<IPluginPropertiesManager>();
		}

		private static TestModule Module(IPluginPropertiesManager manager)
		{
			// Single throws unless exactly one module was composed, so only tests that compose
			// TestModule alone use this.
			return (TestModule)manager.PluginProperties.Single();
		}
		#endregion

		[Fact]
		public void LoadsOnCompositionAndSavesThroughExportedHelper()
		{
			var helper = new MemoryHelper();
			var first = Compose(helper, typeof(TestModule));
			Module(first).Text = "saved";
			first.Save();

			// A new helper that gets only the saved string shows that the data round-trips, not
			// just the same object.
			var manager = Compose(new MemoryHelper { Data = helper.Data }, typeof(TestModule));
			Assert.Equal("saved", Module(manager).Text);
		}

		[Fact]
		public void DefaultHelperKeepsSettingsInUserConfiguration()
		{
			// A fresh Guid cannot match a value left in the user configuration by an earlier run,
			// so the check cannot pass on stale data.
			var value = Guid.NewGuid().ToString();
			var first = Compose(null, typeof(TestModule));
			Module(first).Text = value;
			first.Save();

			Assert.Equal(value, Module(Compose(null, typeof(TestModule))).Text);
		}

		[Fact]
		public void SavesToAndLoadsFromFile()
		{
			var manager = Compose(new MemoryHelper(), typeof(TestModule));
			var fileName = Path.GetTempFileName();
			Module(manager).Text = "in file";
			manager.Save(fileName);
			Module(manager).Text = "changed";
			manager.Load(fileName);
			Assert.Equal("in file", Module(manager).Text);

			// The log is cleared so that the Empty check below shows that loading a file that does
			// not exist calls no Update and keeps the current values.
			TestModule.Updates.Clear();
			manager.Load(fileName + ".missing");
			Assert.Equal("in file", Module(manager).Text);
			Assert.Empty(TestModule.Updates);
		}

		[Fact]
		public void SavesAndLoadsThroughCallersWriterAndReader()
		{
			var manager = Compose(new MemoryHelper(), typeof(TestModule));
			var store = new MemoryHelper();
			Module(manager).Text = "stored";
			manager.Save(store);
			Module(manager).Text = "changed";
			manager.Load(store);
			Assert.Equal("stored", Module(manager).Text);
		}

		[Fact]
		public void NullReaderWriterOrFileNameThrows()
		{
			var manager = Compose(new MemoryHelper(), typeof(TestModule));
			// The name passed to Assert.Throws must equal the exception's ParamName.
			Assert.Throws<ArgumentNullException>("reader", () => manager.Load((IConfigurationSectionReader)null));
			Assert.Throws<ArgumentNullException>("writer", () => manager.Save((IConfigurationSectionWriter)null));
			Assert.Throws<ArgumentNullException>("fileName", () => manager.Load((string)null));
		}

		[Fact]
		public void LoadRules()
		{
			var empty = Compose(new MemoryHelper(), typeof(TestModule), typeof(GeneralProperties));
			Assert.Equal(new[] { "default", "default" }, empty.PluginProperties.Select(p => ((TestModule)p).Text));

			var helper = new MemoryHelper();
			var first = Compose(helper, typeof(TestModule));
			Module(first).Text = "stored";
			first.Save();
			// Clearing here leaves only the updates made by the next composition in the log.
			TestModule.Updates.Clear();

			// GeneralProperties comes last from the catalog but is updated first, and with no stored
			// entry it gets its defaults.
			var manager = Compose(helper, typeof(TestModule), typeof(GeneralProperties));
			Assert.Equal(new[] { "GeneralProperties", "TestModule" }, TestModule.Updates);
			Assert.Equal(new[] { "default", "stored" }, manager.PluginProperties.Select(p => ((TestModule)p).Text));
		}

		[Fact]
		public void GetTypeResolvesOnlyTheLoadedVersion()
		{
			var name = typeof(TestModule).AssemblyQualifiedName;
			Assert.Equal(typeof(TestModule), PluginPropertiesManager.GetType(name));
			// A name that asks for a version that is not loaded resolves to null rather than to
			// the loaded type.
			Assert.Null(PluginPropertiesManager.GetType(name.Replace("Version=1.0.0.0", "Version=9.9.9.9")));
		}
	}
}

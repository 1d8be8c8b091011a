/*
 * Gathers every plugin settings object supplied through MEF and persists them together as one XML
 * document, either in a per-user exe configuration section or in a given file. Once imports are
 * satisfied, a section helper is chosen and Load runs at once. Serialize stores each object as its
 * assembly-qualified type name plus its own XML. Deserialize matches each live object to a stored
 * entry of the same type and calls Update with the stored copy, or with no argument when nothing
 * matches.
 */
namespace WELNEVEL.Framework.Rawe
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.Composition;
	using System.Configuration;
	using System.IO;
	using System.Linq;
	using System.Text;
	using NLog;
	using WELNEVEL.Framework.Rawe.Core;
	using WELNEVEL.SystemEx;
	using WELNEVEL.SystemEx.Extension.ObjectExtensions;
	using WELNEVEL.SystemEx.Utils;

	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(IPluginPropertiesManager))]
	public class PluginPropertiesManager : IPluginPropertiesManager, IPartImportsSatisfiedNotification
	{
		#region Fields
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Filled by MEF with the exported settings objects. Deserialize reorders this list in
		/// place, so PluginProperties and later saves reflect that order.
		/// </summary>
		[ImportMany(AllowRecomposition = true)]
		private List<IPluginProperties> _properties = null;

		/// <summary>
		/// Stays null when there is no export, and OnImportsSatisfied then substitutes the nested
		/// default helper. The parameterless Save and Load rely on that having run.
		/// </summary>
		[Import(AllowDefault = true)]
		IPluginPropertiesConfigurationSectionHelper _configurationSectionHelper = null;
		#endregion

		#region Helper classes
		/// <summary>
		/// One persisted entry: TypeName locates the matching live object on load, and Data holds
		/// that object's own XML.
		/// </summary>
		public class Property
		{
			public string TypeName { get; set; }
			public string Data { get; set; }
		}
		#endregion

		#region Properties
		public virtual IPluginProperties[] PluginProperties
		{
			// Returns a copy, so callers cannot add or remove entries in the imported list.
			get { return _properties.ToArray(); }
		}
		#endregion

		#region Methods
		/// <summary>
		/// This method loads the persisted properties once the imports are satisfied
		/// </summary>
		public void OnImportsSatisfied()
		{
			try
			{
				if (_configurationSectionHelper == null)
				{
					logger.Info("There is no MEF import to handle properties persitence => default implementation will be used.");
					_configurationSectionHelper = new DefaultPluginPropertiesConfigurationSectionHelper();
				}

				//automatically load properties from the persistent source
				Load();
			}
			catch (Exception ex)
			{
                // The error is logged and then rethrown, so a failed load still reaches whoever
                // triggered the import.
                logger.ErrorException(null, ex);
				throw;
			}
		}

		public static Type GetType(string typeName)
		{
			// The resolver searches only assemblies already loaded in the current app domain and
			// needs an exact full-name match, version included. A type from any other assembly
			// resolves to null and is logged.
			var type = Type.GetType(typeName, (name) =>
			{
				var assemblyName = name.FullName;
				return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == assemblyName);
			}, null);

			if (type != null)
                return type;
			
            logger.Warn("Could not load the Type '{0}'", typeName);
            return null;
		}

	    public virtual void Save()
		{
		    Save(_configurationSectionHelper);
		}

		public virtual void Save(IConfigurationSectionWriter writer)
		{
			writer.ThrowIfNull(() => writer);
			writer.Write(Serialize());
		}

		public virtual void Save(string fileName)
		{
			// Writes the same XML a section writer receives, so Load(string) can read this file
			// back.
			Serialize().WriteToFile(fileName);
		}

		public virtual void Load()
		{
			Load(_configurationSectionHelper);
		}

		public virtual void Load(IConfigurationSectionReader reader)
		{
			reader.ThrowIfNull(() => reader);
			Deserialize(reader.Read());
		}

		public virtual void Load(string fileName)
		{
			fileName.ThrowIfNull(() => fileName);
			// A missing file skips Deserialize entirely, so properties keep their current values
			// instead of being reset to defaults.
			if (File.Exists(fileName))
			{
				using (var s = new FileStream(fileName, FileMode.Open))
				{
					// Decodes with Encoding.Default, which is UTF-8 on .NET, so a file written in
					// another encoding can be misread.
					var serializedData = Encoding.Default.GetString(s.ReadAllBytes());
					Deserialize(serializedData);
				}
			}
		}

		protected string Serialize()
		{
			var serializedConfiguration = new List<Property>();
			foreach (var p in _properties)
			{
				serializedConfiguration.Add(new Property()
				{
					TypeName = p.GetType().AssemblyQualifiedName, 
					Data = p.SeralizeObjectToXML()
				});
			}

			return serializedConfiguration.SeralizeObjectToXML();
		}

		protected void Deserialize(string data)
		{
			List<Property> configuration = null;
			 
			if (string.IsNullOrEmpty(data))
			{
				logger.Info("Serialized data are empty (probably there is no persisted configuration)");
			}
			else
			{
				configuration = ObjectUtils.DeserializeXML<List<Property>>(data);
                
				if (configuration == null)
					logger.Warn("Configuration deserialization returns NULL");
			}

			// Reached for empty input or a null deserialization result, and every object is then
			// reset with the parameterless Update.
			if (configuration == null)
			{
				//there is no deserialized configuration => most likely there is no configuration at all => set all properties to their defaults
				foreach (var p in _properties)
					p.Update();
			}
			else
			{
				//make sure that the GeneralProperties will be updated as the first one
				const string generalProperties = "WELNEVEL.NAVIS.Commons.GeneralProperties";
				// Matches on Type.ToString, the namespace-qualified name without the assembly,
				// ignoring case. Moving the match to index 0 makes it update before the others.
				var generalPropertiesIndex = _properties.FindIndex(p => string.Equals(p.GetType().ToString(), generalProperties, StringComparison.OrdinalIgnoreCase));
				if (generalPropertiesIndex >= 0)
				{
					//move the general properties to the first position
					var item = _properties[generalPropertiesIndex];
					_properties.RemoveAt(generalPropertiesIndex);
					_properties.Insert(0, item);
				}
				
				//assign data to properties with matching type
				foreach (var p in _properties)
				{
					var found = false;
					// Scans entries in stored order, and the first one whose resolved type equals
					// the object's exact runtime type wins. Later duplicates and unresolvable
					// entries are ignored.
					foreach (var property in configuration)
					{
						var cfgType = GetType(property.TypeName);
						if (p.GetType().Equals(cfgType))
						{
							//property with given type has been found => update it
							var updated = (IPluginProperties)ObjectUtils.DeserializeXML(cfgType, property.Data);
							p.Update(updated);
							found = true;
							break;
						}
					}
					//there are no serialized data for the property, so just update it => it will get all default values that are defined for it
					if (!found)
						p.Update();
				}
			}
		}
		#endregion

		#region Nested classes
		private class DefaultPluginPropertiesConfigurationSectionHelper : IPluginPropertiesConfigurationSectionHelper
		{
			private const string SECTION_NAME = "DefaultPluginPropertiesConfigurationSection";

			public string Read()
			{
				var cfg = GetConfig();

				// The cast yields null both when the section is absent and when it has another
				// type; the nested check only picks the log message.
				var section = cfg.Sections[SECTION_NAME] as PluginPropertiesManagerSection;

				if (section == null)
				{
					if (cfg.Sections[SECTION_NAME] == null)
						logger.Warn("Configuration was not found: {0}", SECTION_NAME);
					else
						logger.Warn("Configuration is not compatible: {0}", SECTION_NAME);

					// The empty section is added in memory but not saved, so Read returns the
					// empty default Options and every object is reset.
					section = new PluginPropertiesManagerSection();
					section.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
					cfg.Sections.Add(SECTION_NAME, section);

					logger.Info("Default configuration has been added: {0}", SECTION_NAME);
				}

				return section.Options;
			}

			public void Write(string data)
			{
				var cfg = GetConfig();

				// The section is replaced rather than edited, which also discards a stored section
				// of an incompatible type.
				if (cfg.Sections[SECTION_NAME] != null)
				{
					cfg.Sections.Remove(SECTION_NAME);
				}

				var section = new PluginPropertiesManagerSection() { Options = data };
				section.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
				cfg.Sections.Add(SECTION_NAME, section);

				cfg.Save();
			}

			protected Configuration GetConfig()
			{
				// Each Read and Write reopens the configuration, so nothing is cached between
				// calls.
				return ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal);
			}

			private class PluginPropertiesManagerSection : ConfigurationSection
			{
				[ConfigurationProperty("options", DefaultValue = "", IsRequired = false)]
				public string Options
				{
					get { return (string)(base["options"]); }
					set { base["options"] = value; }
				}
			}
		}
		#endregion
	}
}

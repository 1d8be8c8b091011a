namespace WELNEVEL.Framework.Rawe
{
	/// <summary>
	/// The settings of a plug-in, exported for the properties manager
	/// </summary>
	public interface IPluginProperties
	{
		/// <summary>
		/// Sets every value to its default
		/// </summary>
		void Update();

		/// <summary>
		/// Takes the values of the given (deserialized) properties
		/// </summary>
		void Update(IPluginProperties properties);
	}
}

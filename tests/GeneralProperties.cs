namespace WELNEVEL.NAVIS.Commons
{
	using WELNEVEL.Framework.Rawe.Tests;

	/// <summary>
	/// The module that the manager updates first, by its type name
	/// </summary>
	public class GeneralProperties : TestModule
	{
	}
}

namespace VALBERA.Core
{
	/// <summary>
	/// How a module enters its firmware loader for an update; the update helper hands the number
	/// to App.Updater as "&lt;module&gt;ModuleResetType=n".
	/// </summary>
	public enum ModuleResetType
	{
		/// <summary>The loader is entered by the module's own reset command.</summary>
		None = 0,
		/// <summary>The updater resets the module by switching its power off and on.</summary>
		Manual = 1,
	}
}

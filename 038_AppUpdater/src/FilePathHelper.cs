/*
 * Holds fixed path and name strings shared across the updater; most are relative paths. Boot_Data
 * is the file BootDll loads, and UpdateLogIni is built from UpdateLog when the type initializes,
 * giving UpdateLog\UpdateLog.ini.
 */
namespace App.Updater
{
	public class FilePathHelper
	{
		public static readonly string FlashDisk = @"\FlashDisk";
		public static readonly string Boot_Dll = @"FlashDisk\VALBERA\boot.dll";
		public static readonly string Boot_Data = @"FlashDisk\VALBERA\boot.data";
		public static readonly string AppMainFormText = "VALBERA";
		public static readonly string AppExe = @"VALBERA.EXE";
		public static readonly string UpdateLog = @"UpdateLog";
		public static readonly string UpdateLogIni = string.Format(@"{0}\UpdateLog.ini", UpdateLog);
		public static readonly string StartupPath = @"FlashDisk\StartUp";
		public static readonly string LogoPath = @"Logo";
		public static readonly string AppHostProfile = @"Profiles\VALBERA.Host";
		public static readonly string AppConfigProfile = @"Profiles\VALBERA.Configuration.Host";
		public static readonly string ServiceApp = @"Application";


		public FilePathHelper()
		{ }

	  }
}

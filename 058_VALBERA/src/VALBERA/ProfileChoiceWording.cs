/*
 * Holds the fixed English text for the screen shown when more than one saved profile is found.
 * Explanation is built at compile time from three sentences joined by single spaces. Identity,
 * SetUp and UnreadableDetail build per-row text, and SetUp passes date formatting and the optional
 * time zone to DeviceListWording.Date.
 */
namespace Valbera;

using System;

internal static class ProfileChoiceWording
{
	internal const string KeepEveryVALBERAFolderAsItIs =
		"Keep every VALBERA folder as it is: deleting any of them could delete your identity.";
	public const string Title = "Your identity is on this device, but it could not be chosen automatically";
	internal const string FoundMoreThanOneProfile =
		"VALBERA found more than one saved profile beside its data folder and will not guess which one is yours.";
	internal const string ChooseYoursBelow =
		"Choose yours below. Nothing is deleted or moved, and the others stay as they are.";
	/// <summary>
	/// The order is: found more than one, choose yours, then keep every folder.
	/// </summary>
	public const string Explanation = FoundMoreThanOneProfile + " " + ChooseYoursBelow + " "
		+ KeepEveryVALBERAFolderAsItIs;
	public const string Choose = "Choose";
	public const string OldIdentity = "Old identity (retired)";
	public const string Unreadable = "Unreadable profile";
	public const string Stale = "The profiles changed. Here is the list again.";

	public static string Identity(string shortId) => "Identity " + shortId;

	/// <summary>
	/// A null zone is passed through to DeviceListWording.Date unchanged.
	/// </summary>
	public static string SetUp(ulong seconds, TimeZoneInfo? zone = null) =>
		"Set up " + DeviceListWording.Date(seconds, zone);

	public static string UnreadableDetail(string folder) =>
		"Folder " + folder + ". It could not be read, so it cannot be chosen.";
}

/*
 * Turns each ProfileChoice into a display row in input order. A readable profile gets an identity
 * title, a set-up date and a retired label when it applies. An unreadable one gets a folder
 * message and cannot be chosen.
 */
using System;
using uniffi.valbera_ffi;

namespace Valbera;

internal sealed record ProfileChoiceRow(
	string Id,
	string Title,
	string Detail,
	string Retired,
	bool CanChoose)
{
	/// <summary>
	/// An empty Retired string means the profile is not retired.
	/// </summary>
	public bool HasRetired => Retired.Length > 0;
	public string ChooseLabel => "Choose";
	/// <summary>
	/// For example, the title "Identity AB12" gives "Choose identity ab12".
	/// </summary>
	public string ChooseName => "Choose " + Title.ToLowerInvariant();
}

internal static class ProfileChoices
{
	public static System.Collections.Generic.IReadOnlyList<ProfileChoiceRow> Rows(
		System.Collections.Generic.IEnumerable<ProfileChoice> choices,
		TimeZoneInfo? zone = null)
	{
		return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(choices, choice =>
		{
			// Both ShortUserId and SetUp must be non-null; if either is missing, the row falls
			// back to the unreadable text keyed by choice.Id, with CanChoose false.
			if (choice is not { ShortUserId: { } shortId, SetUp: { } setUp })
			{
				return new ProfileChoiceRow(
					choice.Id,
					ProfileChoiceWording.Unreadable,
					ProfileChoiceWording.UnreadableDetail(choice.Id),
					"",
					false);
			}
			return new ProfileChoiceRow(
				choice.Id,
				ProfileChoiceWording.Identity(shortId),
				ProfileChoiceWording.SetUp(setUp, zone),
				choice.Retired ? ProfileChoiceWording.OldIdentity : "",
				true);
		}));
	}
}

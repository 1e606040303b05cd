/*
 * Lets the user pick how contacts are found: VALBERA's servers, their own server, or local network
 * only. The constructor sets every visible string and the matching accessibility name and help
 * text in code, then fills the details section through ServerQuestionPanel.PopulateServerDetails.
 * It preselects one option from the effective welcome choice. SavedChoice stays null until OnSave
 * runs, and OnSave then maps the checked option back to a ServerChoice.
 */
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;

namespace Valbera;

// Advanced server choice reuses the same explanation as onboarding.
public sealed partial class PrivacyAdvancedDialog : ContentDialog
{
	internal ServerChoice? SavedChoice { get; private set; }

	internal PrivacyAdvancedDialog(ServerChoice initial)
	{
		InitializeComponent();
		Title = "Privacy & advanced";
		PrimaryButtonText = "Save & continue";
		SubtitleText.Text = "Choose how VALBERA finds your contacts. Change anytime in Settings.";

		ValberaServersTitleText.Text = "VALBERA's servers (Recommended)";
		ValberaServersDescText.Text = "Connects across Wi-Fi & cellular with push notifications. VALBERA sees network addresses, never messages.";
		// The accessible name and help text repeat the visible title and description word for
		// word. Changing one without the other makes screen readers announce different wording.
		AutomationProperties.SetName(ValberaServersOption, "VALBERA's servers (Recommended)");
		AutomationProperties.SetHelpText(ValberaServersOption, "Connects across Wi-Fi & cellular with push notifications. VALBERA sees network addresses, never messages.");

		HostOwnTitleText.Text = "Host your own server";
		HostOwnDescText.Text = "Connect to your own helper server instead of VALBERA's.";
		AutomationProperties.SetName(HostOwnOption, "Host your own server");
		AutomationProperties.SetHelpText(HostOwnOption, "Connect to your own helper server instead of VALBERA's.");

		LocalOnlyTitleText.Text = "Local network only";
		LocalOnlyDescText.Text = "No servers. Find contacts only on the same Wi-Fi or via direct invites.";
		AutomationProperties.SetName(LocalOnlyOption, "Local network only");
		AutomationProperties.SetHelpText(LocalOnlyOption, "No servers. Find contacts only on the same Wi-Fi or via direct invites.");

		WhatServersSeeExpander.Header = "What VALBERA's servers can see";
		DetailsIntroText.Text = "VALBERA works without any server. A server only helps when a contact can't be found on the same network or at the addresses you already have for them. Use VALBERA's helper servers (recommended) or host your own (advanced).";
		ServerQuestionPanel.PopulateServerDetails(ExplainedPanel);

		// Skipped checks local-only and Own checks host-your-own. Any other effective value checks
		// VALBERA's servers.
		var effective = OnboardingWording.EffectiveWelcomeChoice(initial);
		if (effective == ServerChoice.Skipped) LocalOnlyOption.IsChecked = true;
		else if (effective == ServerChoice.Own) HostOwnOption.IsChecked = true;
		else ValberaServersOption.IsChecked = true;
	}

	/// <summary>
	/// Host-your-own is tested before local-only, and Project is the final fallback.
	/// </summary>
	private void OnSave(ContentDialog sender, ContentDialogButtonClickEventArgs args)
	{
		// If nothing is checked, this falls back to Project, VALBERA's servers (the recommended one).
		SavedChoice = HostOwnOption.IsChecked == true ? ServerChoice.Own
			: LocalOnlyOption.IsChecked == true ? ServerChoice.Skipped
			: ServerChoice.Project;
	}
}

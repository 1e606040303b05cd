/*
 * Wraps Windows Hello user consent. Gate maps the device's availability to a HelloAvailability and
 * lets LinkConsent.Gate decide. Verify runs that gate first and only prompts when the gate allows
 * it, turning the prompt result into a HelloPrompt for LinkConsent.FromPrompt. An exception from
 * either WinRT call is passed on as null instead of propagating.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Windows.AppLifecycle;
using Microsoft.Windows.AppNotifications;
using Microsoft.Windows.AppNotifications.Builder;
using Microsoft.UI.Xaml;
using Windows.Security.Credentials.UI;
using WinRT.Interop;

namespace Valbera;

/// <summary>Windows Hello user verification.</summary>
internal static class WindowsHello
{
    public static async Task<ConsentGate> Gate()
    {
        HelloAvailability? availability;
        try
        {
            // Availability values not listed below map to Unknown. A thrown exception instead
            // leaves null, which keeps it distinct from Unknown.
            availability = await UserConsentVerifier.CheckAvailabilityAsync() switch
            {
                UserConsentVerifierAvailability.Available => HelloAvailability.Ready,
                UserConsentVerifierAvailability.DeviceNotPresent => HelloAvailability.NoDevice,
                UserConsentVerifierAvailability.NotConfiguredForUser => HelloAvailability.NoCredential,
                UserConsentVerifierAvailability.DisabledByPolicy => HelloAvailability.DisabledByPolicy,
                UserConsentVerifierAvailability.DeviceBusy => HelloAvailability.DeviceBusy,
                _ => HelloAvailability.Unknown,
            };
        }
        catch (Exception) { availability = null; }
        return LinkConsent.Gate(availability);
    }

    public static async Task<ConsentOutcome> Verify(string message, nint window)
    {
        // Only NotAvailable and Failed stop here; every other gate value falls through to the
        // prompt.
        switch (await Gate())
        {
            case ConsentGate.NotAvailable: return ConsentOutcome.NotAvailable;
            case ConsentGate.Failed: return ConsentOutcome.Failed;
        }
        HelloPrompt? prompt;
        try
        {
            // The interop overload attaches the verification dialog to the given native window
            // handle and shows the message in it.
            var result = await UserConsentVerifierInterop.RequestVerificationForWindowAsync(window, message);
            prompt = result switch
            {
                UserConsentVerificationResult.Verified => HelloPrompt.Verified,
                UserConsentVerificationResult.DeviceNotPresent => HelloPrompt.DeviceNotPresent,
                UserConsentVerificationResult.NotConfiguredForUser => HelloPrompt.NotConfiguredForUser,
                UserConsentVerificationResult.DisabledByPolicy => HelloPrompt.DisabledByPolicy,
                UserConsentVerificationResult.DeviceBusy => HelloPrompt.DeviceBusy,
                UserConsentVerificationResult.RetriesExhausted => HelloPrompt.RetriesExhausted,
                UserConsentVerificationResult.Canceled => HelloPrompt.Canceled,
                _ => HelloPrompt.Unknown,
            };
        }
        catch (Exception) { prompt = null; }
        // Unlisted results arrive here as Unknown and a thrown call arrives as null, so
        // LinkConsent can tell the two apart.
        return LinkConsent.FromPrompt(prompt);
    }
}

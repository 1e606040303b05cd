namespace Valbera
{
    // A second thought about committing a link to a key.
    internal static class LinkConsent
    {
        /// <summary>
        /// The same wording is used before asking and after the outcome when the gate says
        /// NotAvailable, so the user is told what to set up rather than that a check failed.
        /// </summary>
        public const string NoHello =
            "To link a device, set up Windows Hello on this PC (a PIN is enough) in Settings > Accounts > Sign-in options.";

        /// <summary>
        /// Used when availability is anything but Ready or one of the four absent states, and when
        /// the prompt returns anything but Verified or Canceled, including null.
        /// </summary>
        public const string HelloFailed =
            "Windows Hello could not check that it is you. Nothing was linked. Try again when you are ready.";

        // What the second thought amounts to before anyone is asked for it.
        //   Absent     Windows does not offer asking. Say what to set up and
        //              link nothing. "Couldn't check" would not turn a wish to
        //              set it up into instructions for doing so.
        public static ConsentGate Gate(HelloAvailability? availability) =>
            availability switch
            {
                HelloAvailability.Ready => ConsentGate.Ask,
                null or HelloAvailability.NoDevice or HelloAvailability.NoCredential
                    or HelloAvailability.DisabledByPolicy => ConsentGate.NotAvailable,
                _ => ConsentGate.Failed,
            };

        // `null` is not asking.
        public static ConsentOutcome FromPrompt(HelloPrompt? prompt) =>
            prompt switch
            {
                HelloPrompt.Verified => ConsentOutcome.Verified,
                HelloPrompt.Canceled => ConsentOutcome.Cancelled,
                _ => ConsentOutcome.Failed,
            };

        // The whole of it, for the shell that actually asks.
        public static ConsentOutcome Outcome(HelloAvailability? availability, HelloPrompt? prompt) =>
            Gate(availability) switch
            {
                ConsentGate.Ask => FromPrompt(prompt),
                ConsentGate.NotAvailable => ConsentOutcome.NotAvailable,
                _ => ConsentOutcome.Failed,
            };

        // `null` when asking proceeds.
        public static string BeforeAsking(ConsentGate gate) =>
            gate == ConsentGate.NotAvailable ? NoHello : null;

        // To link is to commit to a key.
        public static ConsentStep Decide(ConsentOutcome outcome) =>
            outcome switch
            {
                ConsentOutcome.Verified => new ConsentStep(true, null),
                ConsentOutcome.NotAvailable => new ConsentStep(false, NoHello),
                ConsentOutcome.Cancelled => new ConsentStep(
                    false, "Not confirmed. Nothing was linked. Try again when you are ready."),
                _ => new ConsentStep(false, HelloFailed),
            };

        // While the Hello prompt is up, the wait behind it can end. Confirming
        // then would act on a request that is no longer waiting.
        public static bool ShouldConfirm(ConsentStep step, bool stillWaitingForConfirmation) =>
            step.Confirm && stillWaitingForConfirmation;
    }
}

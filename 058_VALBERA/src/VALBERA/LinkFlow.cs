/*
 * Tracks a link through its stages: Choosing, then Offering once the core makes an offer, then
 * Confirming when a LinkRequested event brings the other device's name, code and path, then
 * Finishing after the user confirms, ending in Linked or Failed. Events and calls that do not fit
 * the current stage are ignored, except that a refusal can end the flow at any stage.
 */
using uniffi.valbera_ffi;

namespace Valbera
{
    // The linking conversation, held apart from the window that shows it.
    internal sealed class LinkFlow
    {
        public LinkStage Stage { get; private set; } = LinkStage.Choosing;
        public bool ReplacesPhone { get; private set; }
        public LinkOffer Offer { get; private set; }
        public string Name { get; private set; } = "";
        public string Code { get; private set; } = "";
        public ConnectionPath? Path { get; private set; }
        // What ended the conversation, worded for this dialog.
        public string Result { get; private set; }

        /// <summary>
        /// The stages in which a LinkEnded event is accepted.
        /// </summary>
        public bool Active => Stage is LinkStage.Offering or LinkStage.Confirming
            or LinkStage.Finishing;

        // Whether closing the window now cancels the linking.
        public bool Cancellable => Stage is LinkStage.Offering or LinkStage.Confirming;

        public bool WaitsForConfirmation => Stage is LinkStage.Confirming;

        public void Offered(LinkOffer offer, bool replacesPhone)
        {
            Offer = offer;
            ReplacesPhone = replacesPhone;
            Stage = LinkStage.Offering;
        }

        // An offer the core refused.
        public void Refused(LinkFailure failure) =>
            RefusedWith(LinkWording.Failure(failure));

        /// <summary>
        /// Has no stage guard, so it sets Failed whatever the current stage is.
        /// </summary>
        public void RefusedWith(string words)
        {
            Result = words;
            Stage = LinkStage.Failed;
        }

        // Once confirmed, the flow waits for the core to finish.
        public void Confirmed()
        {
            // Does nothing at any other stage, so a late confirm after LinkEnded cannot bring the
            // flow back.
            if (Stage == LinkStage.Confirming) Stage = LinkStage.Finishing;
        }

        public void Handle(Event e)
        {
            switch (e)
            {
                // A request outside Offering is ignored, so a second request cannot replace the
                // code already on screen.
                case Event.LinkRequested r when Stage == LinkStage.Offering:
                    Name = r.Name;
                    Code = r.Code;
                    Path = r.Path;
                    Stage = LinkStage.Confirming;
                    break;
                // Ignored outside Active; a result of any kind other than these two leaves the
                // stage as it is.
                case Event.LinkEnded end when Active:
                    switch (end.Result)
                    {
                        case LinkResult.DeviceLinked linked:
                            Result = LinkWording.LinkedDevice(linked.Name, linked.RootKey);
                            Stage = LinkStage.Linked;
                            break;
                        case LinkResult.Failed failed:
                            Result = LinkWording.Failure(failed.Failure);
                            Stage = LinkStage.Failed;
                            break;
                    }
                    break;
            }
        }
    }
}

/*
 * Drains queued core events in one bounded batch and routes each one to the UI controller, the
 * navigation service or process-wide status state. Only the first poll of a batch may block for up
 * to waitMs. Later polls pass 0, so the batch ends as soon as the queue is empty, and in any case
 * after maxEvents events. Several events also write shared fields (the Pending fields,
 * StartFailure, RingingCallId, UpdateNeeded, RemovalState, StatusLine) that other code reads.
 * Watched conditions are evaluated once, after a batch that handled at least one event.
 */
using System;
using Microsoft.UI.Dispatching;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using uniffi.valbera_ffi;

namespace VALBERA.UI.Managers
{
    public sealed partial class BackgroundEngine
    {
        /// <summary>
        /// A maxEvents of 0 polls nothing and skips watch evaluation. For example, with maxEvents
        /// 3, waitMs 500 and two queued events, the first two polls return at once and the third
        /// polls with 0, gets null and ends the batch with processed at 2.
        /// </summary>
        internal void PumpEvents(uint maxEvents, uint waitMs)
        {
            try
            {
                var processed = 0u;
                while (processed < maxEvents)
                {
                    // Blocking only on the first poll keeps the cost of an empty queue to at most
                    // one wait, and a burst of events is drained without any extra waiting.
                    var evt = _core.PollEvent(processed == 0 ? waitMs : 0);
                    // Null means nothing is queued right now. The batch ends early rather than
                    // waiting again.
                    if (evt is null) break;
                    // The count rises before dispatch, so an event that matches no case below
                    // still counts toward maxEvents and toward the watch evaluation after the
                    // loop.
                    processed++;
                    switch (evt)
                    {
                        case Event.ConversationChanged c:
                            _controller.EmitConvChanged(c.ConversationId);
                            break;
                        case Event.BoardChanged b:
                            _controller.EmitBoardChanged(b.ConversationId);
                            break;
                        case Event.MembershipChanged m:
                            // Group membership went from 1 → 2+ via another
                            // device's accept: try to complete our own
                            // outbound before clearing pending state for
                            // this conversation. Saved file paths survive.
                            DeferredSends.TryCompleteIfGrew(_core, m.ConversationId);
                            // All three pending fields are cleared whatever conversation id the
                            // event carries, and only after the deferred-send attempt for that
                            // conversation has run.
                            PendingPeer = null;
                            PendingGroup = null;
                            PendingFreeId = null;
                            // Listeners are told about the membership change only after the
                            // pending fields have been reset.
                            _controller.EmitMembershipChanged(m.ConversationId);
                            break;
                        case Event.DeviceCopyChanged d:
                            _controller.EmitDeviceCopyChanged(d.ConversationId);
                            break;
                        case Event.AddRequestEnded addEnded:
                            // Tell the send page to re-enable its Send button.
                            _nav.RaiseAddRequestEnded(
                                addEnded.ConversationId,
                                addEnded.UserId,
                                addEnded.Outcome == AddRequestOutcome.Pending);
                            break;
                        case Event.ChangeDropped d:
                            // The log records the conversation, the user and the drop reason. The
                            // user sees only the short transient message on the next line.
                            App.Log(
                                $"backend: dropped change on {d.ConversationId} " +
                                $"(user={d.Change.UserId}, reason={d.Reason})");
                            _controller.ShowTransient("Change dropped");
                            break;
                        case Event.JoinFailed j:
                            // The conversation list is refreshed before the error shows, so a
                            // failed join is reflected in the list as well as in the message.
                            _controller.EmitConvsListChanged();
                            _controller.ShowError("Couldn't complete your join. Try again from the share.");
                            App.Log($"backend: join failed on {j.ConversationId}");
                            break;
                        case Event.PeerConnected p:
                            // Connect and disconnect events map to the literal liveness strings
                            // "online" and "offline".
                            _controller.UpdateLiveness(p.ContactId, "online");
                            break;
                        case Event.PeerDisconnected p:
                            _controller.UpdateLiveness(p.ContactId, "offline");
                            break;
                        case Event.ConnectionPathChanged p:
                            _controller.UpdateContactConnectionPath(p.ContactId, p.Path);
                            break;
                        case Event.FoundThroughDirectory f:
                            // Refresh the row so the phone badge can now
                            // appear. Force a fresh library read: this
                            // directory-located flag is the one contact
                            // event not correlated with the 3s poll's
                            // cached probe carrier, so a skipped repopulate
                            // here would strand the badge until some other
                            // event happened to repopulate.
                            _controller.ForceRepopulateContacts();
                            break;
                        case Event.OfflineReasonChanged o:
                            _controller.UpdateContactOfflineReason(o.ContactId, o.Reason);
                            break;
                        case Event.Error e:
                            // The raw backend message is wrapped by StatusLine.BackendError before
                            // it reaches the error display.
                            _controller.ShowError(StatusLine.BackendError(e.Message));
                            break;
                        case Event.PortMappingChanged p:
                            _controller.UpdatePortMapping(p.State);
                            break;
                        case Event.ServersChanged:
                            _controller.EmitServersChanged();
                            break;
                        case Event.DiscoveryCodeRefreshed r:
                            _controller.EmitDiscoveryCodeRefreshed(r.ContactId);
                            break;
                        case Event.DiscoveryRepairFailed r:
                            _controller.EmitDiscoveryRepairFailed(r.ContactId);
                            break;
                        case Event.DiscoveryRecovered r:
                            _controller.EmitDiscoveryRecovered(r.ContactId);
                            break;
                        case Event.InviteAccepted a:
                            // Idempotent: the passive onramp may already
                            // have added this device, and the player opens
                            // the contact's action sheet again regardless
                            // (the action choice is deliberate — they did
                            // just say yes). A second addition would be a
                            // duplicate.
                            if (_controller.FindContact(
                                    a.Contact.Name, a.Contact.Id) is null)
                            {
                                _controller.AddContact(
                                    a.Contact.Name,
                                    a.Contact.Id,
                                    "Has your +1 — they're adding you back too.");
                            }
                            _controller.EmitProbeRequest(a.Contact.Id);
                            break;
                        case Event.ContactIntroducerGone g:
                            _controller.EmitGoneIntroducer(g.ContactId);
                            break;
                        case Event.ContactSuccessorFound s:
                            _controller.UpdateContactSuccessor(s.OldId, s.SuccessorId);
                            break;
                        case Event.StartFailed sf:
                            // RetryInSeconds may be null, and the formatted line is kept and
                            // logged as it is. A later Started event sets StartFailure back to
                            // null, so the field reflects whichever of the two arrived last.
                            StartFailure = StatusLine.StartFailed(sf.RetryInSeconds);
                            App.Log(StartFailure);
                            break;
                        case Event.Started:
                            StartFailure = null;
                            break;
                        case Event.RelayChanged rc:
                            _controller.EmitRelayChanged();
                            break;
                        case Event.RelayShareAsked rsa:
                            _controller.EmitRelayShareAsked(rsa.ContactId, rsa.Relay);
                            break;
                        case Event.RelayShareGranted rsg:
                            _controller.EmitRelayShareGranted(rsg.ContactId);
                            break;
                        case Event.AnnouncedRelaysChanged:
                            // Only FfiException is caught here. A failed refresh logs and leaves
                            // the previous value in place, while any other exception goes to the
                            // outer handler and ends the whole batch.
                            try
                            {
                                _controller.AnnouncedRelays.Value = _core.AnnouncedRelays();
                            }
                            catch (FfiException e)
                            {
                                App.Log($"announced relays refresh failed: {e.Message}");
                            }
                            break;
                        case Event.SharedRelaysChanged:
                            try
                            {
                                // This follows the same pattern as the announced-relays refresh:
                                // an FfiException keeps the old shared-relays value, and other
                                // exceptions end the batch.
                                _controller.SharedRelays.Value = _core.SharedRelays();
                            }
                            catch (FfiException e)
                            {
                                App.Log($"shared relays refresh failed: {e.Message}");
                            }
                            break;
                        case Event.LiveSessionStateChanged s:
                            _controller.EmitLiveSessionStateChanged(s.Session);
                            // Every state change is emitted first. Only the Live state then clears
                            // RingingCallId and asks to show the session page.
                            if (s.Session.State == LiveSessionState.Live)
                            {
                                RingingCallId = null;
                                _controller.ShowLiveSession(s.Session.ConversationId);
                                // Keep the 3s backstop poll from
                                // eventually double-firing the ring
                                // we already showed; ShowLiveSession
                                // is a no-op if the page stack
                                // already has a different top.
                            }
                            break;
                        case Event.LiveMessageReceived m:
                            _controller.EmitLiveMessage(m.Message);
                            break;
                        case Event.LiveParticipantsChanged p:
                            _controller.EmitLiveParticipants(p.ConversationId, p.Participants);
                            break;
                        case Event.LiveSessionEnded s:
                            // The end reason is passed on unchanged, and no ringing or pending
                            // state is touched for an ended session.
                            _controller.EmitLiveSessionEnded(s.ConversationId, s.Reason);
                            break;
                        case Event.SiblingLiveSessionChanged s:
                            _controller.EmitSiblingChanged(s.ConversationId);
                            break;
                        case Event.CallMediaStateChanged cm:
                            _controller.EmitCallMediaState(cm.State);
                            break;
                        case Event.PresenceGossipChanged pg:
                            _controller.EmitPresence(pg.ConversationId);
                            break;
                        case Event.MessageRefused r:
                            App.Log($"message refused: {r.Reason} from {r.UserId}");
                            // Refusals of messages and of group changes each log the reason with
                            // the sending user id and show the reason in the status banner.
                            StatusBanner.Show($"A message was refused: {r.Reason}");
                            break;
                        case Event.MembershipChangeRefused r:
                            App.Log($"membership change refused: {r.Reason} from {r.UserId}");
                            StatusBanner.Show($"A group change was refused: {r.Reason}");
                            break;
                        case Event.MessageUnreadable m:
                            _controller.OnMessageUnreadable(m);
                            break;
                        case Event.LinkRequested r:
                            _controller.EmitLinkRequested(r.Name, r.Code, r.Path);
                            break;
                        case Event.LinkEnded r:
                            _controller.EmitLinkEnded(r.Result);
                            break;
                        case Event.ContactLinkedDevice l:
                            _controller.EmitContactLinkedDevice(l.ConversationId, l.UserId);
                            break;
                        case Event.MoveSettled:
                            _controller.EmitMoveSettled();
                            break;
                        case Event.UnknownDeviceCertificate u:
                            // This event and the three after it only set a status line, plus
                            // RemovalState flags or UpdateNeeded for some of them. Nothing in this
                            // method ever resets those values.
                            App.Log($"unknown device certificate turned the event pull shut (device {u.DeviceId})");
                            StatusLine.Set(StatusLine.UnknownDeviceCertificate);
                            break;
                        case Event.GoneDeviceConnected g:
                            App.Log($"gone device kept connecting; pull shut (device {g.DeviceId})");
                            // Unlike UnknownDeviceCertificate just above, this also sets a
                            // persistent RemovalState flag.
                            RemovalState.GoneDevice = true;
                            StatusLine.Set(StatusLine.GoneDeviceConnected);
                            break;
                        case Event.UpdateNeeded:
                            App.Log("update needed: server rejected this build's safety code");
                            // Once set, UpdateNeeded stays true for the rest of this engine's
                            // life, as far as this method goes.
                            UpdateNeeded = true;
                            StatusLine.Set(StatusLine.UpdateNeeded);
                            break;
                        case Event.DeviceRemoved:
                            App.Log("this device was removed — updates stopped, conversations kept");
                            // Removal sets a separate RemovalState flag from GoneDevice, so the
                            // two conditions can be told apart later.
                            RemovalState.Removed = true;
                            StatusLine.Set(StatusLine.DeviceRemoved);
                            break;
                        case Event.DeviceDeclaredGone d:
                            App.Log($"device declared gone: {d.DeviceId}");
                            // This reports another device declared gone, so it only notifies the
                            // controller and sets no local removal state.
                            _controller.EmitGoneDevice(d.DeviceId);
                            break;
                    }
                }

                // Evaluate watched conditions after the batch. Only when
                // something happened, and at most once — never per event.
                if (processed > 0) _controller.EvaluateWatches();
            }
            catch (Exception e)
            {
                // An exception stops the rest of the batch, and it also skips the watch evaluation
                // for events already handled in that batch.
                App.Safe("handle_event", e);
            }
        }
    }
}

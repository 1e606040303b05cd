/*
 * Turns the live call's media state into button labels, glyphs, accessible names and status lines,
 * and keeps local mute and camera toggles in line with snapshots. ApplyLocalMuted and
 * ApplyLocalVideoEnabled prefer a given authoritative snapshot for the same conversation, then the
 * current one, then an empty one. ResolveEventSnapshot drops events for any other conversation.
 * FormatRemoteStatusSummary matches remote media to participants by user id and builds one line
 * from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using uniffi.valbera_ffi;

namespace Valbera;

internal static class LiveCallMedia
{
	public const string MuteAction = "Mute";
	public const string UnmuteAction = "Unmute";
	public const string CameraOnAction = "Camera on";
	public const string CameraOffAction = "Camera off";

	public const string MuteTooltip = "Mute microphone";
	public const string UnmuteTooltip = "Unmute microphone";
	public const string CameraOnTooltip = "Turn camera on";
	public const string CameraOffTooltip = "Turn camera off";

	public const string StateMuted = "Microphone muted";
	public const string StateUnmuted = "Microphone on";
	public const string StateCameraOn = "Camera on";
	public const string StateCameraOff = "Camera off";

	public const string RemoteSpeakingTag = "Speaking";
	public const string RemoteMutedTag = "Muted";
	public const string RemoteCameraOnTag = "Camera on";

	public const string MicPermissionDeniedHint = "Microphone permission denied (listen only)";
	public const string MicUnavailableHint = "No microphone available (listen only)";
	public const string CameraPermissionDeniedHint = "Camera permission denied";
	public const string CameraUnavailableHint = "No camera available";

	public const string MicGlyph = "\uE720";
	public const string MicOffGlyph = "\uEC54";
	public const string PhoneGlyph = "\uE717";
	public const string VideoGlyph = "\uE714";
	public const string LiveChatGlyph = "\uE945";

	/// <summary>
	/// A null kind, or any kind other than Audio and Video, gets the live chat glyph.
	/// </summary>
	public static string SessionGlyph(FfiCallMediaKind? media) =>
		media == FfiCallMediaKind.Audio ? PhoneGlyph :
		media == FfiCallMediaKind.Video ? VideoGlyph :
		LiveChatGlyph;

	/// <summary>
	/// The label and accessible name name the action the button will take. The help text names the
	/// current state. Muted therefore gives "Unmute" with "Microphone muted".
	/// </summary>
	public static string MuteButtonLabel(bool muted) => muted ? UnmuteAction : MuteAction;
	public static string MuteButtonAccessibleName(bool muted) => muted ? UnmuteTooltip : MuteTooltip;
	public static string MuteButtonHelpText(bool muted) => muted ? StateMuted : StateUnmuted;
	public static string MuteButtonGlyph(bool muted) => muted ? MicOffGlyph : MicGlyph;

	/// <summary>
	/// As with the mute button, an enabled camera shows the action "Camera off" and the state
	/// "Camera on".
	/// </summary>
	public static string CameraButtonLabel(bool enabled) => enabled ? CameraOffAction : CameraOnAction;
	public static string CameraButtonAccessibleName(bool enabled) => enabled ? CameraOffTooltip : CameraOnTooltip;
	public static string CameraButtonHelpText(bool enabled) => enabled ? StateCameraOn : StateCameraOff;

	/// <summary>
	/// The state used when nothing is known yet for a conversation: unmuted, camera off, no
	/// remotes, and zero in every frame count.
	/// </summary>
	public static FfiCallMediaState EmptySnapshot(string conversationId) => new(
		ConversationId: conversationId,
		LocalAudioMuted: false,
		LocalVideoEnabled: false,
		RemoteMedia: Array.Empty<FfiRemoteCallMediaState>(),
		FramesSent: 0,
		FramesReceived: 0,
		PlcFrames: 0,
		LateDrops: 0,
		DecryptFailures: 0);

	/// <summary>
	/// An authoritative snapshot for the same conversation is returned as it is, and the muted
	/// argument is ignored. Otherwise the current snapshot, or an empty one when current belongs to
	/// another conversation, is copied with only LocalAudioMuted changed.
	/// </summary>
	public static FfiCallMediaState ApplyLocalMuted(
		FfiCallMediaState? current,
		string conversationId,
		bool muted,
		FfiCallMediaState? authoritative)
	{
		if (authoritative is FfiCallMediaState a && a.ConversationId == conversationId)
		{
			return a;
		}

		var baseline = current is FfiCallMediaState c && c.ConversationId == conversationId
			? c
			: EmptySnapshot(conversationId);
		return baseline with { LocalAudioMuted = muted };
	}

	/// <summary>
	/// This follows the same order as ApplyLocalMuted, but changes LocalVideoEnabled instead.
	/// </summary>
	public static FfiCallMediaState ApplyLocalVideoEnabled(
		FfiCallMediaState? current,
		string conversationId,
		bool enabled,
		FfiCallMediaState? authoritative)
	{
		if (authoritative is FfiCallMediaState a && a.ConversationId == conversationId)
		{
			return a;
		}

		var baseline = current is FfiCallMediaState c && c.ConversationId == conversationId
			? c
			: EmptySnapshot(conversationId);
		return baseline with { LocalVideoEnabled = enabled };
	}

	/// <summary>
	/// It returns null when the event belongs to another conversation. Otherwise a refreshed
	/// snapshot for the active conversation wins over the event's own state.
	/// </summary>
	public static FfiCallMediaState? ResolveEventSnapshot(
		string activeConversationId,
		FfiCallMediaState eventState,
		FfiCallMediaState? refreshed)
	{
		if (eventState.ConversationId != activeConversationId)
		{
			return null;
		}

		if (refreshed is FfiCallMediaState r && r.ConversationId == activeConversationId)
		{
			return r;
		}

		return eventState;
	}

	public static string? FormatRemoteParticipantStatus(
		string name,
		FfiRemoteCallMediaState remote)
	{
		var tags = new List<string>(2);
		// Muted is tested first, so a muted remote is never also tagged Speaking. Worked example:
		// muted with camera on gives "Ana: Muted, Camera on".
		if (remote.AudioMuted)
		{
			tags.Add(RemoteMutedTag);
		}
		else if (remote.Speaking)
		{
			tags.Add(RemoteSpeakingTag);
		}

		if (remote.VideoEnabled)
		{
			tags.Add(RemoteCameraOnTag);
		}

		return tags.Count == 0 ? null : name + ": " + string.Join(", ", tags);
	}

	public static string FormatRemoteStatusSummary(
		IReadOnlyList<LiveParticipant> participants,
		FfiCallMediaState? callMedia)
	{
		// A null state and a state with no remotes both give an empty string, not null.
		if (callMedia is null || callMedia.RemoteMedia.Length == 0)
		{
			return "";
		}

		// Only the first participant with a given user id sets its name. Ids of the local user are
		// collected apart, so their own remote entries are skipped.
		var names = new Dictionary<string, string>(StringComparer.Ordinal);
		var selfUserIds = new HashSet<string>(StringComparer.Ordinal);
		foreach (var participant in participants)
		{
			if (participant.IsMe)
			{
				selfUserIds.Add(participant.UserId);
				continue;
			}

			if (!names.ContainsKey(participant.UserId))
			{
				names[participant.UserId] = LiveChatWording.ParticipantName(participant);
			}
		}

		var entries = new List<(uint SlotId, string Status)>(callMedia.RemoteMedia.Length);
		foreach (var remote in callMedia.RemoteMedia)
		{
			if (selfUserIds.Contains(remote.UserId))
			{
				continue;
			}

			// Name fallback order: a participant's name, then a short form of the user id, then
			// the slot number when the id is null or empty.
			var name = names.TryGetValue(remote.UserId, out var found)
				? found
				: !string.IsNullOrEmpty(remote.UserId)
				? LiveChatWording.ShortId(remote.UserId)
				: $"Participant {remote.SlotId}";
			if (FormatRemoteParticipantStatus(name, remote) is string status)
			{
				entries.Add((remote.SlotId, status));
			}
		}

		if (entries.Count == 0)
		{
			return "";
		}

		// Sorting by slot keeps the line in the same order however the remotes arrive.
		entries.Sort((a, b) => a.SlotId.CompareTo(b.SlotId));
		return string.Join(" · ", entries.Select(entry => entry.Status));
	}

	/// <summary>
	/// A null result, or any status other than the two receive-only cases, gives no hint.
	/// </summary>
	public static string? FormatCallAudioHint(CallAudioStartResult? audioStatus) =>
		audioStatus?.Status switch
		{
			CallAudioStartStatus.ReceiveOnlyMicrophoneDenied => MicPermissionDeniedHint,
			CallAudioStartStatus.ReceiveOnlyNoMicrophone => MicUnavailableHint,
			_ => null,
		};

	public static string? FormatCallVideoHint(CallVideoCaptureResult? videoStatus) =>
		videoStatus?.Status switch
		{
			CallVideoCaptureStatus.PermissionDenied => CameraPermissionDeniedHint,
			CallVideoCaptureStatus.Unavailable => CameraUnavailableHint,
			_ => null,
		};

	/// <summary>
	/// Only the two flags and the remote count are written, with no ids. A null state gives
	/// "(muted=False, video=False, remotes=0)".
	/// </summary>
	public static string RedactedSummary(FfiCallMediaState? state)
	{
		return $"(muted={state?.LocalAudioMuted ?? false}, video={state?.LocalVideoEnabled ?? false}, remotes={state?.RemoteMedia.Length ?? 0})";
	}
}

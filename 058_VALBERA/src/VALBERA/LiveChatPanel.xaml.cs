/*
 * Renders one live chat session and forwards the user's actions to it. Bind subscribes to the
 * session's Changed event, which triggers a full Render, and to VideoFramesChanged, which is
 * coalesced onto the UI dispatcher and repaints only the remote video strip. Render picks one of
 * four states: screen closed, ended (no session), ringing, or live. Each state resets the parts of
 * the panel it does not show. Caches of the last rendered roster, message range and theme let
 * Render skip rebuilding lists that have not changed. Remote video tiles are keyed by user id,
 * reuse their bitmaps while the frame size holds, and have their pixel buffers zeroed before they
 * are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Input;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Windows.System;
using Windows.UI.Core;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Conversation-pane tab for one private live chat. <see cref="LiveChatSession"/>
/// owns the session state; this panel renders it and forwards user actions.
/// Remote video is rendered from metadata events plus one in-place bitmap per
/// remote participant.
/// </summary>
public sealed partial class LiveChatPanel : UserControl
{
    /// <summary>
    /// UI elements for one remote participant's video, plus the bitmap allocated for it.
    /// RenderedGeneration is the frame generation last copied into Bitmap. It is 0 for a fresh or
    /// detached tile, so the next repaint always copies pixels.
    /// </summary>
    private sealed class RemoteVideoTile
    {
        public RemoteVideoTile(Border root, Image image, TextBlock label)
        {
            Root = root;
            Image = image;
            Label = label;
        }

        public Border Root { get; }
        public Image Image { get; }
        public TextBlock Label { get; }
        public WriteableBitmap? Bitmap { get; set; }
        /// <summary>
        /// Pixel size the current Bitmap was allocated at; a frame of a different size makes
        /// BlitTileFrame allocate a new bitmap.
        /// </summary>
        public int Width { get; set; }
        public int Height { get; set; }
        public long RenderedGeneration { get; set; }
    }

    /// <summary>
    /// Keyed by remote user id with ordinal comparison. Each entry's Root is also a child of
    /// RemoteVideoTilesStack, and the code adds and removes the two together.
    /// </summary>
    private readonly Dictionary<string, RemoteVideoTile> remoteVideoTiles =
        new(StringComparer.Ordinal);
    /// <summary>
    /// Reused for every repaint so that taking a metadata snapshot does not allocate a new list; 6
    /// is only the initial capacity.
    /// </summary>
    private readonly List<RemoteVideoFrameMeta> videoMetaScratch = new(6);
    /// <summary>
    /// Shared pixel copy buffer, passed by ref to TryCopyLatestFrame. It is zeroed after every copy
    /// and swapped for an empty array when the tiles are cleared.
    /// </summary>
    private byte[] tileCopyScratch = Array.Empty<byte>();
    /// <summary>
    /// 0 or 1, changed only through Interlocked and Volatile. A value of 1 means a strip repaint is
    /// already queued on the dispatcher.
    /// </summary>
    private int videoRenderQueued;

    private LiveChatSession? live;
    /// <summary>
    /// The message cache key is the message count and the N of the first and last messages. A count
    /// of -1 never equals a real count, so the first render always builds the transcript.
    /// </summary>
    private uint? lastRenderedMessageN;
    private uint? renderedFirstMessageN;
    private int renderedMessageCount = -1;
    /// <summary>
    /// Snapshot of the roster last turned into pills; null forces a rebuild.
    /// </summary>
    private LiveParticipant[]? renderedParticipants;
    /// <summary>
    /// Null makes ThemeUnchanged false, which forces the roster and the transcript to rebuild with
    /// fresh brushes.
    /// </summary>
    private ElementTheme? renderedTheme;
    private bool renderedHighContrast;
    /// <summary>
    /// Whether the previous Render had a session, so the draft is cleared once when the session
    /// moves from active to ended.
    /// </summary>
    private bool wasActiveSession;
    /// <summary>
    /// Error text currently in ErrorBar, so RenderError only touches the bar when the text changes.
    /// </summary>
    private string? shownError;
    /// <summary>
    /// Loaded and Unloaded can each fire more than once, so this flag stops the static
    /// HighContrastChanged event from getting a second Render handler.
    /// </summary>
    private bool highContrastSubscribed;

    public LiveChatPanel()
    {
        InitializeComponent();
        ScreenshotNoticeText.Text = "VALBERA cannot stop a camera or every screenshot from keeping a copy of what is on screen.";
        MovedHereText.Text = "Live chat moved to this device.";
        UnknownSenderText.Text = "Some messages could not be verified and were not shown.";
        TooLongText.Text = "Live messages can be at most 2,048 bytes.";
        ParticipantsFlyoutTitle.Text = "In this live chat";
        CancelRingButton.Content = "Cancel";
        RingCancelButton.Content = "Cancel";
        EndForEveryoneButton.Content = "End for everyone";
        LeaveButton.Content = "Leave";
        CloseEndedHeaderButton.Content = "Close";
        EndedCloseButton.Content = "Close";
        EndedTitleText.Text = "This live chat has ended";
        RejoinButton.Content = "Rejoin";
        SendButton.Content = "Send";
        LiveDraftBox.PlaceholderText = "Live message";
        AutomationProperties.SetName(LiveDraftBox, "Live message");
        // Mute and camera controls start disabled and blank until a live session renders them.
        ResetCallControls();
        // A theme change re-renders fully. Because renderedTheme no longer matches, the roster and
        // the transcript rebuild with brushes for the new theme.
        ActualThemeChanged += (_, _) =>
        {
            Render();
        };
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // The event is static, so unsubscribing in OnUnloaded removes its reference to this panel.
        if (!highContrastSubscribed)
        {
            ValberaTheme.HighContrastChanged += Render;
            highContrastSubscribed = true;
        }
        // Unloading dropped the video tiles and stopped the progress rings, so an open screen is
        // rendered again when the panel reloads.
        if (live is { IsScreenOpen: true })
        {
            Render();
        }
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        if (highContrastSubscribed)
        {
            ValberaTheme.HighContrastChanged -= Render;
            highContrastSubscribed = false;
        }

        // Stop the progress animations on unmount.
        RingingProgress.IsActive = false;
        ReconnectingProgress.IsActive = false;
        // Dropping the tiles also zeroes their pixel buffers.
        ClearRemoteVideoTiles();
    }

    /// <summary>Raised when the user asks to leave.</summary>
    internal event Action? LeaveRequested;

    /// <summary>Raised when the user asks to end the chat for everyone.</summary>
    internal event Action? EndForEveryoneRequested;

    /// <summary>
    /// Detaches from the old model before swapping, so events from it can no longer drive this
    /// panel. It then clears caches, tiles, error and draft that belonged to the old model,
    /// subscribes to the new one and renders at once. Passing null renders the closed state.
    /// </summary>
    internal void Bind(LiveChatSession? next)
    {
        if (live is not null)
        {
            live.Changed -= Render;
            live.VideoFramesChanged -= OnVideoFramesChanged;
        }
        live = next;
        // The caches describe what the previous model showed and would otherwise stop the new
        // model's roster or transcript from being built.
        ResetRenderCaches();
        ClearRemoteVideoTiles();
        wasActiveSession = false;
        shownError = null;
        ClearDraft();
        if (live is not null)
        {
            live.Changed += Render;
            live.VideoFramesChanged += OnVideoFramesChanged;
        }
        Render();
    }

    private void ResetRenderCaches()
    {
        lastRenderedMessageN = null;
        renderedMessageCount = -1;
        renderedFirstMessageN = null;
        renderedParticipants = null;
        renderedTheme = null;
    }

    /// <summary>
    /// Coalesce video metadata events onto the UI dispatcher and repaint only the
    /// remote video strip. Participant roster, transcript, and controls stay put.
    /// </summary>
    private void OnVideoFramesChanged()
    {
        // Exchange returns the previous value. If that value was 1, a queued repaint will read the
        // newest snapshot anyway, so this event is dropped. Three events before the dispatcher
        // runs produce one repaint.
        if (Interlocked.Exchange(ref videoRenderQueued, 1) != 0)
        {
            return;
        }
        // If the enqueue is refused, the flag is reset so later events can queue again instead of
        // being dropped forever.
        if (!DispatcherQueue.TryEnqueue(RenderRemoteVideoTilesFromEvent))
        {
            Volatile.Write(ref videoRenderQueued, 0);
        }
    }

    private void RenderRemoteVideoTilesFromEvent()
    {
        // The flag is cleared before any work, so an event that arrives during this repaint queues
        // one more repaint rather than being lost.
        Volatile.Write(ref videoRenderQueued, 0);
        var model = live;
        // Video is shown only while the screen is open and the session is in the Live phase; in
        // any other state the strip is emptied.
        if (model is not { IsScreenOpen: true } ||
            model.Session is not { Phase: LivePhase.Live } session)
        {
            ClearRemoteVideoTiles();
            return;
        }

        RenderRemoteVideoTiles(model, session);
    }

    /// <summary>
    /// Filters the frame metadata, orders it by roster position and removes tiles whose users are
    /// gone. It then creates or restyles the remaining tiles and copies pixels only for those whose
    /// frame generation changed. Render calls it directly; OnVideoFramesChanged reaches it through
    /// the dispatcher.
    /// </summary>
    private void RenderRemoteVideoTiles(LiveChatSession model, LiveSessionInfo session)
    {
        // Take the latest frame metadata; pixels are copied per tile below.
        model.RemoteVideoFrames.SnapshotAndClearNotify(videoMetaScratch);

        // No frame metadata at all means no tiles.
        if (videoMetaScratch.Count == 0)
        {
            ClearRemoteVideoTiles();
            return;
        }

        // Maps each remote user id to its roster index and display name. The local user and
        // entries with empty ids are skipped, and TryAdd keeps the first entry for a duplicated
        // id.
        var participantOrder = new Dictionary<string, (int Index, string Name)>(StringComparer.Ordinal);
        for (var i = 0; i < session.Participants.Length; i++)
        {
            var p = session.Participants[i];
            if (p.IsMe || string.IsNullOrEmpty(p.UserId))
            {
                continue;
            }
            participantOrder.TryAdd(p.UserId, (i, LiveChatWording.ParticipantName(p)));
        }

        // User ids whose media state reports video off. Their frames are skipped even though
        // metadata for them is still present. The set is only allocated when one is found.
        HashSet<string>? videoOffUserIds = null;
        var mediaState = model.CallMediaState;
        if (mediaState is not null)
        {
            foreach (var remote in mediaState.RemoteMedia)
            {
                if (!remote.VideoEnabled && !string.IsNullOrEmpty(remote.UserId))
                {
                    videoOffUserIds ??= new HashSet<string>(StringComparer.Ordinal);
                    videoOffUserIds.Add(remote.UserId);
                }
            }
        }

        var ordered = new List<(RemoteVideoFrameMeta Meta, int Order, string Name)>(videoMetaScratch.Count);
        foreach (var meta in videoMetaScratch)
        {
            // With no video-off set, the null-conditional yields null, which is not true, so the
            // frame is kept.
            if (videoOffUserIds?.Contains(meta.UserId) == true)
            {
                continue;
            }
            if (participantOrder.TryGetValue(meta.UserId, out var info))
            {
                ordered.Add((meta, info.Index, info.Name));
                continue;
            }
            // Frames from ids missing from the roster are shown only when the roster has no remote
            // entries at all. They sort last and are labelled with a short form of the id.
            if (participantOrder.Count == 0)
            {
                ordered.Add((meta, int.MaxValue, LiveChatWording.ShortId(meta.UserId)));
            }
        }

        if (ordered.Count == 0)
        {
            ClearRemoteVideoTiles();
            return;
        }

        // Sorts by roster index, then by user id. Two roster-less frames both have order
        // int.MaxValue, so they fall back to ordinal id order. Only newly created tiles are
        // appended in this order; tiles already in the stack keep their place.
        ordered.Sort((a, b) =>
        {
            var cmp = a.Order.CompareTo(b.Order);
            return cmp != 0 ? cmp : StringComparer.Ordinal.Compare(a.Meta.UserId, b.Meta.UserId);
        });

        var activeUserIds = new HashSet<string>(StringComparer.Ordinal);
        foreach (var item in ordered)
        {
            activeUserIds.Add(item.Meta.UserId);
        }

        // Stale keys are collected first because the dictionary cannot be modified while its Keys
        // are being enumerated.
        List<string>? staleUserIds = null;
        foreach (var key in remoteVideoTiles.Keys)
        {
            if (!activeUserIds.Contains(key))
            {
                staleUserIds ??= new List<string>();
                staleUserIds.Add(key);
            }
        }
        if (staleUserIds is not null)
        {
            foreach (var key in staleUserIds)
            {
                if (remoteVideoTiles.Remove(key, out var tile))
                {
                    // The pixel buffer is zeroed before the tile leaves the visual tree.
                    ZeroAndDetachTile(tile);
                    RemoteVideoTilesStack.Children.Remove(tile.Root);
                }
            }
        }

        // Brushes are resolved on each repaint, so existing tiles also pick up a theme change.
        var surfaceBrush = ValberaTheme.Brush("SurfaceSunken", ActualTheme);
        var borderBrush = ValberaTheme.Brush("Border", ActualTheme);
        var textBrush = ValberaTheme.Brush("TextPrimary", ActualTheme);

        for (var i = 0; i < ordered.Count; i++)
        {
            var item = ordered[i];
            var meta = item.Meta;
            if (!remoteVideoTiles.TryGetValue(meta.UserId, out var tile))
            {
                tile = CreateRemoteVideoTile(item.Name, surfaceBrush, borderBrush, textBrush);
                remoteVideoTiles[meta.UserId] = tile;
                RemoteVideoTilesStack.Children.Add(tile.Root);
            }
            else
            {
                tile.Root.Background = surfaceBrush;
                tile.Root.BorderBrush = borderBrush;
                tile.Label.Foreground = textBrush;
                // The automation name is rewritten only when the label changes, not on every
                // repaint.
                if (tile.Label.Text != item.Name)
                {
                    tile.Label.Text = item.Name;
                    AutomationProperties.SetName(tile.Root, item.Name + " video");
                }
            }

            // A matching generation means these pixels are already on screen. A new tile has
            // generation 0, so it always copies.
            if (tile.RenderedGeneration != meta.Generation)
            {
                BlitTileFrame(model.RemoteVideoFrames, meta.UserId, tile);
            }
        }

        // The strip is visible only when at least one tile survived.
        RemoteVideoStripScroller.Visibility = remoteVideoTiles.Count > 0
            ? Visibility.Visible
            : Visibility.Collapsed;
    }

    /// <summary>
    /// Copies the latest frame for one user into the tile's bitmap. If the copy fails or reports a
    /// non-positive width, height or length, the tile keeps its old frame and generation, so the
    /// next metadata event tries again.
    /// </summary>
    private void BlitTileFrame(RemoteVideoFrames store, string userId, RemoteVideoTile tile)
    {
        try
        {
            if (!store.TryCopyLatestFrame(userId, ref tileCopyScratch, out var w, out var h, out var len, out var gen)
                || w <= 0 || h <= 0 || len <= 0)
            {
                return;
            }

            // A size change reallocates the bitmap. For example, 640×360 to 1280×720 zeroes the
            // old bitmap before it is dropped and points the Image at the new one.
            if (tile.Bitmap is null || tile.Width != w || tile.Height != h)
            {
                ZeroWriteableBitmap(tile.Bitmap);
                tile.Bitmap = new WriteableBitmap(w, h);
                tile.Width = w;
                tile.Height = h;
                tile.Image.Source = tile.Bitmap;
            }

            using (var dst = tile.Bitmap.PixelBuffer.AsStream())
            {
                // The write is clamped to the destination length. If the source is longer, only
                // the first dst.Length bytes are written; if it is shorter, the rest of the buffer
                // keeps its earlier content.
                var copyLen = Math.Min(len, (int)dst.Length);
                if (copyLen > 0)
                {
                    dst.Position = 0;
                    dst.Write(tileCopyScratch, 0, copyLen);
                }
            }
            // Invalidate makes the Image redraw from the buffer. The generation is recorded only
            // after the write succeeded.
            tile.Bitmap.Invalidate();
            tile.RenderedGeneration = gen;
        }
        catch (Exception)
        {
            // Best effort only — the next meta event repaints.
        }
        finally
        {
            // Runs on success, early return and exception alike, so no frame bytes stay in the
            // shared buffer between copies.
            CallVideoMemory.Zero(tileCopyScratch.AsSpan());
        }
    }

    /// <summary>
    /// Idempotent teardown of the strip: zeroes and detaches each tile, empties the dictionary and
    /// the stack, hides the scroller, drops the metadata snapshot, then zeroes the scratch buffer
    /// and releases it.
    /// </summary>
    private void ClearRemoteVideoTiles()
    {
        if (remoteVideoTiles.Count > 0)
        {
            foreach (var tile in remoteVideoTiles.Values)
            {
                ZeroAndDetachTile(tile);
            }
            remoteVideoTiles.Clear();
        }
        RemoteVideoTilesStack.Children.Clear();
        RemoteVideoStripScroller.Visibility = Visibility.Collapsed;
        videoMetaScratch.Clear();
        CallVideoMemory.Zero(tileCopyScratch.AsSpan());
        tileCopyScratch = Array.Empty<byte>();
    }

    private static RemoteVideoTile CreateRemoteVideoTile(
        string displayName,
        Brush background,
        Brush border,
        Brush foreground)
    {
        // 240×135 is a 16:9 box; Uniform keeps a frame's aspect ratio inside it.
        var image = new Image
        {
            Width = 240,
            Height = 135,
            Stretch = Microsoft.UI.Xaml.Media.Stretch.Uniform,
        };
        var label = new TextBlock
        {
            Text = displayName,
            FontSize = 12,
            Foreground = foreground,
            TextTrimming = TextTrimming.CharacterEllipsis,
            Margin = new Thickness(8, 4, 8, 4),
        };
        var stack = new StackPanel
        {
            Orientation = Orientation.Vertical,
        };
        stack.Children.Add(image);
        stack.Children.Add(label);

        // Width 242 is the 240-pixel image plus the 1-pixel border on each side.
        var root = new Border
        {
            Width = 242,
            Background = background,
            BorderBrush = border,
            BorderThickness = new Thickness(1),
            CornerRadius = new CornerRadius(8),
            Child = stack,
        };
        AutomationProperties.SetName(root, displayName + " video");
        return new RemoteVideoTile(root, image, label);
    }

    /// <summary>
    /// Besides zeroing, resets size and generation so a tile that is reused would allocate a new
    /// bitmap and copy a fresh frame.
    /// </summary>
    private static void ZeroAndDetachTile(RemoteVideoTile tile)
    {
        ZeroWriteableBitmap(tile.Bitmap);
        tile.Bitmap = null;
        tile.Width = 0;
        tile.Height = 0;
        tile.RenderedGeneration = 0;
        tile.Image.Source = null;
    }

    /// <summary>
    /// Overwrites the whole pixel buffer with zeros, written in chunks of at most 16 KiB from a
    /// fresh array, which is zero-filled. A 921,600-byte buffer takes 57 writes: 56 of 16,384 bytes
    /// and a last one of 4,096. Errors are swallowed.
    /// </summary>
    private static void ZeroWriteableBitmap(WriteableBitmap? bitmap)
    {
        if (bitmap is null)
        {
            return;
        }
        try
        {
            using var dst = bitmap.PixelBuffer.AsStream();
            var remaining = (long)dst.Length;
            if (remaining <= 0)
            {
                return;
            }
            dst.Position = 0;
            // The chunk is sized to the smaller of the buffer and 16 KiB, so a small bitmap does
            // not allocate the full chunk.
            var buf = new byte[Math.Min(remaining, 16 * 1024)];
            while (remaining > 0)
            {
                var n = (int)Math.Min(remaining, buf.Length);
                dst.Write(buf, 0, n);
                remaining -= n;
            }
            // Invalidate so an Image still showing this bitmap redraws it blank.
            bitmap.Invalidate();
        }
        catch (Exception)
        {
            // Best effort only.
        }
    }

    /// <summary>Clear the visible draft.</summary>
    internal void ClearDraft()
    {
        // Writes only when the box holds text, so an empty box is left alone.
        if (LiveDraftBox.Text.Length > 0)
        {
            LiveDraftBox.Text = "";
        }
    }

    /// <summary>
    /// Full redraw from the model. The order of checks selects the state: closed, ended (session
    /// null), ringing, or live. The theme is recorded only at the end, so RenderParticipants and
    /// RenderMessages can compare against the previous render's theme during this pass.
    /// </summary>
    private void Render()
    {
        var model = live;
        // Closed screen: everything is cleared, including the caches and the error, so reopening
        // builds from scratch.
        if (model is not { IsScreenOpen: true })
        {
            ClearDraft();
            ResetCallControls();
            ClearRemoteVideoTiles();
            MessagesStack.Children.Clear();
            ParticipantPillsStack.Children.Clear();
            ParticipantsFlyoutStack.Children.Clear();
            RingingProgress.IsActive = false;
            ReconnectingProgress.IsActive = false;
            ReconnectingPanel.Visibility = Visibility.Collapsed;
            ResetRenderCaches();
            wasActiveSession = false;
            shownError = null;
            ErrorBar.IsOpen = false;
            return;
        }

        var session = model.Session;
        var activeSession = session is not null;
        // The draft is cleared once, on the render where the session disappears, not on every
        // later render of the ended state.
        if (wasActiveSession && !activeSession)
        {
            ClearDraft();
        }
        wasActiveSession = activeSession;

        // Conversation-tab identity and info banner.
        var sessionTitle = LiveChatWording.SessionTitle(model.ActiveSessionMedia);
        TitleIcon.Glyph = LiveCallMedia.SessionGlyph(model.ActiveSessionMedia);
        // The session title is joined to the conversation title with " · " only when a
        // conversation title exists.
        TitleText.Text = string.IsNullOrEmpty(model.ConversationTitle)
            ? sessionTitle
            : sessionTitle + " · " + model.ConversationTitle;
        BannerText.Text = model.ActiveBannerText;

        // Error, header and banner are refreshed in every open state, the ended state included.
        RenderError(model);
        RenderHeaderActions(model, session);
        RenderBannerDetails(model, session);

        if (session is null)
        {
            ResetCallControls();
            ClearRemoteVideoTiles();
            ParticipantBarScroller.Visibility = Visibility.Collapsed;
            ParticipantPillsStack.Children.Clear();
            ParticipantsFlyoutStack.Children.Clear();
            RingingPanel.Visibility = Visibility.Collapsed;
            RingingProgress.IsActive = false;
            LiveBodyGrid.Visibility = Visibility.Collapsed;
            MessagesStack.Children.Clear();
            // MessagesStack was just emptied, so the caches must not claim it still holds the
            // transcript; otherwise a resumed session would skip rebuilding it.
            ResetRenderCaches();
            RenderEnded(model);
            return;
        }

        EndedPanel.Visibility = Visibility.Collapsed;
        RenderParticipants(session);

        // While ringing, the roster is shown but the call controls, video and transcript are not.
        if (session.Phase == LivePhase.Ringing)
        {
            ResetCallControls();
            ClearRemoteVideoTiles();
            LiveBodyGrid.Visibility = Visibility.Collapsed;
            RingingPanel.Visibility = Visibility.Visible;
            RingingProgress.IsActive = true;
            RenderRinging(model, session);
        }
        else
        {
            RingingPanel.Visibility = Visibility.Collapsed;
            RingingProgress.IsActive = false;
            LiveBodyGrid.Visibility = Visibility.Visible;
            RenderCallControls(model, session);
            RenderRemoteVideoTiles(model, session);
            RenderMessages(model);
            UpdateDraftState(model);
        }

        renderedTheme = ActualTheme;
        renderedHighContrast = ValberaTheme.HighContrast;
    }

    /// <summary>
    /// Updates the bar only when the error text differs from what is shown; a null error closes it.
    /// </summary>
    private void RenderError(LiveChatSession model)
    {
        if (model.Error == shownError)
        {
            return;
        }
        shownError = model.Error;
        ErrorBar.Title = LiveChatWording.SessionTitle(model.ActiveSessionMedia);
        ErrorBar.Message = model.Error ?? "";
        ErrorBar.IsOpen = model.Error is not null;
    }

    /// <summary>
    /// With no session, only Close is shown. The originator gets Cancel while ringing and End for
    /// everyone afterwards; everyone else gets Leave. All three are disabled while the model is
    /// ending.
    /// </summary>
    private void RenderHeaderActions(LiveChatSession model, LiveSessionInfo? session)
    {
        if (session is null)
        {
            ParticipantsButton.Visibility = Visibility.Collapsed;
            CancelRingButton.Visibility = Visibility.Collapsed;
            EndForEveryoneButton.Visibility = Visibility.Collapsed;
            LeaveButton.Visibility = Visibility.Collapsed;
            CloseEndedHeaderButton.Visibility = Visibility.Visible;
            return;
        }

        CloseEndedHeaderButton.Visibility = Visibility.Collapsed;
        ParticipantsButton.Visibility = Visibility.Visible;
        ParticipantsButton.Content = LiveChatWording.ParticipantCountLabel(session.Participants.Length);

        var originator = session.Role == LiveRole.Originator;
        var pending = session.Phase == LivePhase.Ringing;
        CancelRingButton.Visibility =
            originator && pending ? Visibility.Visible : Visibility.Collapsed;
        CancelRingButton.IsEnabled = !model.IsEnding;
        EndForEveryoneButton.Visibility =
            originator && !pending ? Visibility.Visible : Visibility.Collapsed;
        EndForEveryoneButton.IsEnabled = !model.IsEnding;
        LeaveButton.Visibility =
            originator ? Visibility.Collapsed : Visibility.Visible;
        LeaveButton.IsEnabled = !model.IsEnding;
    }

    /// <summary>
    /// Hub mode, the moved-here notice, the missed-events count and the unknown-sender notice need
    /// a session. The reconnecting countdown below depends only on the model.
    /// </summary>
    private void RenderBannerDetails(LiveChatSession model, LiveSessionInfo? session)
    {
        if (session is not null)
        {
            HubModeText.Text = LiveChatWording.HubLabel(session.Hub);
            HubModeText.Visibility = Visibility.Visible;
            MovedHereText.Visibility = model.TransferredHere
                ? Visibility.Visible : Visibility.Collapsed;
            if (session.MissedCount > 0)
            {
                MissedText.Text = LiveChatWording.MissedEventsNotice(session.MissedCount);
                MissedText.Visibility = Visibility.Visible;
            }
            else
            {
                MissedText.Visibility = Visibility.Collapsed;
            }
            UnknownSenderText.Visibility = session.UnknownSenderDropped
                ? Visibility.Visible : Visibility.Collapsed;
        }
        else
        {
            HubModeText.Visibility = Visibility.Collapsed;
            MovedHereText.Visibility = Visibility.Collapsed;
            MissedText.Visibility = Visibility.Collapsed;
            UnknownSenderText.Visibility = Visibility.Collapsed;
        }

        if (model.ReconnectingRemainingSeconds is { } seconds)
        {
            ReconnectingText.Text = "Reconnecting · " + LiveChatSession.FormatCountdown(seconds);
            ReconnectingPanel.Visibility = Visibility.Visible;
            ReconnectingProgress.IsActive = true;
        }
        else
        {
            ReconnectingPanel.Visibility = Visibility.Collapsed;
            ReconnectingProgress.IsActive = false;
        }
    }

    /// <summary>True when theme/high-contrast match the last render.</summary>
    private bool ThemeUnchanged() =>
        renderedTheme == ActualTheme && renderedHighContrast == ValberaTheme.HighContrast;

    /// <summary>
    /// Compares position by position with the element type's != operator, so the same members in a
    /// new order count as a change and trigger a rebuild.
    /// </summary>
    private static bool ParticipantsMatch(
        LiveParticipant[]? previous,
        LiveParticipant[] current)
    {
        if (previous is null || previous.Length != current.Length)
        {
            return false;
        }
        for (var i = 0; i < current.Length; i++)
        {
            if (previous[i] != current[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Rebuilds the pills and the flyout rows only when the theme or the roster changed. The spread
    /// copies the array, so later comparisons are made against a separate snapshot.
    /// </summary>
    private void RenderParticipants(LiveSessionInfo session)
    {
        ParticipantBarScroller.Visibility = Visibility.Visible;
        var themeSame = ThemeUnchanged();
        if (themeSame && ParticipantsMatch(renderedParticipants, session.Participants))
        {
            return;
        }
        renderedParticipants = [.. session.Participants];
        ParticipantPillsStack.Children.Clear();
        ParticipantsFlyoutStack.Children.Clear();
        var pillBackground = ValberaTheme.Brush("SurfaceSunken", ActualTheme);
        var pillBorder = ValberaTheme.Brush("Border", ActualTheme);
        var rowText = ValberaTheme.Brush("TextPrimary", ActualTheme);
        var metaText = ValberaTheme.Brush("TextSecondary", ActualTheme);
        foreach (var participant in session.Participants)
        {
            var name = LiveChatWording.ParticipantName(participant);
            var pillLabel = participant.IsOriginator
                ? name + " · Starter"
                : name;
            // Pill for the bar above the transcript; the originator's label gets " · Starter"
            // appended.
            ParticipantPillsStack.Children.Add(new Border
            {
                Background = pillBackground,
                BorderBrush = pillBorder,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(999),
                Padding = new Thickness(10, 4, 10, 4),
                Child = new TextBlock
                {
                    Text = pillLabel,
                    FontSize = 12,
                    Foreground = rowText,
                },
            });

            // Flyout row: the name fills a star column, and the originator also gets a "Starter"
            // mark in an auto-sized column.
            var rowGrid = new Grid { ColumnSpacing = 8 };
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star),
            });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = GridLength.Auto,
            });
            var nameText = new TextBlock { Text = name, Foreground = rowText, TextWrapping = TextWrapping.Wrap };
            Grid.SetColumn(nameText, 0);
            rowGrid.Children.Add(nameText);
            if (participant.IsOriginator)
            {
                var mark = new TextBlock
                {
                    Text = "Starter",
                    FontSize = 12,
                    Foreground = metaText,
                    VerticalAlignment = VerticalAlignment.Center,
                };
                Grid.SetColumn(mark, 1);
                rowGrid.Children.Add(mark);
            }
            ParticipantsFlyoutStack.Children.Add(rowGrid);
        }
    }

    /// <summary>
    /// The originator sees a waiting heading, an optional ring countdown and a Cancel button.
    /// Anyone else sees a joining heading only.
    /// </summary>
    private void RenderRinging(LiveChatSession model, LiveSessionInfo session)
    {
        if (session.Role == LiveRole.Originator)
        {
            RingingHeadingText.Text = "Waiting for someone to join";
            if (model.RingRemainingSeconds is { } seconds)
            {
                RingCountdownText.Text = LiveChatSession.FormatCountdown(seconds);
                RingCountdownText.Visibility = Visibility.Visible;
            }
            else
            {
                RingCountdownText.Visibility = Visibility.Collapsed;
            }
            RingCancelButton.Visibility = Visibility.Visible;
            RingCancelButton.IsEnabled = !model.IsEnding;
        }
        else
        {
            RingingHeadingText.Text = "Joining live chat…";
            RingCountdownText.Visibility = Visibility.Collapsed;
            RingCancelButton.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Rebuilds the whole transcript when the theme, the message count, the first N or the last N
    /// differs from the last render. Any rebuild replaces every child of MessagesStack.
    /// </summary>
    private void RenderMessages(LiveChatSession model)
    {
        var count = model.Messages.Count;
        uint? first = count > 0 ? model.Messages[0].N : null;
        uint? last = count > 0 ? model.Messages[count - 1].N : null;
        var themeSame = ThemeUnchanged();
        if (themeSame && renderedMessageCount == count &&
            renderedFirstMessageN == first && lastRenderedMessageN == last)
        {
            return;
        }
        // The view scrolls only when the last N changed to a real value. A theme-only rebuild
        // keeps the scroll position; a new last N of 42 after 41 scrolls to the bottom.
        var appendedTail = last != lastRenderedMessageN && last is not null;
        renderedMessageCount = count;
        renderedFirstMessageN = first;
        lastRenderedMessageN = last;

        var mine = ActualTheme;
        var accent = ValberaTheme.Brush("AccentSubtle", mine);
        var theirBg = ValberaTheme.Brush("Surface", mine);
        var border = ValberaTheme.Brush("Border", mine);
        var text = ValberaTheme.Brush("TextPrimary", mine);
        MessagesStack.Children.Clear();
        foreach (var message in model.Messages)
        {
            var horizontal = message.FromMe
                ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            var column = new StackPanel
            {
                HorizontalAlignment = horizontal,
                MaxWidth = 520,
                Spacing = 4,
            };
            // The automation id carries the message's N, so each bubble can be found by its
            // number.
            AutomationProperties.SetAutomationId(column, "live-message-" + message.N);
            column.Children.Add(new TextBlock
            {
                Text = LiveChatWording.MessageSenderName(message),
                HorizontalAlignment = horizontal,
                FontSize = 12,
                FontWeight = FontWeights.SemiBold,
                Foreground = text,
            });
            column.Children.Add(new Border
            {
                HorizontalAlignment = horizontal,
                Background = message.FromMe ? accent : theirBg,
                BorderBrush = border,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(14),
                Padding = new Thickness(12, 8, 12, 8),
                Child = new TextBlock
                {
                    Text = message.Text,
                    TextWrapping = TextWrapping.Wrap,
                    IsTextSelectionEnabled = true,
                    Foreground = text,
                },
            });
            MessagesStack.Children.Add(column);
        }
        if (appendedTail)
        {
            // A new last message scrolls the transcript to the bottom.
            DispatcherQueue.TryEnqueue(Microsoft.UI.Dispatching.DispatcherQueuePriority.Low, () =>
            {
                // Queued at low priority after the children were added, so UpdateLayout can
                // measure them and ScrollableHeight is current when the view jumps.
                MessagesScroller.UpdateLayout();
                MessagesScroller.ChangeView(
                    null,
                    MessagesScroller.ScrollableHeight,
                    null,
                    disableAnimation: true);
            });
        }
    }

    /// <summary>
    /// Builds the status line: with video hint V and remote summary R the text is "V · R", V alone,
    /// or R alone. Only when both are empty does the audio hint fill the line.
    /// </summary>
    private void RenderCallControls(LiveChatSession model, LiveSessionInfo session)
    {
        var remoteSummary = LiveCallMedia.FormatRemoteStatusSummary(
            session.Participants,
            model.CallMediaState);
        // The video hint leads the status line; the audio hint only fills an empty one.
        var videoHint = LiveCallMedia.FormatCallVideoHint(model.CallVideoStatus);
        if (!string.IsNullOrEmpty(videoHint))
        {
            remoteSummary = string.IsNullOrEmpty(remoteSummary)
                ? videoHint
                : videoHint + " · " + remoteSummary;
        }
        else if (string.IsNullOrEmpty(remoteSummary))
        {
            var audioHint = LiveCallMedia.FormatCallAudioHint(model.CallAudioStatus);
            if (audioHint is not null)
            {
                remoteSummary = audioHint;
            }
        }
        ApplyCallControlPresentation(
            model.LocalAudioMuted,
            model.LocalVideoEnabled,
            remoteSummary,
            enabled: !model.IsEnding);
    }

    private void ResetCallControls()
    {
        // Neutral state: unmuted, camera off, no status text, both toggles disabled.
        ApplyCallControlPresentation(false, false, "", enabled: false);
    }

    /// <summary>
    /// Sets checked state, enabled state, label, tooltip and automation name and help text for both
    /// toggles from the same flags, so visuals and accessibility stay in step.
    /// </summary>
    private void ApplyCallControlPresentation(
        bool muted,
        bool videoEnabled,
        string remoteStatus,
        bool enabled)
    {
        MuteToggleButton.IsChecked = muted;
        MuteToggleButton.IsEnabled = enabled;
        MuteToggleIcon.Glyph = LiveCallMedia.MuteButtonGlyph(muted);
        MuteToggleLabel.Text = LiveCallMedia.MuteButtonLabel(muted);
        var muteAction = LiveCallMedia.MuteButtonAccessibleName(muted);
        ToolTipService.SetToolTip(MuteToggleButton, muteAction);
        AutomationProperties.SetName(MuteToggleButton, muteAction);
        AutomationProperties.SetHelpText(
            MuteToggleButton,
            LiveCallMedia.MuteButtonHelpText(muted));

        CameraToggleButton.IsChecked = videoEnabled;
        CameraToggleButton.IsEnabled = enabled;
        // The camera icon is the same in both states; the label and the checked state show whether
        // video is on.
        CameraToggleIcon.Glyph = "\uE714";
        CameraToggleLabel.Text = LiveCallMedia.CameraButtonLabel(videoEnabled);
        var cameraAction = LiveCallMedia.CameraButtonAccessibleName(videoEnabled);
        ToolTipService.SetToolTip(CameraToggleButton, cameraAction);
        AutomationProperties.SetName(CameraToggleButton, cameraAction);
        AutomationProperties.SetHelpText(
            CameraToggleButton,
            LiveCallMedia.CameraButtonHelpText(videoEnabled));

        RemoteCallStatusText.Text = remoteStatus;
        RemoteCallStatusText.Visibility = string.IsNullOrEmpty(remoteStatus)
            ? Visibility.Collapsed
            : Visibility.Visible;
    }

    /// <summary>
    /// Outside the Live phase the toggles are reset and nothing is sent. The ToggleButton has
    /// already flipped its own IsChecked on click, so if the model refuses the change, the controls
    /// are re-rendered to restore the real state.
    /// </summary>
    private void OnMuteToggleClick(object sender, RoutedEventArgs e)
    {
        var model = live;
        var session = model?.Session;
        if (model is null || session is not { Phase: LivePhase.Live })
        {
            ResetCallControls();
            return;
        }
        if (!model.SetCallMuted(!model.LocalAudioMuted))
        {
            RenderCallControls(model, session);
        }
    }

    /// <summary>
    /// Same flow as the mute toggle, applied to local video.
    /// </summary>
    private void OnCameraToggleClick(object sender, RoutedEventArgs e)
    {
        var model = live;
        var session = model?.Session;
        if (model is null || session is not { Phase: LivePhase.Live })
        {
            ResetCallControls();
            return;
        }
        if (!model.SetCallVideoEnabled(!model.LocalVideoEnabled))
        {
            RenderCallControls(model, session);
        }
    }

    /// <summary>
    /// The detail line appears only when an ended reason exists. Rejoin is shown when the model
    /// allows it and disabled while a start is in progress.
    /// </summary>
    private void RenderEnded(LiveChatSession model)
    {
        EndedPanel.Visibility = Visibility.Visible;
        EndedTitleText.Text = LiveChatWording.EndedTitle(model.EndedReason);
        if (model.EndedReason is { } reason)
        {
            EndedDetailText.Text = LiveChatWording.EndedDetail(
                reason,
                model.EndedOriginatorName);
            EndedDetailText.Visibility = Visibility.Visible;
        }
        else
        {
            EndedDetailText.Text = "";
            EndedDetailText.Visibility = Visibility.Collapsed;
        }

        RejoinButton.Visibility = model.CanRejoin
            ? Visibility.Visible : Visibility.Collapsed;
        RejoinButton.IsEnabled = !model.IsStarting;
    }

    /// <summary>
    /// Typing is blocked while reconnecting or sending. The too-long notice and the Send button are
    /// both judged against the current draft text.
    /// </summary>
    private void UpdateDraftState(LiveChatSession model)
    {
        var allowTyping = !model.IsReconnecting && !model.IsSending;
        LiveDraftBox.IsEnabled = allowTyping;
        TooLongText.Visibility = LiveChatSession.TooLong(LiveDraftBox.Text)
            ? Visibility.Visible : Visibility.Collapsed;
        SendButton.IsEnabled = LiveChatSession.CanSend(
            LiveDraftBox.Text,
            model.Session?.Phase,
            model.IsReconnecting,
            model.IsSending);
    }

    /// <summary>
    /// Runs on every edit, so Send and the too-long notice follow the text as it is typed.
    /// </summary>
    private void OnDraftChanged(object sender, TextChangedEventArgs e)
    {
        var model = live;
        if (model is not null)
        {
            UpdateDraftState(model);
        }
    }

    private static bool IsKeyDown(VirtualKey key) =>
        InputKeyboardSource.GetKeyStateForCurrentThread(key)
            .HasFlag(CoreVirtualKeyStates.Down);

    /// <summary>
    /// The key is marked handled and a send started only when RouteKey returns Send; every other
    /// result lets the TextBox process the key normally.
    /// </summary>
    private void OnDraftPreviewKeyDown(object sender, KeyRoutedEventArgs e)
    {
        var action = ComposerInput.RouteKey(
            e.Key == VirtualKey.Enter ? ComposerKey.Enter : ComposerKey.Other,
            shiftDown: IsKeyDown(VirtualKey.Shift),
            otherModifierDown: IsKeyDown(VirtualKey.Control) || IsKeyDown(VirtualKey.Menu) ||
                IsKeyDown(VirtualKey.LeftWindows) || IsKeyDown(VirtualKey.RightWindows),
            // A live chat has no mention picker and no message being edited.
            mentionPickerOpen: false,
            isEditing: false);
        if (action == ComposerKeyAction.Send)
        {
            e.Handled = true;
            OnSend(sender, e);
        }
    }

    /// <summary>
    /// Sends the draft after normalizing its line endings and checking CanSend with the same inputs
    /// that enable the Send button.
    /// </summary>
    private async void OnSend(object sender, RoutedEventArgs e)
    {
        var model = live;
        if (model is null)
        {
            return;
        }

        var rawText = LiveDraftBox.Text;
        var text = ComposerInput.NormalizeLineEndings(rawText);
        if (!LiveChatSession.CanSend(
            text,
            model.Session?.Phase,
            model.IsReconnecting,
            model.IsSending))
        {
            return;
        }

        // Clear only if the draft still holds the exact text that was sent.
        var ok = await model.SendAsync(text);
        // The raw text is compared after the await: if the user sent "hi" and had typed "hi there"
        // by the time it finished, the draft is kept.
        if (ok && LiveDraftBox.Text == rawText)
        {
            LiveDraftBox.Text = "";
        }
    }

    /// <summary>
    /// Cancelling a ring calls the model directly; End for everyone and Leave are handed to the
    /// host through events.
    /// </summary>
    private async void OnCancelRing(object sender, RoutedEventArgs e)
    {
        ClearDraft();
        var model = live;
        if (model is not null)
        {
            await model.EndForEveryoneAsync();
        }
    }

    private void OnEndForEveryone(object sender, RoutedEventArgs e) =>
        EndForEveryoneRequested?.Invoke();

    private void OnLeave(object sender, RoutedEventArgs e) =>
        LeaveRequested?.Invoke();

    /// <summary>
    /// Rejoin is left to the model; its Changed event redraws the panel.
    /// </summary>
    private async void OnRejoin(object sender, RoutedEventArgs e)
    {
        var model = live;
        if (model is not null)
        {
            await model.RejoinAsync();
        }
    }

    /// <summary>
    /// Clears the draft before the model closes the ended screen.
    /// </summary>
    private void OnCloseEnded(object sender, RoutedEventArgs e)
    {
        ClearDraft();
        live?.CloseEndedScreen();
    }

    /// <summary>
    /// Forgetting the shown text makes any later error, even one with the same text, open the bar
    /// again.
    /// </summary>
    private void OnErrorBarClosed(InfoBar sender, InfoBarClosedEventArgs args)
    {
        shownError = null;
        live?.ClearError();
    }
}

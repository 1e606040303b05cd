using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.UI.Dispatching;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using uniffi.valbera_ffi;

namespace VALBERA.UI.Managers
{
    /// <summary>
    /// Background-owned valbera-core glue: the single dedicated event thread
    /// (the core's pull-from-one-thread rule), the command worker queue
    /// (post_action / save_file run off the UI thread), and
    /// view-model publication via DispatcherQueue.
    ///
    /// Rules (see the core contract):
    /// - PollEvent is called ONLY from the background loop thread.
    /// - ValberaCore is thread-safe for every other method.
    /// - A ValberaCore handle is never destroyed while a call on it may be in
    ///   flight; UI code never touches the handle (only this engine does).
    /// </summary>
    public sealed partial class BackgroundEngine
    {
        private readonly ValberaCore _core;
        private readonly UiController _controller;
        private readonly NavigationService _nav;
        /// <summary>
        /// Captured from the constructing thread. It is null unless the engine is built on a thread
        /// that has a DispatcherQueue.
        /// </summary>
        private readonly DispatcherQueue? _dispatcher;
        private readonly DeferredSends _deferred;
        // Shutdown only stops the pull loop; the handle stays
        // open for the process lifetime.
        private readonly CancellationTokenSource _stop = new();

        public BackgroundEngine(
            ValberaCore core,
            UiController controller,
            NavigationService nav)
        {
            _core = core;
            _controller = controller;
            _nav = nav;
            // The constructor must run on the UI thread for UiDispatcher to be non-null.
            _dispatcher = DispatcherQueue.GetForCurrentThread();
            _deferred = new DeferredSends(core);
            // Learned-relays poll. Core rounds are in-process (ms each);
            // the 3s cost is bounded by the core's learned-relays freshness
            // window plus what the learner has to learn.
            _controller.BackoffPoll(
                TimeSpan.FromSeconds(3),
                onlineMs: 10_000,
                quietMs: 180_000,
                onTick: () => _ = PollLearnedRelaysAsync(),
                token: _stop.Token);
            // Adaptive presence signaling: confirmed online contacts get a
            // presence datagram every 30s; backed-off contacts signal at
            // about every 15 minutes. Sign of life, not reachability.
            _controller.BackoffPoll(
                TimeSpan.FromSeconds(30),
                onlineMs: 30_000,
                quietMs: 900_000,
                onTick: PresenceTick,
                token: _stop.Token);
        }

        public DispatcherQueue? UiDispatcher => _dispatcher;

        /// <summary>
        /// Start the one dedicated event thread (core rule: pull-from-one-thread).
        /// Startup is injected through the initial pull flag: the listener
        /// starts after the first pull.
        /// </summary>
        public void Start(bool initialPull)
        {
            // IsBackground lets the process exit without joining this thread. Each call starts one
            // more pulling thread.
            var thread = new Thread(() => PullLoop(initialPull))
            {
                IsBackground = true,
                Name = "valbera-events",
            };
            thread.Start();
        }

        /// <summary>Hand the stored learned-relays file to the core for
        /// checking. An absent file means first run: no endorsements exist
        /// yet, so nothing is checked.</summary>
        private async Task PollLearnedRelaysAsync()
        {
            try
            {
                var item = await App.Paths.DataRoot
                    .TryGetItemAsync("learned-relays.json").AsTask()
                    .ConfigureAwait(false);
                // A missing item, or a folder with that name, ends the check with nothing sent.
                if (item is not StorageFile file) return;
                using var stream = await file.OpenStreamForReadAsync().ConfigureAwait(false);
                byte[] bytes;
                using (var ms = new System.IO.MemoryStream())
                {
                    await stream.CopyToAsync(ms).ConfigureAwait(false);
                    bytes = ms.ToArray();
                }
                // The byte length is passed alongside the buffer as an unsigned 64-bit count.
                _core.CheckLearnedRelays(new SecretBox(bytes, (ulong)bytes.LongLength));
            }
            catch (Exception e)
            {
                App.Safe("check_learned_relays", e);
            }
        }

        /// <summary>Presence signaling tick: reservation keepalive, then one
        /// <c>Presence</c> datagram per signal-due contact. The core owns the
        /// backoff calibration and decides which contacts are signal-due.</summary>
        private void PresenceTick()
        {
            try
            {
                _core.ReservationKeepalive();
                foreach (var bytes in _core.TouchConnectivity())
                {
                    // Null or empty payloads are skipped, so a zero-length frame is never sent.
                    byte[]? b = bytes.@data?.ToArray();
                    int len = b?.Length ?? 0;
                    if (len == 0) continue;
                    _core.SendFrame(new SecretBox(b!, (ulong)len));
                }
            }
            catch (Exception e)
            {
                App.Safe("presence_tick", e);
            }
        }

        /// <summary>
        /// Request a stop smoothly. A transfer may already have been committed
        /// durably but not yet reported by the pull loop; a force-exit would
        /// silently lose that notification. Instead reveal a banner and let
        /// the pull loop reach its boundary.
        /// </summary>
        public bool Quit(bool forceAfterShown, uint timeoutMs = 0)
        {
            // Cancellation happens only on the forced path. The same token also ends both backoff polls
            // started in the constructor. The method returns false when only the banner was shown,
            // and true otherwise.
            if (!forceAfterShown)
            {
                ShowStatus("Finishing a transfer...", StatusAction.Quit);
                return false;
            }
            if (!_stop.IsCancellationRequested)
                _stop.Cancel();
            return true;
        }

        private void PullLoop(bool isStartup)
        {
            var firstPull = isStartup;
            while (!_stop.IsCancellationRequested)
            {
                try
                {
                    var idleConversation = IdleConv.Value;
                    if (idleConversation is not null &&
                        _core.IdleConversationPending(idleConversation)) {
                        ShowStatus("Finishing transfers...", StatusAction.Quit);
                        // The deadline is 2000 ms from here. Each wait is capped at the smaller of
                        // the remaining time and 120000. Since the remainder never exceeds 2000,
                        // the cap never binds: after 1500 ms the next wait is at most 500. The
                        // remaining value is always in 1..2000 at the cast, so the checked cast
                        // cannot overflow.
                        var start = NativeAppNotification.GetSystemRelativeTick();
                        while (!_stop.IsCancellationRequested) {
                            var remainingMs = 2_000L -
                                NativeAppNotification.GetSystemRelativeTick() + start;
                            // Breaking here ends only this wait; the pull, the first-pull listener
                            // start and the StopListener call below are still reached.
                            if (remainingMs <= 0 ||
                                !_core.AwaitIdleConversationDelivered(
                                    idleConversation,
                                    checked((uint)Math.Min(remainingMs, 120_000))))
                                break;
                            if (!_core.IdleConversationPending(idleConversation))
                                break;
                        }
                    }
                    // Return only after this user-blocking bridge completes.
                    // The wait is bounded: at the limit the boundary expires.
                    // The user can retry explicitly; force-exit remains
                    // a banner-timeout fallback.
                    var stopped = _core.BinderTransportGenerationStopping();
                    // The stopping flag is passed as 1 or 0.
                    _core.InboxBoundary(
                        allowDuringShutdown: false,
                        userBlockingOnly: true,
                        idleConversationId: idleConversation?.Text,
                        shutdownOnly: false,
                        timeoutMs: 2_000,
                        status: IntPtr.Zero,
                        stopRequested: stopped ? 1 : 0,
                        maxEvents: 512,
                        onBatch: events => {
                            foreach (var evt in events)
                            {
                                // Checked between events, so once Quit cancels, the remaining
                                // events in a batch are not handed to HandleEvent.
                                if (_stop.IsCancellationRequested) break;
                                _controller.HandleEvent(evt);
                            }
                        });
                }
                catch (Exception e)
                {
                    App.Safe("pull_events", e);
                    // The pause keeps a repeating failure from spinning the thread. On the first
                    // pass it also delays the listener start by 2 s.
                    Thread.Sleep(2000);
                }
                // The listener is started exactly once, after the first pull attempt, whether that
                // attempt succeeded or failed.
                if (firstPull)
                {
                    firstPull = false;
                    try
                    {
                        var retrying = _core.StartListener(StorageRoot());
                        if (retrying) ShowStatus(StatusLine.WaitingForWifi, StatusAction.RetryStart);
                        else StatusLine.Set(StatusLine.Online);
                    }
                    catch (Exception e)
                    {
                        App.Safe("start", e);
                        ShowStatus(StatusLine.StartFailedAssumeWifi, StatusAction.RetryStart);
                    }
                }
            }
            // Descriptive status only: the core owns listener/session
            // teardown.
            _core.StopListener();
        }

        /// <summary>
        /// Fire-and-forget: an exception from action stays inside the discarded task.
        /// </summary>
        internal void Retry(Action action)
            => Task.Run(() => action());
    }
}

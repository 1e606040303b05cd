/*
 * Keeps only the latest BGRA frame for each remote sender, up to maxSenders senders, behind one
 * lock shared by all members. Insert copies a frame into that sender's slot and stamps it with a
 * rising generation number. Insert, Remove, RetainOnly and Clear all return true only for the
 * first change since the last SnapshotAndClearNotify, so a caller can post one UI update per
 * batch. The UI then calls SnapshotAndClearNotify to list which frames exist and
 * TryCopyLatestFrame to copy each frame's pixels out.
 */
using System;
using System.Collections.Generic;
using System.Threading;
namespace Valbera
{
    internal sealed class RemoteVideoFrames
    {
        private sealed class FrameSlot
        {
            public byte[] Pixels = Array.Empty<byte>();
            public int ValidLength;
            public int Width;
            public int Height;
            public ulong TimestampMs;
            /// <summary>
            /// Taken from nextGeneration, which all slots share, so frames stored in turn for two
            /// users get 1 and then 2, and a reader can tell a new frame from one it already
            /// copied.
            /// </summary>
            public long Generation;
        }

        private readonly object gate = new();
        private readonly Dictionary<string, FrameSlot> slots = new(StringComparer.Ordinal);
        private readonly int maxSenders;
        /// <summary>
        /// Set to 1 by every change and back to 0 by SnapshotAndClearNotify; only the
        /// Interlocked.Exchange that finds 0 reports true.
        /// </summary>
        private int notified;
        private long nextGeneration = 1;

        public RemoteVideoFrames(int maxSenders = 6)
        {
            ArgumentOutOfRangeException.ThrowIfNegativeOrZero(maxSenders);
            this.maxSenders = maxSenders;
        }

        public int Count { get { lock (gate) { return slots.Count; } } }

        /// <summary>
        /// Stores one complete BGRA frame. Returns true only for the first frame
        /// after the last drain, so the UI is not posted once per frame.
        /// </summary>
        public bool Insert(string userId, ReadOnlySpan<byte> bgra, int width, int height, ulong timestampMs)
        {
            int? requiredCheck = string.IsNullOrEmpty(userId)
                ? null
                : CallVideoFormat.CheckedBgraByteLength(width, height);
            // The frame is rejected when the user id is empty, when
            // CallVideoFormat.CheckedBgraByteLength gives no length, or when the span is shorter
            // than that length; extra bytes past it are ignored.
            if (requiredCheck is not { } required || bgra.Length < required) return false;

            lock (gate)
            {
                if (!slots.TryGetValue(userId, out var slot))
                {
                    // A new sender is refused once the cap is reached, but senders that already
                    // have a slot keep updating.
                    if (slots.Count >= maxSenders) return false;
                    slot = new FrameSlot();
                    slots[userId] = slot;
                }

                // The buffer is reused while the frame size stays the same; when it changes, the
                // old pixels are zeroed before the array is replaced.
                if (slot.Pixels.Length != required)
                {
                    CallVideoMemory.Zero(slot.Pixels.AsSpan());
                    slot.Pixels = new byte[required];
                }
                bgra.Slice(0, required).CopyTo(slot.Pixels);
                slot.ValidLength = required;
                slot.Width = width;
                slot.Height = height;
                slot.TimestampMs = timestampMs;
                slot.Generation = nextGeneration++;
                return Interlocked.Exchange(ref notified, 1) == 0;
            }
        }

        public bool Remove(string userId)
        {
            if (string.IsNullOrEmpty(userId)) return false;
            lock (gate)
            {
                if (!slots.Remove(userId, out var slot)) return false;
                ZeroAndReset(slot);
                return Interlocked.Exchange(ref notified, 1) == 0;
            }
        }

        public bool RetainOnly(IReadOnlySet<string> allowedUserIds)
        {
            lock (gate)
            {
                // Nothing to drop means no change, so the notify flag is left alone.
                if (slots.Count == 0) return false;
                List<string>? removed = null;
                foreach (var key in slots.Keys)
                    if (!allowedUserIds.Contains(key))
                    {
                        removed ??= new List<string>();
                        removed.Add(key);
                    }
                if (removed is null) return false;
                foreach (var userId in removed)
                    if (slots.Remove(userId, out var slot)) ZeroAndReset(slot);
                return Interlocked.Exchange(ref notified, 1) == 0;
            }
        }

        public bool Clear()
        {
            lock (gate)
            {
                var hadSlots = slots.Count > 0;
                foreach (var slot in slots.Values) ZeroAndReset(slot);
                slots.Clear();
                // Clearing an empty store resets the flag and reports no change, so the next real
                // change notifies.
                if (!hadSlots)
                {
                    Volatile.Write(ref notified, 0);
                    return false;
                }
                return Interlocked.Exchange(ref notified, 1) == 0;
            }
        }

        public void SnapshotAndClearNotify(List<RemoteVideoFrameMeta> destination)
        {
            destination.Clear();
            lock (gate)
            {
                // The flag is reset under the lock before the slots are read, so any change made
                // after this snapshot notifies again; slots with no valid frame are skipped.
                Volatile.Write(ref notified, 0);
                foreach (var (userId, slot) in slots)
                    if (slot.ValidLength > 0)
                        destination.Add(new RemoteVideoFrameMeta(
                            userId, slot.Width, slot.Height, slot.TimestampMs, slot.Generation));
            }
        }

        public bool TryCopyLatestFrame(
            string userId,
            ref byte[] scratch,
            out int width,
            out int height,
            out int byteLength,
            out long generation)
        {
            width = 0;
            height = 0;
            byteLength = 0;
            generation = 0;
            if (string.IsNullOrEmpty(userId)) return false;

            lock (gate)
            {
                if (!slots.TryGetValue(userId, out var slot) || slot.ValidLength <= 0)
                    return false;
                // Scratch only grows, so byteLength, not scratch.Length, gives the frame's size; a
                // buffer that is too small is zeroed before it is replaced.
                if (scratch.Length < slot.ValidLength)
                {
                    CallVideoMemory.Zero(scratch.AsSpan());
                    scratch = new byte[slot.ValidLength];
                }
                slot.Pixels.AsSpan(0, slot.ValidLength).CopyTo(scratch);
                width = slot.Width;
                height = slot.Height;
                byteLength = slot.ValidLength;
                generation = slot.Generation;
                return true;
            }
        }

        private static void ZeroAndReset(FrameSlot slot)
        {
            CallVideoMemory.Zero(slot.Pixels.AsSpan());
            slot.Pixels = Array.Empty<byte>();
            slot.ValidLength = 0;
            slot.Width = 0;
            slot.Height = 0;
            slot.TimestampMs = 0;
        }

        public override string ToString() => $"RemoteVideoFrames(activeTiles={Count})";
    }

}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using uniffi.valbera_ffi;

namespace Valbera
{
    /// <summary>
    /// View-model for the conversation <c>Files</c> tab (group voice chat only).
    ///
    /// Owns the tab's state: the cached catalog snapshot, the navigation path,
    /// the per-conversation cache cap + reading, and the file/folder action verbs
    /// bound to <see cref="IGroupFilesControl"/>. Rust executes and enforces
    /// every rule; the shell only renders state, opens pickers, and reruns
    /// commands (tab/Refresh/follow-up events — never poll loops).
    /// </summary>
    internal sealed class FilesSession
    {
        /// <summary>Fires on any state change the UI must redraw.</summary>
        public event System.Action? Changed;

        /// <summary>The conversation this tab is bound to (stable for the
        /// session — the tab only exists for group conversations).</summary>
        public string ConversationId { get; }

        private IGroupFilesControl filesControl;

        private readonly List<FfiFolderItem> folders = new();
        private readonly List<FfiFileItem> files = new();
        private readonly Dictionary<string, FfiFolderItem> foldersById = new(StringComparer.Ordinal);
        private readonly Dictionary<string, FfiFileItem> filesById = new(StringComparer.Ordinal);
        private bool userConfiguredCap;

        public FilesSession(IGroupFilesControl control, string conversationId)
        {
            filesControl = control;
            ConversationId = conversationId;
        }

        /// <summary>Cached accessible folders (invalid parents normalized to
        /// root).</summary>
        public IReadOnlyList<FfiFolderItem> Folders => folders;
        /// <summary>Cached cataloged files (empty = no files).</summary>
        public IReadOnlyList<FfiFileItem> Files => files;
        /// <summary>Bounded history window flag for the `Message history partial`
        /// hint.</summary>
        public bool HistoryPartial { get; private set; }
        /// <summary>Current breadcrumb path; null = the group's root level.</summary>
        public string? CurrentFolderId { get; private set; }
        /// <summary>The shared cache cap, or null for the unlimited notice state.</summary>
        public ulong? CacheCapBytes { get; private set; }
        /// <summary>Bytes currently held in the shared file cache.</summary>
        public ulong CachedBytes { get; private set; }
        /// <summary>Whether the last cache reading succeeded.</summary>
        public bool HasCacheReading { get; private set; }
        /// <summary>True while a catalog mutation / transfer / cache change runs.</summary>
        public bool IsBusy { get; private set; }
        /// <summary>Latest non-error notice (upload, save, cache change).</summary>
        public string? Notice { get; private set; }
        /// <summary>Block-screen error (cache read failure, bad selection, …).</summary>
        public string? Error { get; private set; }

        // MARK: - Derived presentation state (breadcrumb trail, per-folder
        // listing, search scope).

        /// <summary>Breadcrumb trail for the current folder: a leading entry
        /// for root (title "Files", id null), then one entry per stored
        /// ancestor (missing folders silently drop out).</summary>
        public IReadOnlyList<FolderBreadcrumb> Breadcrumbs
        {
            get
            {
                List<FolderBreadcrumb> descendants = new();
                HashSet<string> visited = new(StringComparer.Ordinal);
                string? cursor = CurrentFolderId;
                // The visited set stops a parent cycle from looping forever, and a missing folder
                // ends the walk, so the trail then starts below root at the last stored ancestor.
                while (cursor != null && visited.Add(cursor)
                    && foldersById.TryGetValue(cursor, out FfiFolderItem? folder))
                {
                    descendants.Add(new FolderBreadcrumb(folder.Id, folder.Name));
                    cursor = folder.ParentId;
                }
                // Ids are collected from the current folder upward, so they are reversed here.
                // With C under B under A, the trail reads Files, A, B, C.
                descendants.Reverse();
                List<FolderBreadcrumb> trail = new(descendants.Count + 1)
                {
                    new FolderBreadcrumb(null, "Files")
                };
                trail.AddRange(descendants);
                return trail;
            }
        }

        /// <summary>Folders directly inside the current folder (name order,
        /// id tiebreak).</summary>
        public IReadOnlyList<FfiFolderItem> CurrentFolders
        {
            get
            {
                // EffectiveParentId places folders with a missing parent at root, so they stay
                // reachable.
                return folders
                    .Where(folder => string.Equals(
                        EffectiveParentId(folder.ParentId), CurrentFolderId, StringComparison.Ordinal))
                    .OrderBy(folder => folder.Name, StringComparer.OrdinalIgnoreCase)
                    .ThenBy(folder => folder.Id, StringComparer.Ordinal)
                    .ToList();
            }
        }

        /// <summary>Files directly inside the current folder, newest first
        /// with equal timestamps in stable name/id order.</summary>
        public IReadOnlyList<FfiFileItem> CurrentFiles
        {
            get
            {
                // Files with a missing parent are listed at root, like folders.
                return files
                    .Where(file => string.Equals(
                        EffectiveParentId(file.ParentId), CurrentFolderId, StringComparison.Ordinal))
                    .OrderByDescending(file => file.Time)
                    .ThenBy(file => file.Name, StringComparer.OrdinalIgnoreCase)
                    .ThenBy(file => file.Id, StringComparer.Ordinal)
                    .ToList();
            }
        }

        /// <summary>Filename-search scope: every cataloged file.</summary>
        public IReadOnlyList<FfiFileItem> AllFiles
        {
            get
            {
                // Ordered by name first, so files with the same name appear together, newest
                // first.
                return files
                    .OrderBy(file => file.Name, StringComparer.OrdinalIgnoreCase)
                    .ThenByDescending(file => file.Time)
                    .ThenBy(file => file.Id, StringComparer.Ordinal)
                    .ToList();
            }
        }

        /// <summary>Loads the catalog snapshot + cache reading.</summary>
        public void Load()
        {
            // Unlike Refresh, Load starts from a blank error and notice.
            Error = null;
            Notice = null;
            ReadSnapshotCore();
            Changed?.Invoke();
        }

        /// <summary>Re-reads the catalog and cache reading without clearing the
        /// block-screen error.</summary>
        public void Refresh()
        {
            ReadSnapshotCore();
            Changed?.Invoke();
        }

        /// <summary>Event seam: only conversation/membership events for this
        /// conversation refresh the tab.</summary>
        public void Handle(uniffi.valbera_ffi.Event e)
        {
            switch (e)
            {
                // Both cases share the Refresh call below. Events for other conversations, or of
                // other kinds, are ignored.
                case uniffi.valbera_ffi.Event.ConversationChanged c when c.ConversationId == this.ConversationId:
                case uniffi.valbera_ffi.Event.MembershipChanged m when m.ConversationId == this.ConversationId:
                    Refresh();
                    break;
            }
        }

        /// <summary>Clears all cached state (conversation left / group ended).</summary>
        public void Reset()
        {
            ClearState();
            Changed?.Invoke();
        }

        /// <summary>Clears error-only state (banner dismissal) and redraws.</summary>
        public void ClearError()
        {
            if (Error == null) { return; }
            Error = null;
            Changed?.Invoke();
        }

        /// <summary>Clears the latest non-error notice and redraws.</summary>
        public void ClearNotice()
        {
            if (Notice == null) { return; }
            Notice = null;
            Changed?.Invoke();
        }

        /// <summary>
        /// Reports a command failure through the block-screen error, as a
        /// verb separate from `Reset()`.
        /// </summary>
        public void ReportError(System.Exception error)
        {
            ReportError(ErrorText.For(error));
        }

        /// <summary>
        /// Always sets the error, so the block screen replaces any stale
        /// prior error. See `ReportError(Exception)`.
        /// </summary>
        public void ReportError(string message)
        {
            Error = message;
            Changed?.Invoke();
        }

        /// <summary>Opens a folder breadcrumb level. Unknown ids are ignored
        /// rather than poisoning the path.</summary>
        public void OpenFolder(string? folderId)
        {
            // Null, meaning root, is always accepted. Any other id must exist in the current
            // catalog.
            if (folderId != null && !foldersById.ContainsKey(folderId))
            {
                return;
            }
            // Reopening the current folder does not trigger a redraw.
            if (string.Equals(CurrentFolderId, folderId, StringComparison.Ordinal))
            {
                return;
            }
            CurrentFolderId = folderId;
            Changed?.Invoke();
        }

        /// <summary>Navigates one breadcrumb level up.</summary>
        public void NavigateUp()
        {
            if (CurrentFolderId == null)
            {
                return;
            }
            // Uses the effective parent, so a dangling parent goes to root. An unknown current
            // folder also goes to root.
            CurrentFolderId = foldersById.TryGetValue(CurrentFolderId, out FfiFolderItem? folder)
                ? EffectiveParentId(folder.ParentId)
                : null;
            Changed?.Invoke();
        }

        /// <summary>On-demand / cached / empty wording for a row.</summary>
        public string CacheStatusText(FfiFileItem file)
        {
            // A zero-byte file is checked first, so it never shows as Cached or On demand.
            if (file.TotalBytes == 0)
            {
                return "Empty file";
            }
            return file.CachedLocally ? "Cached" : "On demand";
        }

        /// <summary>Resolves a file id for a preview's button. Valid while
        /// catalog metadata is cached; unavailable metadata disables.</summary>
        public ResolvedBoardFileRef ResolveFileRef(string fileId)
        {
            if (filesById.TryGetValue(fileId, out FfiFileItem? file))
            {
                return new ResolvedBoardFileRef(
                    fileId, file, FilesWording.AttachmentChipLabel(file), true);
            }
            // The false flag tells the preview to disable its button while metadata is
            // unavailable.
            return new ResolvedBoardFileRef(fileId, null, "File unavailable", false);
        }

        /// <summary>
        /// Move destinations: folders other than the current parent — a
        /// folder cannot move into itself or its own descendants. Root is
        /// included when the item is not already at root. Sorted by full
        /// folder path label.
        /// </summary>
        public IReadOnlyList<MoveDestination> MoveTargets(string targetId, bool isFolder, string? currentParentId)
        {
            string? normalizedParentId = EffectiveParentId(currentParentId);
            List<MoveDestination> destinations = new();
            if (normalizedParentId != null)
            {
                destinations.Add(new MoveDestination(null, "Files (root)"));
            }

            // Root is offered first, and folders follow in case-insensitive order of their full
            // path label.
            foreach (FfiFolderItem folder in folders.OrderBy(f => FolderPathLabel(f.Id), StringComparer.OrdinalIgnoreCase))
            {
                // Comparing against the normalized parent also skips a dangling parent, which
                // already reads as root.
                if (string.Equals(folder.Id, normalizedParentId, StringComparison.Ordinal))
                {
                    continue;
                }
                // A folder cannot move into itself or below itself, since that would make a parent
                // cycle. A file can go into any folder except its current one.
                if (isFolder
                    && (string.Equals(folder.Id, targetId, StringComparison.Ordinal)
                        || IsDescendantOf(folder.Id, targetId)))
                {
                    continue;
                }
                destinations.Add(new MoveDestination(folder.Id, FolderPathLabel(folder.Id)));
            }
            return destinations;
        }

        /// <summary>Validates a folder name and creates it under the current
        /// folder context, refreshing the cached catalog on success.</summary>
        public async Task<FfiFolderItem?> CreateFolderAsync(string rawName)
        {
            string? nameError = FilesWording.ValidateItemName(rawName);
            if (nameError != null)
            {
                Error = nameError;
                Changed?.Invoke();
                return null;
            }
            // Validation ran on the raw text, but the trimmed name is what gets created.
            string name = rawName.Trim();
            FfiFolderItem? created = null;
            bool ok = await RunBusyAsync(async () =>
            {
                created = await filesControl.CreateGroupFolder(ConversationId, CurrentFolderId, name);
            });
            // Null covers three cases: the session was busy, the create failed, or the backend
            // returned no folder.
            return ok ? created : null;
        }

        // MARK: - Local-file transfer

        /// <summary>
        /// Uploads the file at `sourcePath` into the current folder.
        /// `name`/`mimeType` default from `sourcePath`'s filename and a
        /// guess from that name; callers holding another display name pass
        /// them explicitly.
        /// </summary>
        public async Task<FfiFileItem?> UploadFileAsync(string sourcePath, string? name = null,
            string? mimeType = null)
        {
            // Trimmed before validation, so the name sent matches the name that was checked.
            string displayName = (name ?? System.IO.Path.GetFileName(sourcePath)).Trim();
            string? nameError = FilesWording.ValidateItemName(displayName);
            if (nameError != null)
            {
                Error = nameError;
                Changed?.Invoke();
                return null;
            }
            // A blank or whitespace-only MIME type is replaced by a guess from the display name.
            string effectiveMime = string.IsNullOrWhiteSpace(mimeType)
                ? FilesWording.GuessMimeType(displayName)
                : mimeType.Trim();
            FfiFileItem? uploaded = null;
            bool ok = await RunBusyAsync(async () =>
            {
                uploaded = await filesControl.UploadGroupFile(ConversationId, CurrentFolderId,
                    displayName, effectiveMime, sourcePath);
                if (uploaded != null)
                {
                    Notice = FilesWording.UploadedNotice(uploaded.Name);
                }
            });
            return ok ? uploaded : null;
        }

        /// <summary>
        /// Preflight the download cap BEFORE offering any write destination:
        /// callers ask this first and only present a save dialog when it
        /// succeeds.
        /// </summary>
        public FfiDownloadCapCheck? CheckDownloadCap(string fileId)
        {
            // This clears any prior error even when the check succeeds, and it refreshes the cache
            // reading from the same result.
            Error = null;
            try
            {
                FfiDownloadCapCheck check = filesControl.CheckGroupFileDownloadCap(ConversationId, fileId);
                CacheCapBytes = check.CapBytes;
                CachedBytes = check.CurrentBytes;
                HasCacheReading = true;
                return check;
            }
            catch (System.Exception e)
            {
                Error = ErrorText.For(e);
                Changed?.Invoke();
                return null;
            }
        }

        /// <summary>
        /// Downloads a file to a destination the platform file picker
        /// supplied, then sets a saved notice.
        /// </summary>
        /// <returns>false when busy or failed; the failure reaches `Error`.</returns>
        public Task<bool> DownloadFileAsync(string fileId, string destPath)
        {
            return RunBusyAsync(async () =>
            {
                await filesControl.DownloadGroupFile(ConversationId, fileId, destPath);
                // Uses the catalog name when the file is cached, and the destination's filename
                // otherwise.
                string name = filesById.TryGetValue(fileId, out FfiFileItem? cached)
                    ? cached.Name : System.IO.Path.GetFileName(destPath);
                Notice = FilesWording.SavedNotice(name);
            });
        }

        /// <summary>Renames the target after validating the new name.</summary>
        public Task<bool> RenameItemAsync(string targetId, string rawName)
        {
            string? nameError = FilesWording.ValidateItemName(rawName);
            if (nameError != null)
            {
                Error = nameError;
                Changed?.Invoke();
                return Task.FromResult(false);
            }
            string name = rawName.Trim();
            return RunBusyAsync(() => filesControl.RenameGroupFileItem(ConversationId, targetId, name));
        }

        /// <summary>Move the target under `destParentId` (`null` = root).</summary>
        public Task<bool> MoveItemAsync(string targetId, string? destParentId)
        {
            return RunBusyAsync(() => filesControl.MoveGroupFileItem(ConversationId, targetId, destParentId));
        }

        /// <summary>Delete a file or folder. Callers must confirm first.</summary>
        public Task<bool> DeleteItemAsync(string targetId)
        {
            return RunBusyAsync(() => filesControl.DeleteGroupFileItem(ConversationId, targetId));
        }

        /// <summary>
        /// Sets or clears the shared cache cap (`null` = unlimited); lowering
        /// may evict cached copies.
        /// </summary>
        public FfiFileBlobEvictionStats? SetCacheCap(ulong? maxBytes)
        {
            Error = null;
            Notice = null;
            try
            {
                FfiFileBlobEvictionStats stats = filesControl.SetGroupFileCacheCap(ConversationId, maxBytes);
                CacheCapBytes = maxBytes;
                // Must be set before ReadSnapshotCore, because an empty catalog there keeps the
                // cap only when this flag is true.
                userConfiguredCap = true;
                if (stats.EvictedBytes > 0)
                {
                    // Clamped so the unsigned count never wraps: cached 100 with 150 evicted gives
                    // 0. ReadSnapshotCore below replaces this estimate when the probe succeeds and
                    // keeps it when the probe fails.
                    CachedBytes = CachedBytes >= stats.EvictedBytes
                        ? CachedBytes - stats.EvictedBytes : 0;
                }
                HasCacheReading = true;
                Notice = FilesWording.CacheCapUpdatedNotice(maxBytes, stats);
                // Notice was set before this call. ReadSnapshotCore leaves it alone unless the
                // conversation is gone, in which case ClearState wipes it.
                ReadSnapshotCore();
                Changed?.Invoke();
                return stats;
            }
            catch (System.Exception e)
            {
                Error = ErrorText.For(e);
                Changed?.Invoke();
                return null;
            }
        }

        // MARK: - Internals

        /// <summary>Re-entrancy-guarded busy wrapper: a second mutation while
        /// one is in flight is ignored. Clears the prior error/notice before
        /// the new action; failures land in `Error` as user-safe text.</summary>
        private async Task<bool> RunBusyAsync(System.Func<Task> action)
        {
            // A second call made while one is in flight returns false without clearing anything or
            // running its action.
            if (IsBusy)
            {
                return false;
            }
            Error = null;
            Notice = null;
            IsBusy = true;
            // Redraws before the await so the screen shows the busy state during the transfer.
            Changed?.Invoke();
            try
            {
                await action();
            }
            catch (System.Exception e)
            {
                // On failure the catalog is not re-read, and IsBusy is cleared before the redraw
                // so the screen is usable again.
                Error = FilesWording.FriendlyTransferError(e);
                IsBusy = false;
                Changed?.Invoke();
                return false;
            }
            // Any Notice the action set survives, because the clearing happened before the action
            // ran.
            IsBusy = false;
            // Refresh the cached catalog after a successful mutation/transfer.
            ReadSnapshotCore();
            Changed?.Invoke();
            return true;
        }

        /// <summary>Result of a catalog fetch read off the UI thread: an
        /// unknown conversation or non-group is carried as `Deleted`; any
        /// other failure as `Error`.</summary>
        internal sealed record SnapshotFetch(
            bool Deleted,
            FfiGroupFilesSnapshot? Snapshot,
            FfiDownloadCapCheck? CapCheck,
            string? Error);

        /// <summary>
        /// Reads the catalog + cache reading WITHOUT touching any session
        /// state, so it is safe to run off the UI thread.
        /// </summary>
        internal SnapshotFetch ReadSnapshotForApply()
        {
            // Only locals are touched here, so this can run off the UI thread. ApplySnapshot
            // commits the result later on the UI thread.
            try
            {
                FfiGroupFilesSnapshot snapshot = filesControl.ListGroupFiles(ConversationId);
                FfiDownloadCapCheck? capCheck = null;
                // Any cataloged file id can serve as the probe for the shared cache reading. With
                // no files there is nothing to probe, so CapCheck stays null.
                if (snapshot.Files.Length > 0)
                {
                    try
                    {
                        capCheck = filesControl.CheckGroupFileDownloadCap(ConversationId,
                            snapshot.Files[0].Id);
                    }
                    catch (System.Exception)
                    {
                        // Cache reading is best-effort here.
                    }
                }
                return new SnapshotFetch(false, snapshot, capCheck, null);
            }
            catch (FfiException.UnknownConversation)
            {
                return new SnapshotFetch(true, null, null, null);
            }
            catch (FfiException.NotAGroup)
            {
                return new SnapshotFetch(true, null, null, null);
            }
            catch (System.Exception e)
            {
                return new SnapshotFetch(false, null, null, ErrorText.For(e));
            }
        }

        /// <summary>
        /// UI-thread half of a fetch: commits the carried snapshot to session
        /// state, or the carried error / deletion clear.
        /// </summary>
        internal void ApplySnapshot(SnapshotFetch fetched)
        {
            // A missing conversation or a non-group clears the tab, the same as in
            // ReadSnapshotCore.
            if (fetched.Deleted)
            {
                // The conversation is gone: reset so no stale file list shows.
                ClearState();
                Changed?.Invoke();
                return;
            }
            string? error = fetched.Error;
            if (error != null)
            {
                // A failed fetch keeps the previous catalog and navigation and only shows the
                // error.
                Error = error;
                Changed?.Invoke();
                return;
            }
            FfiGroupFilesSnapshot? snapshot = fetched.Snapshot;
            if (snapshot == null)
            {
                return;
            }

            // Duplicate ids in a snapshot stay in the lists, but the later entry wins in the
            // lookup maps.
            folders.Clear();
            folders.AddRange(snapshot.Folders);
            files.Clear();
            files.AddRange(snapshot.Files);
            HistoryPartial = snapshot.HistoryPartial;
            foldersById.Clear();
            foreach (FfiFolderItem folder in folders)
            {
                foldersById[folder.Id] = folder;
            }
            filesById.Clear();
            foreach (FfiFileItem file in files)
            {
                filesById[file.Id] = file;
            }
            // If the open folder is gone from the new catalog, navigation falls back to root.
            if (CurrentFolderId != null && !foldersById.ContainsKey(CurrentFolderId))
            {
                CurrentFolderId = null;
            }
            // An empty catalog keeps a user-configured cap and drops only the
            // byte count.
            if (files.Count == 0)
            {
                if (!userConfiguredCap)
                {
                    CacheCapBytes = null;
                }
                CachedBytes = 0;
            }
            else if (fetched.CapCheck is FfiDownloadCapCheck check)
            {
                CacheCapBytes = check.CapBytes;
                CachedBytes = check.CurrentBytes;
                HasCacheReading = true;
            }
            Changed?.Invoke();
        }

        /// <summary>Reads the catalog + cache reading into the cached state.
        /// An unknown conversation or non-group clears the tab.</summary>
        private void ReadSnapshotCore()
        {
            try
            {
                FfiGroupFilesSnapshot snapshot = filesControl.ListGroupFiles(ConversationId);
                folders.Clear();
                folders.AddRange(snapshot.Folders);
                files.Clear();
                files.AddRange(snapshot.Files);
                HistoryPartial = snapshot.HistoryPartial;
                foldersById.Clear();
                foreach (FfiFolderItem folder in folders)
                {
                    foldersById[folder.Id] = folder;
                }
                filesById.Clear();
                foreach (FfiFileItem file in files)
                {
                    filesById[file.Id] = file;
                }
                if (CurrentFolderId != null && !foldersById.ContainsKey(CurrentFolderId))
                {
                    CurrentFolderId = null;
                }
                // Runs after the lists are rebuilt, because the probe uses files[0] from the new
                // catalog.
                RefreshCacheReadingCore();
            }
            catch (FfiException.UnknownConversation)
            {
                ClearState();
            }
            catch (FfiException.NotAGroup)
            {
                ClearState();
            }
            catch (System.Exception e)
            {
                // Other failures keep the previous catalog and only set the error.
                Error = ErrorText.For(e);
            }
        }

        /// <summary>
        /// Cache reading through the first cataloged file. Keeps the
        /// last-known reading when the probe fails; an empty catalog drops
        /// the byte count and, unless user-configured, the cap.
        /// </summary>
        private void RefreshCacheReadingCore()
        {
            if (files.Count == 0)
            {
                // A user-configured shared cap stays visible on an emptied
                // conversation.
                if (!userConfiguredCap)
                {
                    CacheCapBytes = null;
                }
                CachedBytes = 0;
                return;
            }
            try
            {
                // A single file's download-cap check also reports the shared cap and current cache
                // size.
                FfiDownloadCapCheck check = filesControl.CheckGroupFileDownloadCap(ConversationId, files[0].Id);
                CacheCapBytes = check.CapBytes;
                CachedBytes = check.CurrentBytes;
                HasCacheReading = true;
            }
            catch (System.Exception)
            {
                // Cache reading is best-effort: keep the last-known reading.
            }
        }

        /// <summary>Parent id honoring the invalid-parent-reads-root rule.</summary>
        private string? EffectiveParentId(string? parentId)
        {
            if (parentId == null || !foldersById.ContainsKey(parentId))
            {
                return null;
            }
            return parentId;
        }

        private bool IsDescendantOf(string candidateId, string ancestorId)
        {
            HashSet<string> visited = new(StringComparer.Ordinal);
            string? cursor = candidateId;
            // Walks upward from the candidate and reports true as soon as a stored ParentId equals
            // the ancestor, so any depth counts: C under B under A is a descendant of A. The
            // visited set ends a parent cycle, and a missing folder ends the walk with false.
            while (cursor != null && visited.Add(cursor)
                && foldersById.TryGetValue(cursor, out FfiFolderItem? folder))
            {
                if (string.Equals(folder.ParentId, ancestorId, StringComparison.Ordinal))
                {
                    return true;
                }
                cursor = folder.ParentId;
            }
            return false;
        }

        private string FolderPathLabel(string folderId)
        {
            List<string> parts = new();
            HashSet<string> visited = new(StringComparer.Ordinal);
            string? cursor = folderId;
            // Same cycle guard as the breadcrumb walk. A missing ancestor cuts the label short
            // instead of failing, so C under B under A reads "A / B / C".
            while (cursor != null && visited.Add(cursor)
                && foldersById.TryGetValue(cursor, out FfiFolderItem? folder))
            {
                parts.Add(folder.Name);
                cursor = folder.ParentId;
            }
            parts.Reverse();
            return string.Join(" / ", parts);
        }

        private void ClearState()
        {
            folders.Clear();
            files.Clear();
            foldersById.Clear();
            filesById.Clear();
            HistoryPartial = false;
            CurrentFolderId = null;
            CacheCapBytes = null;
            CachedBytes = 0;
            HasCacheReading = false;
            // Resetting the flag lets a later empty catalog drop the cap again.
            userConfiguredCap = false;
            Notice = null;
            Error = null;
        }
    }
}

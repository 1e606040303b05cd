/*
 * Declares every operation the app uses to drive the native client, grouped by area: events and
 * diagnostics, board, contacts, conversations, group files, group membership, identity and
 * devices, ignoring, invites, device linking, live sessions and calls, message actions, network
 * and relays, profiles, presence, re-add codes, recovery, restore and retirement. Methods that
 * return Task complete later and must be awaited; all the others return their result directly.
 * Return types marked with ? can be null, and callers must handle that as a separate case.
 */
namespace uniffi.valbera_ffi;

internal interface IClient
{
    string DiagnosticsReport();
    /// <summary>
    /// Returns one Event per await, so a reader has to call it again after each result to keep
    /// receiving events.
    /// </summary>
    Task<Event> NextEvent();
    void WakeEvents();

    bool BoardHasAlwaysOnRelay(string conversationId);
    BoardNotifiable[] BoardNotifiable();
    /// <summary>
    /// BoardPosts pages with a before key and a limit, BoardThread with an after key and a limit,
    /// so their cursors point in opposite directions.
    /// </summary>
    BoardPostsPage BoardPosts(string conversationId, string before, uint limit);
    uint BoardShown(string conversationId, string[] entryIds);
    BoardThreadPage BoardThread(string conversationId, string postId, string after, uint limit);
    BoardUnread BoardUnread(string conversationId);
    Task<BoardComment> Comment(string conversationId, string postId, string body);
    Task DeleteBoardEntry(string conversationId, string entryId);
    Task<BoardComment> EditComment(string conversationId, string commentId, string body);
    Task<BoardPost> EditPost(string conversationId, string postId, string title, string body);
    void MarkBoardNotified(string conversationId, byte[] covers);
    bool NotifyNewBoardPosts();
    Task<BoardPost> Post(string conversationId, string title, string body);
    Task<BoardPost> SendBoardAgain(string conversationId, string postId);
    void SetNotifyNewBoardPosts(bool enabled);

    Contact[] Contacts();
    Task DeleteContact(string contactId);
    bool MarkIntroducerTold(string contactId);
    void RenameContact(string contactId, string name);
    SafetyNumber SafetyNumber(string contactId);
    void SetContactVerified(string contactId, bool verified);

    bool ConversationPushEnabled(string conversationId);
    Conversation[] Conversations();
    void DeleteConversation(string conversationId);
    /// <summary>
    /// History takes a before key and a limit, while HistorySince takes only a from key and no
    /// limit.
    /// </summary>
    HistoryPage History(string conversationId, string before, uint limit);
    HistoryPage HistorySince(string conversationId, string from);
    LinkedDeviceNote[] LinkedDevices(string conversationId);
    void MarkNotified(string conversationId, byte[] covers);
    void MarkRead(string conversationId, string upTo);
    Notifiable[] Notifiable();
    Task<Conversation> OpenConversation(string contactId);
    Refusal[] Refusals(string conversationId);
    void SetConversationPushEnabled(string conversationId, bool enabled);
    Unreadable[] Unreadable(string conversationId);
    bool UpdateNeeded();

    /// <summary>
    /// Unlike AddToGroup and ApproveGroupInvite, the WithFiles variants take a third
    /// shareFilesHistory flag and give no default to any flag.
    /// </summary>
    Task<AddToGroupOutcome> AddToGroupWithFiles(string conversationId, string contactId, bool shareHistory, bool shareBoardHistory, bool shareFilesHistory);
    Task<AddToGroupOutcome> ApproveGroupInviteWithFiles(string conversationId, string contactId, bool shareHistory, bool shareBoardHistory, bool shareFilesHistory);
    Task<BoardComment> BoardCommentWithFiles(string conversationId, string postId, string body, string[] fileRefs);
    string[] BoardFileRefs(string conversationId, string entryId);
    Task<BoardPost> BoardPostWithFiles(string conversationId, string title, string body, string[] fileRefs);
    FfiDownloadCapCheck CheckGroupFileDownloadCap(string conversationId, string fileId);
    Task<FfiFolderItem> CreateGroupFolder(string conversationId, string parentId, string name);
    Task DeleteGroupFileItem(string conversationId, string targetId);
    Task DownloadGroupFile(string conversationId, string fileId, string destPath);
    Task<BoardComment> EditBoardCommentWithFiles(string conversationId, string commentId, string body, string[] fileRefs);
    Task<BoardPost> EditBoardPostWithFiles(string conversationId, string postId, string title, string body, string[] fileRefs);
    FfiGroupFilesSnapshot ListGroupFiles(string conversationId);
    Task MoveGroupFileItem(string conversationId, string targetId, string parentId);
    Task RenameGroupFileItem(string conversationId, string targetId, string name);
    /// <summary>
    /// maxBytes is nullable, so null and 0 are different inputs.
    /// </summary>
    FfiFileBlobEvictionStats SetGroupFileCacheCap(string conversationId, ulong? maxBytes);
    Task<FfiFileItem> UploadGroupFile(string conversationId, string parentId, string name, string mimeType, string sourcePath);

    /// <summary>
    /// The false defaults on this interface apply whenever a call goes through IClient, whatever
    /// defaults an implementation declares.
    /// </summary>
    Task<AddToGroupOutcome> AddToGroup(string conversationId, string contactId, bool shareHistory = false, bool shareBoardHistory = false);
    AdminVote[] AdminVotes(string conversationId);
    Task<AdminVote> ApproveDemotion(string conversationId, string userId);
    Task<AddToGroupOutcome> ApproveGroupInvite(string conversationId, string contactId, bool shareHistory = false, bool shareBoardHistory = false);
    Task<AdminVote> ApproveRemoval(string conversationId, string userId);
    void AskToBeAddedAgain(string conversationId);
    void CancelAddRequest(string conversationId, string contactId);
    Task CancelGroupInvite(string conversationId, string userId);
    /// <summary>
    /// CreateGroup returns its Conversation synchronously, while OpenConversation must be awaited.
    /// </summary>
    Conversation CreateGroup(string name);
    Task DeclineGroupInvite(string conversationId, string userId);
    Task<DemotionOutcome> DemoteInGroup(string conversationId, string userId);
    Task GiveUpGroup(string conversationId);
    GroupInviteProposal[] GroupInviteProposals(string conversationId);
    GroupRelay[] GroupRelays(string conversationId);
    Task KeepGroupCopy(string conversationId);
    void KeepJoinFailed(string conversationId);
    Task LeaveGroup(string conversationId);
    Task LeaveGroupAfterAsking(string conversationId);
    Task OfferGroupRelay(string conversationId, string relay);
    Task<GroupRelayCandidate[]> OfferableGroupRelays(string conversationId);
    Task PromoteInGroup(string conversationId, string userId);
    Task<GroupInviteProposal> ProposeGroupInvite(string conversationId, string userId);
    Task<RemovalOutcome> RemoveFromGroup(string conversationId, string userId);
    Task RenameGroup(string conversationId, string name);
    Task SetGroupAdminThreshold(string conversationId, uint adminThreshold);
    void SetGroupLocalName(string conversationId, string name);
    /// <summary>
    /// seconds is a uint, so the longest retention it can express is 4294967295 seconds, about 136
    /// years.
    /// </summary>
    Task SetGroupRetention(string conversationId, uint seconds);
    Task WithdrawGroupRelay(string conversationId, string relay);

    void ActAsMainDevice();
    bool CanActAsMainDevice();
    ulong CorrectedUnixSeconds();
    NewIdentity CreateIdentity();
    RootKeyNotice DeclareDeviceGone(string deviceId);
    RootKeyNotice DeclareDeviceGoneWithWords(string deviceId, string words);
    /// <summary>
    /// Null is a third result beside Asked and Replaced.
    /// </summary>
    DeviceCopy? DeviceCopy();
    string DisplayName();
    /// <summary>
    /// Both registration calls take registeredAt as a ulong and a gateway key; the FCM one takes
    /// its token as a string and the other takes raw bytes.
    /// </summary>
    bool GiveFcmPushRegistration(string deviceId, ulong registeredAt, byte[] gatewayKey, string token);
    bool GivePushRegistration(string deviceId, ulong registeredAt, byte[] gatewayKey, byte[] token);
    void GiveUpLink();
    RootKeyNotice GiveUpMove();
    bool HoldsRecoveryWords();
    Identity Identity();
    void KeepDeviceKey();
    LinkProgress LinkProgress();
    bool MoveUnsettled();
    LinkedDevice[] OwnLinkedDevices();
    string RecoveryWords();
    void RelinkDeviceKey();
    void SetApnsDoorbellToken(byte[] gatewayKey, byte[] token);
    void SetApnsVoipDoorbellToken(byte[] gatewayKey, byte[] token);
    void SetDisplayName(string name);
    void SetFcmDoorbellToken(byte[] gatewayKey, string token);
    bool WaitsToRelink();

    bool IgnoreUser(string userId);
    IgnoredUser[] IgnoredUsers();
    bool IsIgnored(string userId);
    Message RevealMessage(string conversationId, string messageId);
    bool UnignoreUser(string userId);

    Task<Contact> AcceptInvite(string uri, string name);
    Task CancelInvites();
    Task<Contact> ConnectToSuccessor(string userId, string name);
    Task<InviteLink> CreateInvite(string name, uint minutes);

    /// <summary>
    /// CancelLink reports success as a bool, while DeclineLink and GiveUpLink return nothing.
    /// </summary>
    bool CancelLink();
    void ConfirmLink(string code);
    void DeclineLink();
    Task<LinkJoin> JoinLink(string uri, string deviceName);
    Task<LinkOffer> StartLinkOffer(bool replacePhone);

    Task<LiveInvite[]> ActiveLiveInvites(string conversationId);
    Task<LiveSessionInfo> ActiveLiveSession();
    /// <summary>
    /// Both media and transport queries return nullable enums, so null stands apart from every
    /// Audio, Video or transport value.
    /// </summary>
    Task<FfiCallMediaKind?> ActiveLiveSessionMedia();
    Task<FfiLiveTransport?> ActiveLiveTransport();
    Task DeclineLiveInvite(string conversationId, string sessionId);
    Task EndLiveChat();
    Task<LiveSessionInfo> JoinLiveChat(string conversationId, string sessionId);
    Task LeaveLiveChat();
    Task<LiveHubPreview> LiveHubPreview(string conversationId);
    Task<FfiCallMediaKind?> LiveInviteMedia(string conversationId, string sessionId);
    Task SendLiveMessage(string text);
    Task<SiblingLiveSession> SiblingLiveSession(string conversationId);
    /// <summary>
    /// StartLiveCall takes the media kind explicitly; StartLiveChat takes no media argument.
    /// </summary>
    Task<LiveSessionInfo> StartLiveCall(string conversationId, FfiCallMediaKind media);
    Task<LiveSessionInfo> StartLiveChat(string conversationId);
    Task<LiveSessionInfo> TransferLiveSessionHere(string conversationId, string sessionId);

    FfiVideoCodec ActiveCallVideoCodec();
    /// <summary>
    /// Audio and video sinks are attached and detached separately with their own calls.
    /// </summary>
    void AttachCallAudioSink(CallAudioSink sink);
    void AttachCallVideoSink(CallVideoSink sink);
    FfiCallMediaState CallMediaState();
    void DetachCallAudioSink();
    void DetachCallVideoSink();
    /// <summary>
    /// The push and send calls report acceptance through their bool result.
    /// </summary>
    bool PushCallAudioFrame(ulong timestampMs, byte[] frame);
    bool PushCallVideoFrame(uint frameId, ulong timestampMs, byte layerId, bool isKeyframe, byte[] data);
    FfiVideoCodec? RemoteCallVideoCodec(string userId);
    void RequestCallKeyframe(string userId);
    /// <summary>
    /// Same frame fields as PushCallVideoFrame plus an explicit FfiVideoCodec.
    /// </summary>
    bool SendCallVideoFrameWithCodec(uint frameId, ulong timestampMs, byte layerId, bool isKeyframe, FfiVideoCodec codec, byte[] data);
    void SetCallMuted(bool muted);
    void SetCallVideoCodecCapabilities(FfiVideoCodecCapabilities capabilities);
    /// <summary>
    /// The observer parameter is nullable, so null is a valid argument.
    /// </summary>
    void SetCallVideoCodecObserver(CallVideoCodecObserver? observer);
    void SetCallVideoEnabled(bool enabled);
    /// <summary>
    /// maxBitrateKbps is a ushort, so the highest cap is 65535 kbps, about 65.5 Mbit/s; maxLayer is
    /// a single byte.
    /// </summary>
    void SetCallVideoLayerPreference(string userId, byte maxLayer, ushort maxBitrateKbps);

    bool MarkdownRenderingEnabled();
    void SetMarkdownRenderingEnabled(bool enabled);

    Task<Message> DeleteMessage(string conversationId, string messageId);
    Task DismissNotSentMessage(string conversationId, string messageId);
    Task<Message> EditMessage(string conversationId, string messageId, string text);
    Task<Message> React(string conversationId, string messageId, string emoji);
    Task<Message> RemoveReaction(string conversationId, string messageId, string emoji);
    Task<Message> ResendNotSentMessage(string conversationId, string messageId);
    Task<Message> SendAgainMessage(string conversationId, string messageId);
    Task<Message> SendMessage(string conversationId, string text);

    Task<bool> AnswerRelayShare(string relay, bool accept);
    Task ChooseServers(ServerChoice choice);
    bool DirectPushDoorbellsEnabled();
    bool DirectoryEnabled();
    string[] DirectoryEntries();
    string DirectoryProxy();
    bool EphemeralDropboxEnabled();
    ForwardCheck ForwardCheck();
    Task NetworkChanged();
    /// <summary>
    /// Takes an array of NetworkChangeReason values, while NetworkChanged takes none.
    /// </summary>
    Task NetworkChangedWithReasons(NetworkChangeReason[] reasons);
    OwnComputerRelay[] OwnComputerRelays();
    bool PortMapping();
    PortMappingState PortMappingState();
    /// <summary>
    /// Reads and sets one ProjectService at a time, Directory or Rendezvous, rather than both
    /// together.
    /// </summary>
    bool ProjectService(ProjectService service);
    RelaySettings RelaySettings();
    RelayShareAsk[] RelayShareAsks();
    RelayStatus RelayStatus();
    string[] Relays();
    /// <summary>
    /// Removing an own-computer relay needs its announcedAt value as well as the address; removing
    /// a shared relay needs only the address.
    /// </summary>
    bool RemoveOwnComputerRelay(string relay, ulong announcedAt);
    bool RemoveSharedRelay(string relay);
    Task RestartIfRunning();
    Task Resume();
    ServerChoice ServerChoice();
    ServerStatus ServerStatus();
    Task SetDirectPushDoorbellsEnabled(bool enabled);
    Task SetDirectoryEnabled(bool enabled);
    Task SetDirectoryEntries(string[] entries);
    Task SetDirectoryProxy(string proxy);
    void SetEphemeralDropboxEnabled(bool enabled);
    void SetGateway(string address);
    void SetNetworkPresent(bool present);
    Task SetPortMapping(bool enabled);
    Task SetProjectService(ProjectService service, bool on);
    /// <summary>
    /// Both conditions are passed in one call, so a caller updating one must also supply the
    /// current value of the other.
    /// </summary>
    void SetRelayConditions(bool onMains, bool metered);
    Task SetRelaySettings(RelaySettings settings);
    Task SetRelays(string[] addresses);
    void SetShareAddresses(bool enabled);
    Task SetStayRelayed(bool enabled);
    bool ShareAddresses();
    SharedRelay[] SharedRelays();
    Task Start();
    bool StayRelayed();
    Task Stop();
    Task Suspend();

    void ChooseProfile(string id);
    void ConfirmScopesDeleted(string[] scopes);
    string[] DeletedScopes();
    Task<string[]> FinishOldIdentity(bool force);
    ProfileChoice[] ProfileCandidates();
    RecoveryState RecoveryState();

    FfiPresenceEntry[] ConversationPresence(string conversationId);
    /// <summary>
    /// ttlMs is nullable in all three publish calls; the cursor position is an anchor id as bytes
    /// plus an offset.
    /// </summary>
    Task PublishCursor(string conversationId, byte[] anchorId, uint offset, uint? ttlMs);
    Task PublishPresence(string conversationId, FfiPresenceStatus status, uint? ttlMs);
    Task PublishTyping(string conversationId, bool active, uint? ttlMs);

    void CancelUseReaddCode();
    ReaddCodeSummary CheckReaddCode(string uri);
    void CloseReaddCode(string conversationId);
    Task<ReaddCodeLink> MakeReaddCode(string conversationId, uint minutes);
    bool ReaddCodeOffered(string conversationId);
    /// <summary>
    /// Returns a nullable ulong, so null is distinct from every number, including 0.
    /// </summary>
    ulong? ReaddCodeOpen(string conversationId);
    /// <summary>
    /// The ReaddOutcome returned here has the same members, in the same order, as Valbera.ReaddEnd.
    /// CheckReaddCode returns synchronously, while this call is awaited.
    /// </summary>
    Task<ReaddOutcome> UseReaddCode(string uri);

    /// <summary>
    /// FinishRecovery and SetTellMarks both take the chosen user ids as a string array.
    /// </summary>
    RecoveryFinish FinishRecovery(string[] tellUserIds);
    PersonToTell[] PeopleToTell();
    Recovery RecoverIdentity(string words);
    void SetTellMarks(string[] tellUserIds);

    Task AnswerRestoredPhone(bool confirmed);
    DeviceRemoved DeviceRemoved();
    Identity RestoreFromBackup();
    RestoreOffer RestoreOffer();
    RestoreStatus RestoreStatus();
    bool RootKeyEscrowOn();
    Task<RestoredPhone> ScanRestoredPhone(string uri);
    /// <summary>
    /// Takes an app-side RestoreStorage implementation that the native side reads from and writes
    /// to.
    /// </summary>
    void SetRestoreStorage(RestoreStorage storage);
    void SetRootKeyEscrow(bool on);
    Task<LinkOffer> ShowRestoreOffer(string deviceName);

    bool ConfirmSuccessor(string userId);
    bool MarkRetirementTold(string userId);
    /// <summary>
    /// Takes recovery words and a successor user id, and reports the result as a bool.
    /// </summary>
    bool RetireIdentity(string words, string successorUserId);
    RetiredContact[] RetiredContacts();
    Retirement Retirement();
    SuccessorOffer SuccessorOffer(string userId);
}

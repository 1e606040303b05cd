/*
 * Connects the settings panel's UI elements to its fields and event handlers, one element per
 * call. The caller passes Connect an integer id and the object that goes with it. A switch casts
 * the object to the control type that id expects and stores it in the matching field. For
 * interactive controls it also subscribes the handler that reacts to them. Each field stays null
 * until its id has been passed in, a few ids only attach handlers without keeping a field, and
 * every call that gets past its cast ends by setting _contentLoaded.
 */
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Input;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.Windows.AppNotifications.Builder;
using Windows.ApplicationModel.DataTransfer;

namespace Valbera;

public sealed partial class SettingsPanel : UserControl
{
    /// <summary>
    /// Handles exactly one id and target per call. The target must already be of the type its case
    /// casts to; otherwise the cast throws InvalidCastException, leaving both the field and
    /// _contentLoaded unchanged for that call. Ids are not contiguous: 1, 99–103, 105–108, 122–124,
    /// 132–135, 207–208, 210–211, 223–224 and 227–230 have no case and fall through to default.
    /// </summary>
    public void Connect(int connectionId, object target)
    {
        // Each case touches only its own field and handler, so the order in which ids arrive does
        // not matter here. Passing the same id twice overwrites the field and adds the same
        // handler a second time, so that handler would then run twice for every event.
        switch (connectionId)
        {
            // Ids 2 to 13 hold the panel's frame: the profile card, the category column, the
            // detail scroller, one warning line and one StackPanel for each category (Account,
            // Notifications, Network, Files and storage, Appearance, Recovery, Support and Tell).
            case 2: ProfileCard = (Microsoft.UI.Xaml.Controls.Border)target; break;
            case 3: CategoryColumn = (Microsoft.UI.Xaml.Controls.ColumnDefinition)target; break;
            case 4: DetailScroll = (Microsoft.UI.Xaml.Controls.ScrollViewer)target; break;
            // WarningLine is also the cast target for ids 57, 93, 112, 120, 140, 190, 198 and 233.
            // A target of any other type throws here instead of being stored.
            case 5: Problem = (WarningLine)target; break;
            case 6: AccountPanel = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            case 7: NotificationsPanel = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            case 8: NetworkPanel = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            case 9: FilesStoragePanel = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            case 10: AppearancePanel = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            case 11: RecoveryPanel = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            case 12: SupportPanel = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            case 13: TellPanel = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            case 14: RemoveNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // The field is assigned before the subscription because the += reads that field. With
            // the two statements swapped, the subscription would dereference a null field and
            // throw. Every case that both stores and wires a control keeps this order.
            case 15: RemoveButton = (Microsoft.UI.Xaml.Controls.Button)target; RemoveButton.Click += OnRemoveEverything; break;
            case 16: GroupsHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 17: GroupsNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // From here to id 21 the Tell category is wired: the re-add button, the tell-a-friend
            // button, its note and the copied confirmation text.
            case 18: ReaddUseButton = (Microsoft.UI.Xaml.Controls.Button)target; ReaddUseButton.Click += OnUseReadd; break;
            case 19: TellButton = (Microsoft.UI.Xaml.Controls.Button)target; TellButton.Click += OnTellAFriend; break;
            case 20: TellNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 21: TellCopied = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 22: UpdatesHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 23: UpdatesNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // Update checking is split across a button, a result text and a link. Only the button
            // gets a handler in this method.
            case 24: CheckUpdates = (Microsoft.UI.Xaml.Controls.Button)target; CheckUpdates.Click += OnCheckUpdates; break;
            case 25: UpdateResultText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // The HyperlinkButton is stored without a Click subscription, unlike CopyOwnIdButton
            // at id 265, which is wired to OnCopyOwnId.
            case 26: UpdateLink = (Microsoft.UI.Xaml.Controls.HyperlinkButton)target; break;
            case 27: VersionText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 28: DiagnosticsNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // Copy and save are separate buttons with separate handlers, OnCopyDiagnostics and
            // OnSaveDiagnostics, sharing one note at id 28.
            case 29: CopyDiagnostics = (Microsoft.UI.Xaml.Controls.Button)target; CopyDiagnostics.Click += OnCopyDiagnostics; break;
            case 30: SaveDiagnostics = (Microsoft.UI.Xaml.Controls.Button)target; SaveDiagnostics.Click += OnSaveDiagnostics; break;
            case 31: SupportCategoryHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 32: SupportCategorySummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // Ids 33 to 41 make up the recovery-state block: heading, state text, the people panel
            // and list, and the recover and finish-old buttons with their message.
            case 33: RecoverHeadingText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 34: RecoverState = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 35: PeoplePanel = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            // OnRecoverClick is subscribed again by DevicesRecoverButton at id 218, so both
            // buttons run the same handler.
            case 36: RecoverButton = (Microsoft.UI.Xaml.Controls.Button)target; RecoverButton.Click += OnRecoverClick; break;
            case 37: FinishOldButton = (Microsoft.UI.Xaml.Controls.Button)target; FinishOldButton.Click += OnFinishOld; break;
            case 38: FinishOldMessage = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 39: PeopleHeadingText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 40: PeopleNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 41: PeopleList = (Microsoft.UI.Xaml.Controls.ItemsControl)target; break;
            case 42: RecoveryHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 43: RecoveryNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // Showing and hiding the recovery words use two separate buttons and handlers,
            // OnShowRecovery and OnHideRecovery. Between them sit the message at 45 and the words
            // panel at 46.
            case 44: ShowRecoveryButton = (Microsoft.UI.Xaml.Controls.Button)target; ShowRecoveryButton.Click += OnShowRecovery; break;
            case 45: RecoveryMessage = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 46: RecoveryWordsPanel = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            case 47: HideRecoveryButton = (Microsoft.UI.Xaml.Controls.Button)target; HideRecoveryButton.Click += OnHideRecovery; break;
            // The four SettingsColumn text blocks are stored by number only. None of them gets a
            // handler.
            case 48: SettingsColumn1 = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 49: SettingsColumn2 = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 50: SettingsColumn3 = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 51: SettingsColumn4 = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 52: RecoveryCategoryHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 53: RecoveryCategorySummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 54: ChatFormattingHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // OnFormatMessagesToggled fires on every Toggled event, which includes changes made in
            // code as well as by the user. The summary at 56 and the warning line at 57 sit next
            // to it.
            case 55: FormatMessagesSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; FormatMessagesSwitch.Toggled += OnFormatMessagesToggled; break;
            case 56: FormatMessagesSummaryText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 57: FormatMessagesProblem = (WarningLine)target; break;
            case 58: ThemeHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // The cast to Selector only names the type that declares SelectionChanged. ComboBox
            // derives from Selector, so this subscribes exactly as it would through ThemeBox
            // directly. Ids 156 and 240 do the same for RelayDailyBox and CategoryList.
            case 59: ThemeBox = (Microsoft.UI.Xaml.Controls.ComboBox)target; ((Microsoft.UI.Xaml.Controls.Primitives.Selector)ThemeBox).SelectionChanged += OnThemeChanged; break;
            case 60: ThemeNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 61: AppearanceCategoryHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 62: AppearanceCategorySummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // Ids 63 to 71 are the Files and storage texts. Only CopyDataPathButton at 66 carries
            // a handler among them.
            case 63: FolderSyncHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 64: FolderSyncSummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 65: FilesDataFolderHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 66: CopyDataPathButton = (Microsoft.UI.Xaml.Controls.Button)target; CopyDataPathButton.Click += OnCopyDataPath; break;
            case 67: ProfileDataPathText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 68: FilesCacheOverviewHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 69: FilesCacheOverviewNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 70: FilesCategoryHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 71: FilesCategorySummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 72: RelayPanel = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            case 73: RelayAsksPanel = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            // Like the other Expanders at ids 78, 82, 85, 127, 146, 183 and 191, this one is
            // stored but gets no handler here.
            case 74: AdvancedNetworkExpander = (Microsoft.UI.Xaml.Controls.Expander)target; break;
            case 75: AdvancedNetworkTitle = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 76: AdvancedNetworkSummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // Three network toggles follow, each with its own handler: OnStayRelayed,
            // OnPortMapping at 79 and OnShareAddresses at 83. Their status and explanation texts
            // run up to id 88.
            case 77: StayRelayedSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; StayRelayedSwitch.Toggled += OnStayRelayed; break;
            case 78: StayRelayedLearnMore = (Microsoft.UI.Xaml.Controls.Expander)target; break;
            case 79: PortMappingSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; PortMappingSwitch.Toggled += OnPortMapping; break;
            case 80: PortMappingText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 81: ForwardCheckText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 82: PortMappingLearnMore = (Microsoft.UI.Xaml.Controls.Expander)target; break;
            case 83: ShareAddressesSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; ShareAddressesSwitch.Toggled += OnShareAddresses; break;
            case 84: ShareAddressesStatus = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 85: ShareAddressesLearnMore = (Microsoft.UI.Xaml.Controls.Expander)target; break;
            case 86: ShareAddressesNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 87: PortMappingInfoText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 88: StayRelayedNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // RelaysNone and RelaysList at 90 form a pair of an empty-state text and a list.
            // EntriesNone/EntriesList, IgnoredNone/IgnoredList and DevicesNone/DevicesList repeat
            // the same pairing.
            case 89: RelaysNone = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 90: RelaysList = (Microsoft.UI.Xaml.Controls.ItemsControl)target; break;
            // The relay input repeats a pattern used again for entries (118–121) and for the
            // directory proxy (111–115): a TextBox with a TextChanged handler, an action button, a
            // WarningLine and a hint text.
            case 91: RelayBox = (Microsoft.UI.Xaml.Controls.TextBox)target; RelayBox.TextChanged += OnTypedRelay; break;
            case 92: RelayAdd = (Microsoft.UI.Xaml.Controls.Button)target; RelayAdd.Click += OnAddRelay; break;
            case 93: RelayProblem = (WarningLine)target; break;
            case 94: RelayHint = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 95: RelaySharedPanel = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            case 96: RelaySharedTitle = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 97: RelaySharedList = (Microsoft.UI.Xaml.Controls.ItemsControl)target; break;
            case 98: RelaySharedNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // Id 104 keeps no field, and its target is cast only to subscribe OnRelaySharedRemove.
            // Because nothing is stored, several calls with id 104 for different buttons each add
            // the handler without replacing one another. Ids 136, 137, 225 and 226 behave the same
            // way.
            case 104: ((Microsoft.UI.Xaml.Controls.Button)target).Click += OnRelaySharedRemove; break;
            // The braces limit the local button to this case. It is used only for the two
            // subscriptions and is not kept once the case ends.
            case 109:
                {
                    Button removeRelayButton = (Microsoft.UI.Xaml.Controls.Button)target;
                    removeRelayButton.Click += OnRemoveRelay;
                    // Loaded is subscribed alongside Click, so OnRemoveLoaded runs when this
                    // button loads. The entry remove button at id 125 uses the same OnRemoveLoaded
                    // handler.
                    removeRelayButton.Loaded += OnRemoveLoaded;
                }
                break;
            // Ids 110 to 115 wire the directory proxy. Save and Clear are separate buttons with
            // separate handlers, OnSaveDirectoryProxy and OnClearDirectoryProxy.
            case 110: DirectoryProxyHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 111: DirectoryProxyBox = (Microsoft.UI.Xaml.Controls.TextBox)target; DirectoryProxyBox.TextChanged += OnTypedDirectoryProxy; break;
            case 112: DirectoryProxyProblem = (WarningLine)target; break;
            case 113: DirectoryProxyHint = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 114: DirectoryProxySave = (Microsoft.UI.Xaml.Controls.Button)target; DirectoryProxySave.Click += OnSaveDirectoryProxy; break;
            case 115: DirectoryProxyClear = (Microsoft.UI.Xaml.Controls.Button)target; DirectoryProxyClear.Click += OnClearDirectoryProxy; break;
            case 116: EntriesNone = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 117: EntriesList = (Microsoft.UI.Xaml.Controls.ItemsControl)target; break;
            case 118: EntryBox = (Microsoft.UI.Xaml.Controls.TextBox)target; EntryBox.TextChanged += OnTypedEntry; break;
            case 119: EntryAdd = (Microsoft.UI.Xaml.Controls.Button)target; EntryAdd.Click += OnAddEntry; break;
            case 120: EntryProblem = (WarningLine)target; break;
            case 121: EntryHint = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // Same shape as id 109: a local button with OnRemoveEntry for Click and the shared
            // OnRemoveLoaded for Loaded.
            case 125:
                {
                    Button removeEntryButton = (Microsoft.UI.Xaml.Controls.Button)target;
                    removeEntryButton.Click += OnRemoveEntry;
                    removeEntryButton.Loaded += OnRemoveLoaded;
                }
                break;
            // The directory toggle is followed by its Expander and explanation text.
            // DirectoryOffNote at 181 is a StackPanel, not a TextBlock.
            case 126: DirectorySwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; DirectorySwitch.Toggled += OnDirectoryEnabled; break;
            case 127: DirectoryLearnMore = (Microsoft.UI.Xaml.Controls.Expander)target; break;
            case 128: DirectoryExplanation = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 129: RelayAsksTitle = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 130: RelayAsksList = (Microsoft.UI.Xaml.Controls.ItemsControl)target; break;
            case 131: RelayAsksNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // The relay-ask yes and no buttons keep no field, just like id 104. Each button gets
            // only its own handler, OnRelayAskYes or OnRelayAskNo.
            case 136: ((Microsoft.UI.Xaml.Controls.Button)target).Click += OnRelayAskYes; break;
            case 137: ((Microsoft.UI.Xaml.Controls.Button)target).Click += OnRelayAskNo; break;
            case 138: RelayHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // Ids 138 to 176 cover serving as a relay. They include the serve toggle with its
            // warning line, state and reach texts, two question panels and a details Expander
            // holding more switches and notes.
            case 139: RelayServeSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; RelayServeSwitch.Toggled += OnRelayServe; break;
            case 140: ServeRelayProblem = (WarningLine)target; break;
            case 141: RelayStateText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 142: RelayReachText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // RelayShareAsk and RelayKeepRunningAsk are StackPanels. Their question text and
            // yes/no buttons are wired separately at ids 171–176.
            case 143: RelayShareAsk = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            case 144: RelayKeepRunningAsk = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            case 145: RelayClosingNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 146: RelayDetailsExpander = (Microsoft.UI.Xaml.Controls.Expander)target; break;
            case 147: RelayServeNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 148: RelayCountsPanel = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            case 149: RelayAwakeLine = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // Each relay condition has its own toggle and handler: share (150), mains (152),
            // unmetered (153) and awake (154). OnRelayDaily takes selection changes from the combo
            // box at 156.
            case 150: RelayShareSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; RelayShareSwitch.Toggled += OnRelayShare; break;
            case 151: RelayShareNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 152: RelayMainsSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; RelayMainsSwitch.Toggled += OnRelayMains; break;
            case 153: RelayUnmeteredSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; RelayUnmeteredSwitch.Toggled += OnRelayUnmetered; break;
            case 154: RelayAwakeSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; RelayAwakeSwitch.Toggled += OnRelayAwake; break;
            case 155: RelayAwakeNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 156: RelayDailyBox = (Microsoft.UI.Xaml.Controls.ComboBox)target; ((Microsoft.UI.Xaml.Controls.Primitives.Selector)RelayDailyBox).SelectionChanged += OnRelayDaily; break;
            case 157: RelayDailyNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 158: RelayFirewallNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 159: RelayCountsNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 160: RelaySplitNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // Ids 161 to 170 are label and value pairs: contacts' places, own places, places,
            // connections and carried. Each label has an odd id and its value the next even one.
            case 161: RelayPlacesContactsLabel = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 162: RelayPlacesContactsValue = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 163: RelayPlacesOwnLabel = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 164: RelayPlacesOwnValue = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 165: RelayPlacesLabel = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 166: RelayPlacesValue = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 167: RelayConnectionsLabel = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 168: RelayConnectionsValue = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 169: RelayCarriedLabel = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 170: RelayCarriedValue = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 171: RelayKeepRunningQuestion = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // OnRelayKeepRunningYes and OnRelayKeepRunningNo answer the keep-running question at
            // 171. OnRelayShareYes and OnRelayShareNo answer the share question at 174.
            case 172: RelayKeepYes = (Microsoft.UI.Xaml.Controls.Button)target; RelayKeepYes.Click += OnRelayKeepRunningYes; break;
            case 173: RelayKeepNo = (Microsoft.UI.Xaml.Controls.Button)target; RelayKeepNo.Click += OnRelayKeepRunningNo; break;
            case 174: RelayShareQuestion = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 175: RelayShareYes = (Microsoft.UI.Xaml.Controls.Button)target; RelayShareYes.Click += OnRelayShareYes; break;
            case 176: RelayShareNo = (Microsoft.UI.Xaml.Controls.Button)target; RelayShareNo.Click += OnRelayShareNo; break;
            case 177: InUseText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 178: ChooseAgain = (Microsoft.UI.Xaml.Controls.Button)target; ChooseAgain.Click += OnChooseAgain; break;
            // MatrixSwitch and ConstructSwitch at 180 share OnProjectService. Inside that handler,
            // only the sender argument tells the two switches apart.
            case 179: MatrixSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; MatrixSwitch.Toggled += OnProjectService; break;
            case 180: ConstructSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; ConstructSwitch.Toggled += OnProjectService; break;
            case 181: DirectoryOffNote = (Microsoft.UI.Xaml.Controls.StackPanel)target; break;
            // The EphemeralDropbox toggle is followed by its Expander at 183 and summary at 184.
            // MatrixStatus and ConstructStatus at 185 and 186 belong to the two switches above.
            case 182: EphemeralDropboxSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; EphemeralDropboxSwitch.Toggled += OnEphemeralDropbox; break;
            case 183: EphemeralDropboxLearnMore = (Microsoft.UI.Xaml.Controls.Expander)target; break;
            case 184: EphemeralDropboxSummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 185: MatrixStatus = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 186: ConstructStatus = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 187: NetworkCategoryHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 188: NetworkCategorySummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // DirectDoorbells follows the toggle, WarningLine, Expander and summary pattern. Ids
            // 187 and 188 just before it are the Network category's heading and summary.
            case 189: DirectDoorbellsSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; DirectDoorbellsSwitch.Toggled += OnDirectDoorbells; break;
            case 190: DirectDoorbellsProblem = (WarningLine)target; break;
            case 191: DirectDoorbellsLearnMore = (Microsoft.UI.Xaml.Controls.Expander)target; break;
            case 192: DirectDoorbellsSummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // The notification toggles each have their own handler: notifications, previews at 194
            // and new board posts at 196. The board-posts toggle also has a WarningLine at 198.
            case 193: NotificationsSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; NotificationsSwitch.Toggled += OnNotificationsToggled; break;
            case 194: PreviewsSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; PreviewsSwitch.Toggled += OnPreviewsToggled; break;
            case 195: PreviewsNoteText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 196: NotifyNewBoardPostsSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; NotifyNewBoardPostsSwitch.Toggled += OnNotifyNewBoardPostsToggled; break;
            case 197: NotifyNewBoardPostsNoteText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 198: NotifyNewBoardPostsProblem = (WarningLine)target; break;
            case 199: NotificationsCategoryHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 200: NotificationsCategorySummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // KeepRunningSwitch and StartAtLoginSwitch are stored and wired independently. Neither
            // case touches the other's field.
            case 201: KeepRunningSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; KeepRunningSwitch.Toggled += OnKeepRunningToggled; break;
            case 202: StartAtLoginSwitch = (Microsoft.UI.Xaml.Controls.ToggleSwitch)target; StartAtLoginSwitch.Toggled += OnStartAtLoginToggled; break;
            case 203: IgnoredHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 204: IgnoredNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 205: IgnoredNone = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 206: IgnoredList = (Microsoft.UI.Xaml.Controls.ItemsControl)target; break;
            // Like ids 109 and 125, this button is held in a local and gets a Loaded handler too.
            // Here it is OnStopIgnoringLoaded rather than the shared OnRemoveLoaded.
            case 209:
                {
                    Button stopIgnoringButton = (Microsoft.UI.Xaml.Controls.Button)target;
                    stopIgnoringButton.Click += OnStopIgnoring;
                    stopIgnoringButton.Loaded += OnStopIgnoringLoaded;
                }
                break;
            // Ids 212 to 222 wire the devices area: heading, note, empty text, list, message,
            // notice, a recover button, and the link and scan-restored buttons with their notes.
            case 212: DevicesHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 213: DevicesNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 214: DevicesNone = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 215: DevicesList = (Microsoft.UI.Xaml.Controls.ItemsControl)target; break;
            case 216: DevicesMessage = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 217: DevicesNotice = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 218: DevicesRecoverButton = (Microsoft.UI.Xaml.Controls.Button)target; DevicesRecoverButton.Click += OnRecoverClick; break;
            case 219: LinkNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 220: ScanRestoredNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 221: LinkButton = (Microsoft.UI.Xaml.Controls.Button)target; LinkButton.Click += OnLinkDevice; break;
            // Click is declared on ButtonBase, which Button derives from, so the cast changes
            // nothing about which event is subscribed.
            case 222: ScanRestoredButton = (Microsoft.UI.Xaml.Controls.Button)target; ((Microsoft.UI.Xaml.Controls.Primitives.ButtonBase)ScanRestoredButton).Click += OnScanRestoredPhone; break;
            // OnDeclareGone and OnDeclareWithWords attach to buttons that keep no field, just like
            // ids 104, 136 and 137.
            case 225: ((Microsoft.UI.Xaml.Controls.Button)target).Click += OnDeclareGone; break;
            case 226: ((Microsoft.UI.Xaml.Controls.Button)target).Click += OnDeclareWithWords; break;
            case 231: DisplayNameHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 232: DisplayNameBytesText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 233: DisplayNameProblem = (WarningLine)target; break;
            case 234: DisplayNameSavedText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 235: DisplayNameNote = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // Both the TextChanged and the KeyDown handlers attach in this one case, so the text
            // box gets both handlers from the same call.
            case 236: DisplayNameBox = (Microsoft.UI.Xaml.Controls.TextBox)target; DisplayNameBox.TextChanged += OnDisplayNameChanged; DisplayNameBox.KeyDown += OnDisplayNameKeyDown; break;
            case 237: DisplayNameSaveButton = (Microsoft.UI.Xaml.Controls.Button)target; DisplayNameSaveButton.Click += OnSaveDisplayName; break;
            case 238: AccountCategoryHeading = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 239: AccountCategorySummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // CategoryList is the only control among ids 240–247 that gets a handler. The seven
            // ListViewItems stored after it have no subscriptions here.
            case 240: CategoryList = (Microsoft.UI.Xaml.Controls.ListView)target; ((Microsoft.UI.Xaml.Controls.Primitives.Selector)CategoryList).SelectionChanged += OnCategoryChanged; break;
            case 241: AccountCategoryItem = (Microsoft.UI.Xaml.Controls.ListViewItem)target; break;
            case 242: NotificationsCategoryItem = (Microsoft.UI.Xaml.Controls.ListViewItem)target; break;
            case 243: NetworkCategoryItem = (Microsoft.UI.Xaml.Controls.ListViewItem)target; break;
            case 244: FilesCategoryItem = (Microsoft.UI.Xaml.Controls.ListViewItem)target; break;
            case 245: AppearanceCategoryItem = (Microsoft.UI.Xaml.Controls.ListViewItem)target; break;
            case 246: RecoveryCategoryItem = (Microsoft.UI.Xaml.Controls.ListViewItem)target; break;
            case 247: SupportCategoryItem = (Microsoft.UI.Xaml.Controls.ListViewItem)target; break;
            // Ids 248 to 261 are seven title and summary pairs, one for each category, with each
            // title's id followed by its summary's.
            case 248: SupportRailTitle = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 249: SupportRailSummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 250: RecoveryRailTitle = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 251: RecoveryRailSummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 252: AppearanceRailTitle = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 253: AppearanceRailSummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 254: FilesRailTitle = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 255: FilesRailSummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 256: NetworkRailTitle = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 257: NetworkRailSummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 258: NotificationsRailTitle = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 259: NotificationsRailSummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 260: AccountRailTitle = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 261: AccountRailSummary = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // The profile card texts at 263, 264, 266 and 267 are only stored. Editing and copying
            // the id go through OnEditProfile and OnCopyOwnId.
            case 262: ProfileEditButton = (Microsoft.UI.Xaml.Controls.Button)target; ProfileEditButton.Click += OnEditProfile; break;
            case 263: ProfileDisplayNameText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 264: ProfileShortIdText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 265: CopyOwnIdButton = (Microsoft.UI.Xaml.Controls.HyperlinkButton)target; CopyOwnIdButton.Click += OnCopyOwnId; break;
            case 266: ProfileDevicesText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            case 267: ProfileAvatarText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // The close button's handler is OnCloseSettings. EscReturnsText at 269 is the highest
            // id this method handles.
            case 268: CloseSettingsButton = (Microsoft.UI.Xaml.Controls.Button)target; CloseSettingsButton.Click += OnCloseSettings; break;
            case 269: EscReturnsText = (Microsoft.UI.Xaml.Controls.TextBlock)target; break;
            // Unknown ids are ignored without error, so any id without a case leaves every field
            // and handler as it was.
            default: break;
        }
        // This runs after every call whose cast succeeded, including calls that hit default or
        // keep no field. Once any single call has returned normally, _contentLoaded is true.
        _contentLoaded = true;
    }
}

using uniffi.valbera_ffi;
using Valbera;
using Xunit;

public class ConversationDeletionTests
{
    private static Conversation Chat(bool isGroup, Standing standing, bool leaveNeedsAsking = false,
        bool leaveWaiting = false, bool giveUpRemovesUser = false, bool contactRemoved = false) => new(
        Id: "c1", IsGroup: isGroup, ContactId: null, ContactRemoved: contactRemoved, Title: "Ann",
        SharedName: null, LocalName: null, Ready: true, HistoryPartial: false, PeerVersion: null,
        Standing: standing, DeviceCopy: null, MyRole: null, Members: [], AdminThreshold: null,
        RetentionSecs: null, RolesDistinct: false, PendingMembers: [], JoinFailed: [],
        GiveUpOffered: false, GiveUpRemovesUser: giveUpRemovesUser, LeaveNeedsAsking: leaveNeedsAsking,
        Stranded: false, AskToBeAddedAgainOffered: false, AskingToBeAddedAgain: false,
        LeaveWaiting: leaveWaiting, RejoinVersion: null, LastMessage: null!, UnreadCount: 0);

    // The delete action (MainWindow, group page): offered for a group only once it is gone or left for good.
    [Fact]
    public void GroupIsDeletableOnlyOnceLeftForGood()
    {
        Assert.True(ConversationDeletion.CanDelete(Chat(false, Standing.Member)));
        Assert.False(ConversationDeletion.CanDelete(Chat(true, Standing.Member)));
        Assert.True(ConversationDeletion.CanDelete(Chat(true, Standing.Removed)));
        Assert.True(ConversationDeletion.CanDelete(Chat(true, Standing.Left)));
        Assert.False(ConversationDeletion.CanDelete(Chat(true, Standing.Left, leaveNeedsAsking: true)));
        Assert.False(ConversationDeletion.CanDelete(Chat(true, Standing.Left, leaveWaiting: true)));
        Assert.True(ConversationDeletion.CanDelete(Chat(true, Standing.Left, leaveWaiting: true, giveUpRemovesUser: true)));
    }

    [Fact]
    public void OnlyACurrentContactIsNamedInTheConfirmation()
    {
        Assert.Contains("Ann is not told", ConversationDeletion.ConfirmMessage(Chat(false, Standing.Member)));
        Assert.Equal(ConversationDeletion.ConfirmPermanent, ConversationDeletion.ConfirmMessage(Chat(false, Standing.Member, contactRemoved: true)));
    }
}

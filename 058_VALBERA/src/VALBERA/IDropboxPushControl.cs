namespace Valbera;

/// <summary>The push and dropbox switches, as the settings and conversation models use them.</summary>
internal interface IDropboxPushControl
{
    bool EphemeralDropboxEnabled();
    void SetEphemeralDropboxEnabled(bool enabled);
    bool DirectPushDoorbellsEnabled();
    Task SetDirectPushDoorbellsEnabled(bool enabled);
    bool ConversationPushEnabled(string conversationId);
    void SetConversationPushEnabled(string conversationId, bool enabled);
}

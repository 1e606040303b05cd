namespace Valbera;

/// <summary>Whether the live chat's first-time notice was seen.</summary>
internal interface ILiveChatNoticePreferences
{
    bool HasSeenFirstTimeNotice();
    void MarkFirstTimeNoticeSeen();
}

namespace Valbera;

/// <summary>The system's notification center: what is shown there, by tag; posting and withdrawing.</summary>
internal interface INoticeCenter
{
    Task<IReadOnlyCollection<string>> ShownTags();
    Task Withdraw(string tag);
    Task Post(PlannedPost post);
}

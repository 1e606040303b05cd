using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Windows.AppNotifications;
using Microsoft.Windows.AppNotifications.Builder;

namespace Valbera;

/// <summary>
/// The Windows notification center through the App SDK: notices are shown under their tag, with
/// the tag as their argument, so a tap comes back as the launch link that the tag names.
/// </summary>
internal sealed class SystemNoticeCenter : INoticeCenter
{
    /// <summary>A shown notice was tapped; raised off the UI thread.</summary>
    public event Action<LaunchLink>? Tapped;

    /// <summary>Subscribed before registering, so a tap that started the app is not missed.</summary>
    public void Register()
    {
        AppNotificationManager.Default.NotificationInvoked += OnInvoked;
        AppNotificationManager.Default.Register();
    }

    /// <summary>Removes this app's registration with the notification center.</summary>
    public static void Unregister() => AppNotificationManager.Default.UnregisterAll();

    public async Task<IReadOnlyCollection<string>> ShownTags() =>
        (await AppNotificationManager.Default.GetAllAsync()).Select(shown => shown.Tag).ToList();

    public async Task Withdraw(string tag) => await AppNotificationManager.Default.RemoveByTagAsync(tag);

    public Task Post(PlannedPost post)
    {
        var builder = new AppNotificationBuilder()
            .AddArgument(LaunchLink.TagArgument, post.Tag)
            .AddText(post.Title);
        if (post.Body.Length > 0) builder.AddText(post.Body);
        var notice = builder.BuildNotification();
        // Posting again under a tag replaces what is shown under it.
        notice.Tag = post.Tag;
        AppNotificationManager.Default.Show(notice);
        return Task.CompletedTask;
    }

    private void OnInvoked(AppNotificationManager sender, AppNotificationActivatedEventArgs args) =>
        Tapped?.Invoke(LaunchLink.OfNotification(args.Arguments));
}

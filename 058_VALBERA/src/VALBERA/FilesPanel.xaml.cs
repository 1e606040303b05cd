/*
 * Shows one chat group's shared files: info bars for notices and errors, write controls, a
 * cache-limit picker and meter, a breadcrumb trail, and a card row for each folder and file in the
 * current folder. Show binds the panel to a ChatSession and moves the Changed subscription from
 * the old FilesSession to the new one. Render then rebuilds everything from that session whenever
 * Changed fires, the theme changes or high contrast is toggled. Upload, drop, new folder, rename,
 * move, delete and cache-cap choices go straight to FilesSession methods, and the panel repaints
 * only when Render runs again. SetWindowHandle must be called before the upload picker can open.
 */
using System;
using System.Collections.Generic;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;
using Windows.Storage;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace Valbera;

public sealed partial class FilesPanel : UserControl
{
    /// <summary>
    /// The group being shown and its files session (taken from chat.Files); Render paints only when
    /// both are set.
    /// </summary>
    private ChatSession? chat;
    private FilesSession? files;
    /// <summary>
    /// Read at pick time to parent the file pickers; while it is unset the upload click does
    /// nothing, and it is also passed on to downloads.
    /// </summary>
    private Func<nint>? windowHandle;
    /// <summary>
    /// True while RenderCacheCap writes the combo box selection, so OnCacheCapSelectionChanged does
    /// not treat that write as a user choice.
    /// </summary>
    private bool renderingCap;
    /// <summary>
    /// The error and notice last pushed into the info bars; Render rewrites a bar only when the
    /// session's text differs from these.
    /// </summary>
    private string? shownError;
    private string? shownNotice;
    /// <summary>
    /// Prevents a second subscription to the static HighContrastChanged event across repeated
    /// Loaded events, and lets Unloaded remove the handler so the static event stops holding this
    /// panel.
    /// </summary>
    private bool highContrastSubscribed;
    // Last high-contrast mode the panel was rendered in. Lets a toggle made while the panel was
    // unloaded repaint once when it loads again.
    private bool? renderedHighContrast;

    /// <summary>
    /// Sets the fixed labels and fills the cache-limit box with preset labels in the same order as
    /// FilesWording.CacheCapPresets, so a combo index is also a preset index.
    /// </summary>
    public FilesPanel()
    {
        InitializeComponent();
        UploadFileButton.Content = "Upload file";
        NewFolderButton.Content = "New folder";
        CacheCapBox.Header = "Local cache limit";
        foreach (var option in FilesWording.CacheCapPresets)
        {
            CacheCapBox.Items.Add(option.Label);
        }
        // OnCacheCapSelectionChanged returns early while files is null, so this first selection
        // cannot change any cap.
        CacheCapBox.SelectedIndex = 0;
        PartialHistoryText.Text = "Older shared files were trimmed from the shared history.";
        DropHintText.Text = "Drop files here to encrypt and share with the group.";
        // Brushes are looked up for a specific theme when elements are built, so a theme change
        // needs a full repaint.
        ActualThemeChanged += (_, _) => Render();
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    /// <summary>
    /// Subscribes once, then repaints only if high contrast changed since the last render; a null
    /// renderedHighContrast (no render yet, or no group) skips the repaint.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (!highContrastSubscribed)
        {
            ValberaTheme.HighContrastChanged += Render;
            highContrastSubscribed = true;
        }
        if (renderedHighContrast is { } rendered && rendered != ValberaTheme.HighContrast)
        {
            Render();
        }
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        if (highContrastSubscribed)
        {
            ValberaTheme.HighContrastChanged -= Render;
            highContrastSubscribed = false;
        }
    }

    /// <summary>
    /// A function is stored rather than a handle, so the handle is read each time a picker opens.
    /// </summary>
    internal void SetWindowHandle(Func<nint> handle) => windowHandle = handle;

    /// <summary>
    /// Detaching from the old session before attaching to the new one means only the shown group's
    /// Changed drives Render; passing null clears the panel.
    /// </summary>
    internal void Show(ChatSession? next)
    {
        if (files is not null)
        {
            files.Changed -= Render;
        }
        chat = next;
        files = next?.Files;
        // Clearing these makes Render treat any non-null notice or error of the new session as new
        // text and put it in the bars.
        shownError = null;
        shownNotice = null;
        if (files is not null)
        {
            files.Changed += Render;
        }
        Render();
    }

    /// <summary>
    /// Rebuilds the whole panel from the current chat and files session; breadcrumbs and rows are
    /// recreated each time, not updated in place.
    /// </summary>
    private void Render()
    {
        if (chat is not { } currentChat || files is not { } currentFiles)
        {
            // Not showing any group's files: forget what was rendered so the next open paints fully.
            renderedHighContrast = null;
            FilesNoticeBar.IsOpen = false;
            FilesErrorBar.IsOpen = false;
            BreadcrumbPanel.Children.Clear();
            FoldersStack.Children.Clear();
            FilesStack.Children.Clear();
            return;
        }
        // Recorded here so OnLoaded can tell whether a high-contrast toggle happened while the
        // panel was unloaded.
        renderedHighContrast = ValberaTheme.HighContrast;

        // Comparing with the last shown text leaves an open bar untouched when the same message is
        // rendered again.
        if (currentFiles.Notice != shownNotice)
        {
            shownNotice = currentFiles.Notice;
            FilesNoticeBar.Title = "Files";
            FilesNoticeBar.Message = currentFiles.Notice ?? "";
            FilesNoticeBar.IsOpen = currentFiles.Notice is not null;
        }
        if (currentFiles.Error != shownError)
        {
            shownError = currentFiles.Error;
            FilesErrorBar.Title = "Not done";
            FilesErrorBar.Message = currentFiles.Error ?? "";
            FilesErrorBar.IsOpen = currentFiles.Error is not null;
        }

        // Without write rights the upload and new-folder buttons and the drop banner collapse. The
        // read-only note shows only when ReadOnlyExplanation returns non-empty text.
        var canWrite = currentChat.CanWrite;
        var isAdmin = currentChat.IsGroupAdmin;
        UploadFileButton.Visibility = Show(canWrite);
        NewFolderButton.Visibility = Show(canWrite);
        // Both buttons also stay disabled while the files session is busy.
        UploadFileButton.IsEnabled = canWrite && !currentFiles.IsBusy;
        NewFolderButton.IsEnabled = canWrite && !currentFiles.IsBusy;
        var readOnlyText = ChatWording.ReadOnlyExplanation(currentChat.Conversation);
        ReadOnlyText.Text = readOnlyText ?? "";
        ReadOnlyText.Visibility = Show(!canWrite && !string.IsNullOrEmpty(readOnlyText));
        PartialHistoryText.Visibility = Show(currentFiles.HistoryPartial);
        DropHintBanner.Visibility = Show(canWrite);

        // A missing Board counts as having no always-on relay.
        var hasAlwaysOnRelay = currentChat.Board?.HasAlwaysOnRelay ?? false;
        RelaySyncStatusText.Text = hasAlwaysOnRelay ? "Relay synced" : "Peer-to-peer sync";
        RelaySyncStatusText.Foreground = ValberaTheme.Brush(hasAlwaysOnRelay ? "Verified" : "TextSecondary", ActualTheme);

        // The cache section comes first, then breadcrumbs, then rows; each helper clears and fills
        // its own containers.
        RenderCacheCap(currentFiles);
        RenderBreadcrumbs(currentFiles);
        RenderItems(currentChat, currentFiles, canWrite, isAdmin);
    }

    private void RenderCacheCap(FilesSession currentFiles)
    {
        // The meter is hidden when CacheMeterPercent returns no value and keeps its last Value
        // until a new percent arrives.
        CacheSummaryText.Text = FilesWording.CacheSummary(currentFiles.CachedBytes, currentFiles.CacheCapBytes);
        var meter = FilesWording.CacheMeterPercent(currentFiles.CachedBytes, currentFiles.CacheCapBytes);
        CacheMeterBar.Visibility = Show(meter.HasValue);
        if (meter is { } percent)
        {
            CacheMeterBar.Value = percent;
        }

        // A cap that matches no preset gives a negative index, which is mapped to -1 so the box
        // shows no selection.
        var presetIndex = FilesWording.CacheCapPresetIndex(currentFiles.CacheCapBytes);
        // The previous flag value is restored in finally, so renderingCap is reset even if setting
        // the selection throws.
        var previous = renderingCap;
        renderingCap = true;
        try
        {
            CacheCapBox.SelectedIndex = presetIndex >= 0 ? presetIndex : -1;
            CacheCapBox.IsEnabled = !currentFiles.IsBusy;
        }
        finally
        {
            renderingCap = previous;
        }
    }

    /// <summary>
    /// The last crumb is the current folder and is shown as bold text, while earlier crumbs become
    /// links that open their folder, with "/" before each crumb but the first. For crumbs A, B, C
    /// the trail reads link A / link B / bold C; an empty list leaves the panel empty.
    /// </summary>
    private void RenderBreadcrumbs(FilesSession currentFiles)
    {
        BreadcrumbPanel.Children.Clear();
        var crumbs = currentFiles.Breadcrumbs;
        for (var index = 0; index < crumbs.Count; index++)
        {
            var crumb = crumbs[index];
            var isCurrent = index == crumbs.Count - 1;
            if (index > 0)
            {
                BreadcrumbPanel.Children.Add(new TextBlock
                {
                    Text = "/",
                    VerticalAlignment = VerticalAlignment.Center,
                    Foreground = ValberaTheme.Brush("TextSecondary", ActualTheme),
                });
            }
            if (isCurrent)
            {
                BreadcrumbPanel.Children.Add(new TextBlock
                {
                    Text = crumb.Name,
                    VerticalAlignment = VerticalAlignment.Center,
                    Style = (Style)Application.Current.Resources["BodyStrongTextBlockStyle"],
                    Foreground = ValberaTheme.Brush("TextPrimary", ActualTheme),
                });
            }
            else
            {
                // Each click handler captures the id of its own crumb.
                var targetId = crumb.FolderId;
                var button = new HyperlinkButton
                {
                    Content = crumb.Name,
                    Padding = new Thickness(4, 2, 4, 2),
                    VerticalAlignment = VerticalAlignment.Center,
                };
                button.Click += (_, _) => currentFiles.OpenFolder(targetId);
                BreadcrumbPanel.Children.Add(button);
            }
        }
    }

    /// <summary>
    /// Clears both stacks and fills them with folder rows first, then file rows; the local files
    /// here hides the field of the same name.
    /// </summary>
    private void RenderItems(ChatSession currentChat, FilesSession currentFiles, bool canWrite, bool isAdmin)
    {
        FoldersStack.Children.Clear();
        FilesStack.Children.Clear();
        var folders = currentFiles.CurrentFolders;
        var files = currentFiles.CurrentFiles;
        var empty = folders.Count == 0 && files.Count == 0;
        // A null CurrentFolderId is taken to mean the top level, which gets the upload-or-create
        // hint instead of the plain empty-folder text.
        EmptyFilesText.Text = currentFiles.CurrentFolderId is null
            ? "No shared files yet. Upload a file or create a folder."
            : "This folder is empty.";
        EmptyFilesText.Visibility = Show(empty);

        foreach (var folder in folders)
        {
            FoldersStack.Children.Add(BuildFolderRow(currentChat, currentFiles, folder, canWrite, isAdmin));
        }
        foreach (var file in files)
        {
            FilesStack.Children.Add(BuildFileRow(currentChat, currentFiles, file, canWrite, isAdmin));
        }
    }

    /// <summary>
    /// Builds a card whose star column holds a borderless button covering the name and captions,
    /// which opens the folder. The auto column holds the manage button when CanManageItem allows
    /// it.
    /// </summary>
    private FrameworkElement BuildFolderRow(ChatSession currentChat, FilesSession currentFiles, FfiFolderItem folder, bool canWrite, bool isAdmin)
    {
        var theme = ActualTheme;
        var card = ItemCard(theme);
        var grid = new Grid { ColumnSpacing = Space(2) };
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var authorName = currentChat.BoardAuthorName(folder.FromMe, folder.Author);
        var whenLabel = BoardWording.TimeLabel(folder.Time);
        // Gives the author name alone when TimeLabel returns empty, otherwise "author · time".
        var meta = string.IsNullOrEmpty(whenLabel) ? authorName : $"{authorName} · {whenLabel}";
        var content = new StackPanel { Spacing = Space(1) };
        var nameRow = new StackPanel { Orientation = Orientation.Horizontal, Spacing = Space(2) };
        nameRow.Children.Add(new FontIcon
        {
            Glyph = "\uE8B7",
            FontSize = 16,
            Foreground = ValberaTheme.Brush("AccentText", theme),
            VerticalAlignment = VerticalAlignment.Center,
        });
        nameRow.Children.Add(new TextBlock
        {
            Text = folder.Name,
            Style = (Style)Application.Current.Resources["BodyStrongTextBlockStyle"],
            Foreground = ValberaTheme.Brush("TextPrimary", theme),
            TextWrapping = TextWrapping.Wrap,
            VerticalAlignment = VerticalAlignment.Center,
        });
        content.Children.Add(nameRow);
        content.Children.Add(Caption(meta));
        // "Shared by" says who passed the item to this device; it is shown only when that differs from
        // the author, so the creator is never mislabeled as the sharer.
        var sharedBy = currentChat.BoardSharedByNote(folder.SharedBy);
        if (sharedBy is not null)
        {
            content.Children.Add(Caption(sharedBy));
        }
        // The background, border and padding are removed so the whole text block acts as one click
        // target and still looks like plain content.
        var openButton = new Button
        {
            Content = content,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            HorizontalContentAlignment = HorizontalAlignment.Stretch,
            Background = null,
            BorderThickness = new Thickness(0),
            Padding = new Thickness(0),
        };
        AutomationProperties.SetName(openButton, "Open folder " + folder.Name);
        openButton.Click += (_, _) => currentFiles.OpenFolder(folder.Id);
        grid.Children.Add(openButton);

        // The manage menu depends on whether the item is this user's own, on admin status and on
        // write rights, as decided by CanManageItem.
        if (FilesWording.CanManageItem(folder.FromMe, isAdmin, canWrite))
        {
            var manage = BuildManageButton("Actions for folder " + folder.Name, currentFiles, folder.Id, folder.Name, folder.ParentId, isFolder: true);
            Grid.SetColumn(manage, 1);
            grid.Children.Add(manage);
        }
        card.Child = grid;
        return card;
    }

    /// <summary>
    /// Builds a card with the name, a cache status badge, a caption with size, author and optional
    /// time, an optional shared-by line, and a right column with Download plus a manage button when
    /// CanManageItem allows it.
    /// </summary>
    private FrameworkElement BuildFileRow(ChatSession currentChat, FilesSession currentFiles, FfiFileItem file, bool canWrite, bool isAdmin)
    {
        var theme = ActualTheme;
        var card = ItemCard(theme);
        var grid = new Grid { ColumnSpacing = Space(2) };
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var authorName = currentChat.BoardAuthorName(file.FromMe, file.Author);
        var whenLabel = BoardWording.TimeLabel(file.Time);
        var statusText = currentFiles.CacheStatusText(file);
        // Size comes first, then the author, and the time only when TimeLabel gives text, joined
        // with " · " below.
        var metaParts = new List<string> { FilesWording.FormatBytes(file.TotalBytes), authorName };
        if (!string.IsNullOrEmpty(whenLabel))
        {
            metaParts.Add(whenLabel);
        }
        var content = new StackPanel { Spacing = Space(1), VerticalAlignment = VerticalAlignment.Center };
        // Name leads, then a colored cached/not-cached status badge; on a narrow panel both wrap
        // independently so the name keeps its room while the badge reads as a separate status cue.
        // The icon and the name share one vertical center and a full row height, so the icon tracks
        // the name rather than drifting down toward the bottom.
        var nameRow = new Grid { ColumnSpacing = Space(2) };
        nameRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        nameRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        nameRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        var nameIcon = new FontIcon
        {
            Glyph = "\uE8A5",
            FontSize = 16,
            Foreground = ValberaTheme.Brush("TextSecondary", theme),
            VerticalAlignment = VerticalAlignment.Center,
        };
        Grid.SetColumn(nameIcon, 0);
        nameRow.Children.Add(nameIcon);
        var nameText = new TextBlock
        {
            Text = file.Name,
            Style = (Style)Application.Current.Resources["BodyStrongTextBlockStyle"],
            Foreground = ValberaTheme.Brush("TextPrimary", theme),
            TextWrapping = TextWrapping.Wrap,
            VerticalAlignment = VerticalAlignment.Center,
        };
        Grid.SetColumn(nameText, 1);
        nameRow.Children.Add(nameText);
        // A locally cached file reads in the accent tone; anything else is secondary.
        var statusReady = file.TotalBytes > 0 && file.CachedLocally;
        var statusBadge = new Border
        {
            Background = ValberaTheme.Brush(statusReady && !ValberaTheme.HighContrast ? "AccentSubtle" : "SurfaceSunken", theme),
            BorderBrush = ValberaTheme.Brush(statusReady ? "AccentText" : "Border", theme),
            BorderThickness = new Thickness(ValberaTheme.HighContrast ? 1 : 0.5),
            CornerRadius = (CornerRadius)Application.Current.Resources["ValberaRadiusPill"],
            Padding = new Thickness(8, 1, 8, 1),
            VerticalAlignment = VerticalAlignment.Center,
            Child = new TextBlock
            {
                Text = statusText,
                Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"],
                Foreground = ValberaTheme.Brush(statusReady ? "AccentText" : "TextSecondary", theme),
            },
        };
        Grid.SetColumn(statusBadge, 2);
        nameRow.Children.Add(statusBadge);
        content.Children.Add(nameRow);
        content.Children.Add(Caption(string.Join(" · ", metaParts)));
        // "Shared by" says who passed the item to this device; it is shown only when that differs from
        // the author, so the uploader is never mislabeled as the sharer.
        var sharedBy = currentChat.BoardSharedByNote(file.SharedBy);
        if (sharedBy is not null)
        {
            content.Children.Add(Caption(sharedBy));
        }
        grid.Children.Add(content);

        var actions = new StackPanel { Orientation = Orientation.Horizontal, Spacing = Space(1), VerticalAlignment = VerticalAlignment.Center };
        // Disabled while the session is busy; windowHandle is passed as it is and may still be
        // null.
        var downloadButton = new Button { Content = "Download", IsEnabled = !currentFiles.IsBusy };
        AutomationProperties.SetName(downloadButton, "Download " + file.Name);
        downloadButton.Click += async (_, _) =>
        {
            await FileTransferUi.PromptCapAndDownloadAsync(downloadButton, currentFiles, file, windowHandle);
        };
        actions.Children.Add(downloadButton);
        if (FilesWording.CanManageItem(file.FromMe, isAdmin, canWrite))
        {
            actions.Children.Add(BuildManageButton("Actions for file " + file.Name, currentFiles, file.Id, file.Name, file.ParentId, isFolder: false));
        }
        Grid.SetColumn(actions, 1);
        grid.Children.Add(actions);
        card.Child = grid;
        return card;
    }

    /// <summary>
    /// Builds the icon button and its Rename, Move and Delete menu, with the button as anchor for
    /// the follow-up flyouts. Move appears only when MoveTargets returns destinations, and that
    /// list is captured when the row is built, so it reflects the state at the last Render.
    /// </summary>
    private Button BuildManageButton(string accessibleName, FilesSession currentFiles, string targetId, string currentName, string? currentParentId, bool isFolder)
    {
        var flyout = new MenuFlyout();
        var button = new Button
        {
            Content = new FontIcon { Glyph = "\uE712", FontSize = 14 },
            Flyout = flyout,
            Background = null,
            BorderThickness = new Thickness(0),
            Padding = (Thickness)Application.Current.Resources["ValberaInset1"],
            VerticalAlignment = VerticalAlignment.Center,
            IsEnabled = !currentFiles.IsBusy,
        };
        AutomationProperties.SetName(button, accessibleName);

        var rename = new MenuFlyoutItem { Text = "Rename", Icon = new FontIcon { Glyph = "\uE8AC" } };
        rename.Click += (_, _) => ShowRenameFlyout(button, currentFiles, targetId, currentName);
        flyout.Items.Add(rename);

        var targets = currentFiles.MoveTargets(targetId, isFolder, currentParentId);
        if (targets.Count > 0)
        {
            var move = new MenuFlyoutItem { Text = "Move", Icon = new FontIcon { Glyph = "\uE8DE" } };
            move.Click += (_, _) => ShowMoveFlyout(button, currentFiles, targetId, targets);
            flyout.Items.Add(move);
        }

        var delete = new MenuFlyoutItem { Text = "Delete", Icon = new FontIcon { Glyph = "\uE74D" } };
        delete.Click += (_, _) => ShowDeleteFlyout(button, currentFiles, targetId, isFolder);
        flyout.Items.Add(delete);
        return button;
    }

    /// <summary>
    /// Returns without a message when there is no session or no window handle. Errors from building
    /// or showing the picker go to ReportError instead of escaping this async void handler.
    /// </summary>
    private async void OnUploadFileClick(object sender, RoutedEventArgs e)
    {
        if (files is not { } currentFiles || windowHandle is not { } handle)
        {
            return;
        }
        FileOpenPicker picker;
        try
        {
            // The "*" filter lets any file type be picked.
            picker = new FileOpenPicker { FileTypeFilter = { "*" } };
            InitializeWithWindow.Initialize(picker, handle());
        }
        catch (Exception exception)
        {
            currentFiles.ReportError(FilesWording.PickerError(exception, saving: false));
            return;
        }
        StorageFile? picked;
        try
        {
            picked = await picker.PickSingleFileAsync();
        }
        catch (Exception exception)
        {
            currentFiles.ReportError(FilesWording.PickerError(exception, saving: false));
            return;
        }
        // A null result means the user closed the picker without choosing.
        if (picked is null)
        {
            return;
        }
        await currentFiles.UploadFileAsync(picked.Path!, picked.Name);
    }

    /// <summary>
    /// Opens a name flyout under the New folder button; Create starts disabled and follows
    /// ValidateItemName on each edit.
    /// </summary>
    private void OnNewFolderClick(object sender, RoutedEventArgs e)
    {
        if (files is not { } currentFiles)
        {
            return;
        }
        var flyout = new Flyout();
        var nameBox = new TextBox { Header = "Folder name", PlaceholderText = "Folder name", MinWidth = 260 };
        var problemText = new TextBlock
        {
            Foreground = ValberaTheme.Brush("Warning", ActualTheme),
            Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"],
            TextWrapping = TextWrapping.Wrap,
            Visibility = Visibility.Collapsed,
        };
        var create = new Button { Content = "Create", Style = (Style)Application.Current.Resources["AccentButtonStyle"], IsEnabled = false };
        var cancel = new Button { Content = "Cancel" };
        nameBox.TextChanged += (_, _) =>
        {
            var problem = FilesWording.ValidateItemName(nameBox.Text);
            create.IsEnabled = problem is null;
            problemText.Text = problem ?? "";
            // The warning stays hidden while the box is empty, whatever ValidateItemName says, but
            // Create still follows the validation result.
            problemText.Visibility = Show(problem is not null && nameBox.Text.Length > 0);
        };
        create.Click += async (_, _) =>
        {
            // The flyout is hidden before the create call is awaited, so it closes at once instead
            // of staying open for the whole operation.
            flyout.Hide();
            await currentFiles.CreateFolderAsync(nameBox.Text);
        };
        cancel.Click += (_, _) => flyout.Hide();
        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = Space(2) };
        buttons.Children.Add(create);
        buttons.Children.Add(cancel);
        var panel = new StackPanel { Spacing = Space(2), MaxWidth = 340 };
        panel.Children.Add(nameBox);
        panel.Children.Add(problemText);
        panel.Children.Add(buttons);
        flyout.Content = panel;
        flyout.Opened += (_, _) => nameBox.Focus(FocusState.Programmatic);
        flyout.ShowAt(NewFolderButton);
    }

    /// <summary>
    /// Save needs a valid name that differs from the current one after trimming, compared
    /// ordinally. "Report " against "Report" counts as unchanged, but "report" counts as changed.
    /// The untrimmed text is what gets sent to RenameItemAsync.
    /// </summary>
    private void ShowRenameFlyout(FrameworkElement anchor, FilesSession currentFiles, string targetId, string currentName)
    {
        var flyout = new Flyout();
        // Text is set before TextChanged is wired, so Save stays disabled until the user edits the
        // name.
        var nameBox = new TextBox { Header = "New name", Text = currentName, MinWidth = 260 };
        var problemText = new TextBlock
        {
            Foreground = ValberaTheme.Brush("Warning", ActualTheme),
            Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"],
            TextWrapping = TextWrapping.Wrap,
            Visibility = Visibility.Collapsed,
        };
        var save = new Button { Content = "Save", Style = (Style)Application.Current.Resources["AccentButtonStyle"], IsEnabled = false };
        var cancel = new Button { Content = "Cancel" };
        nameBox.TextChanged += (_, _) =>
        {
            var problem = FilesWording.ValidateItemName(nameBox.Text);
            var changed = !string.Equals(nameBox.Text.Trim(), currentName, StringComparison.Ordinal);
            save.IsEnabled = problem is null && changed;
            problemText.Text = problem ?? "";
            problemText.Visibility = Show(problem is not null);
        };
        save.Click += async (_, _) =>
        {
            flyout.Hide();
            await currentFiles.RenameItemAsync(targetId, nameBox.Text);
        };
        cancel.Click += (_, _) => flyout.Hide();
        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = Space(2) };
        buttons.Children.Add(save);
        buttons.Children.Add(cancel);
        var panel = new StackPanel { Spacing = Space(2), MaxWidth = 340 };
        panel.Children.Add(nameBox);
        panel.Children.Add(problemText);
        panel.Children.Add(buttons);
        flyout.Content = panel;
        flyout.Opened += (_, _) =>
        {
            // Selecting all first means typing replaces the old name.
            nameBox.SelectAll();
            nameBox.Focus(FocusState.Programmatic);
        };
        flyout.ShowAt(anchor);
    }

    /// <summary>
    /// Combo entries follow the order of targets, so the selected index picks the destination's
    /// FolderId directly.
    /// </summary>
    private void ShowMoveFlyout(FrameworkElement anchor, FilesSession currentFiles, string targetId, IReadOnlyList<MoveDestination> targets)
    {
        var flyout = new Flyout();
        var combo = new ComboBox { Header = "Destination folder", MinWidth = 260, HorizontalAlignment = HorizontalAlignment.Stretch };
        foreach (var destination in targets)
        {
            combo.Items.Add(destination.Label);
        }
        combo.SelectedIndex = 0;
        var move = new Button { Content = "Move", Style = (Style)Application.Current.Resources["AccentButtonStyle"] };
        var cancel = new Button { Content = "Cancel" };
        move.Click += async (_, _) =>
        {
            var index = combo.SelectedIndex;
            // Guards against no selection (-1) or an index outside the captured list.
            if (index < 0 || index >= targets.Count)
            {
                return;
            }
            flyout.Hide();
            await currentFiles.MoveItemAsync(targetId, targets[index].FolderId);
        };
        cancel.Click += (_, _) => flyout.Hide();
        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = Space(2) };
        buttons.Children.Add(move);
        buttons.Children.Add(cancel);
        var panel = new StackPanel { Spacing = Space(3), MaxWidth = 340 };
        panel.Children.Add(combo);
        panel.Children.Add(buttons);
        flyout.Content = panel;
        flyout.ShowAt(anchor);
    }

    /// <summary>
    /// Asks for confirmation with text for a folder or a file; only the Delete button calls
    /// DeleteItemAsync.
    /// </summary>
    private void ShowDeleteFlyout(FrameworkElement anchor, FilesSession currentFiles, string targetId, bool isFolder)
    {
        var flyout = new Flyout();
        var delete = new Button { Content = "Delete" };
        delete.Click += async (_, _) =>
        {
            flyout.Hide();
            await currentFiles.DeleteItemAsync(targetId);
        };
        var cancel = new Button { Content = "Cancel" };
        cancel.Click += (_, _) => flyout.Hide();
        // Focus starts on Cancel, so a keystroke right after opening acts on Cancel rather than
        // Delete.
        flyout.Opened += (_, _) => cancel.Focus(FocusState.Programmatic);
        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = Space(2) };
        buttons.Children.Add(delete);
        buttons.Children.Add(cancel);
        var panel = new StackPanel { Spacing = Space(3), MaxWidth = 360 };
        panel.Children.Add(new TextBlock
        {
            Text = isFolder ? "Delete folder?" : "Delete file?",
            Style = (Style)Application.Current.Resources["BodyStrongTextBlockStyle"],
            TextWrapping = TextWrapping.Wrap,
        });
        panel.Children.Add(new TextBlock
        {
            Text = isFolder
                ? "Deleting hides this folder and everything inside it from the group's shared files and clears locally cached copies from this device. Metadata stays hidden in the group's log until the group's retention period expires, and members who already downloaded files keep their copies."
                : "Deleting hides this file from the group's shared files and clears its local cached copy from this device. Its metadata stays hidden in the group's log until the group's retention period expires, and members who already downloaded it keep their copy.",
            TextWrapping = TextWrapping.Wrap,
        });
        panel.Children.Add(buttons);
        flyout.Content = panel;
        flyout.ShowAt(anchor);
    }

    /// <summary>
    /// Ignores selections made by RenderCacheCap and any made when no session is shown.
    /// </summary>
    private void OnCacheCapSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (renderingCap || files is not { } currentFiles)
        {
            return;
        }
        var index = CacheCapBox.SelectedIndex;
        if (index < 0 || index >= FilesWording.CacheCapPresets.Count)
        {
            return;
        }
        var chosen = FilesWording.CacheCapPresets[index].MaxBytes;
        // Choosing the cap already in force is skipped only once the session has a cache reading;
        // before that, even the same value is sent.
        if (chosen == currentFiles.CacheCapBytes && currentFiles.HasCacheReading)
        {
            return;
        }
        currentFiles.SetCacheCap(chosen);
    }

    /// <summary>
    /// Offers a copy only for storage items, and only when the group is writable and the session is
    /// not busy; anything else is refused.
    /// </summary>
    private void OnFilesDragOver(object sender, DragEventArgs e)
    {
        if (chat is { CanWrite: true } && files is { IsBusy: false } &&
            e.DataView.Contains(Windows.ApplicationModel.DataTransfer.StandardDataFormats.StorageItems))
        {
            e.AcceptedOperation = Windows.ApplicationModel.DataTransfer.DataPackageOperation.Copy;
            return;
        }
        e.AcceptedOperation = Windows.ApplicationModel.DataTransfer.DataPackageOperation.None;
    }

    /// <summary>
    /// Repeats the drag-over checks because state may have changed between hover and drop. The
    /// deferral is held only while the items are read, and finally completes it on both the success
    /// path and the error path.
    /// </summary>
    private async void OnFilesDrop(object sender, DragEventArgs e)
    {
        if (chat is not { CanWrite: true } || files is not { IsBusy: false } currentFiles ||
            !e.DataView.Contains(Windows.ApplicationModel.DataTransfer.StandardDataFormats.StorageItems))
        {
            return;
        }
        var deferral = e.GetDeferral();
        IReadOnlyList<IStorageItem> items;
        try
        {
            items = await e.DataView.GetStorageItemsAsync();
        }
        catch (Exception exception)
        {
            // An error is reported only if the panel still shows the same session after the await.
            if (files == currentFiles)
            {
                currentFiles.ReportError(FilesWording.PickerError(exception, saving: false));
            }
            return;
        }
        finally
        {
            deferral.Complete();
        }
        // Uploads run one at a time. The loop stops once Show has switched sessions, and it skips
        // folders and items without a file path.
        foreach (var item in items)
        {
            if (files != currentFiles)
            {
                break;
            }
            if (item is StorageFile storageFile && !string.IsNullOrEmpty(storageFile.Path))
            {
                await currentFiles.UploadFileAsync(storageFile.Path, storageFile.Name);
            }
        }
    }

    /// <summary>
    /// Resets the shown value and clears the session's notice, so the same notice text can open the
    /// bar again later.
    /// </summary>
    private void OnNoticeBarClosed(InfoBar sender, InfoBarClosedEventArgs args)
    {
        shownNotice = null;
        files?.ClearNotice();
    }

    /// <summary>
    /// Resets the shown value and clears the session's error, so the same error text can open the
    /// bar again later.
    /// </summary>
    private void OnErrorBarClosed(InfoBar sender, InfoBarClosedEventArgs args)
    {
        shownError = null;
        files?.ClearError();
    }

    /// <summary>
    /// Card border for each folder or file row, with brushes for the given theme.
    /// </summary>
    private Border ItemCard(ElementTheme theme) => new()
    {
        Background = ValberaTheme.Brush("Surface", theme),
        BorderBrush = ValberaTheme.Brush("Border", theme),
        BorderThickness = new Thickness(1),
        CornerRadius = (CornerRadius)Application.Current.Resources["ValberaRadiusMd"],
        Padding = (Thickness)Application.Current.Resources["ValberaInset3"],
    };

    /// <summary>
    /// Secondary caption text that wraps, using brushes for the theme current when it is built.
    /// </summary>
    private TextBlock Caption(string text) => new()
    {
        Text = text,
        Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"],
        Foreground = ValberaTheme.Brush("TextSecondary", ActualTheme),
        TextWrapping = TextWrapping.Wrap,
    };

    /// <summary>
    /// Reads the spacing resource named after the step, so Space(2) reads "ValberaSpace2"; the resource
    /// must hold a double or the cast throws.
    /// </summary>
    private static double Space(int step) => (double)Application.Current.Resources[$"ValberaSpace{step}"];

    /// <summary>
    /// An overload of Show that takes a bool and maps true to Visible and false to Collapsed.
    /// </summary>
    private static Visibility Show(bool visible) => visible ? Visibility.Visible : Visibility.Collapsed;
}

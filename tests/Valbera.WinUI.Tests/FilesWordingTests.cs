using Valbera;
using Xunit;

public class FilesWordingTests
{
    // Creating a folder, renaming and uploading (FilesSession) refuse a name that is blank, a dot name or a path.
    [Theory]
    [InlineData("report.pdf", true)]
    [InlineData("  ", false)]
    [InlineData("..", false)]
    [InlineData("a/b", false)]
    [InlineData("a\\b", false)]
    public void ItemNamesAreCheckedBeforeTheCoreIsAsked(string name, bool usable)
    {
        Assert.Equal(usable, FilesWording.ValidateItemName(name) is null);
    }

    // The save picker (FileTransferUi) offers the extension with its dot, or none.
    [Fact]
    public void SavePickerNameSplitsOffTheExtension()
    {
        Assert.Equal(("report", ".pdf"), FilesWording.SplitExportPickerName("report.pdf"));
        Assert.Equal(("README", (string?)null), FilesWording.SplitExportPickerName("README"));
        Assert.Equal((".profile", (string?)null), FilesWording.SplitExportPickerName(".profile"));
    }

    // A file or folder row (FilesPanel) offers rename, move and delete to its author and to an
    // admin, and to nobody where the group can't be written to.
    [Theory]
    [InlineData(true, false, true, true)]
    [InlineData(false, true, true, true)]
    [InlineData(false, false, true, false)]
    [InlineData(true, true, false, false)]
    public void ItemsAreManagedByTheirAuthorOrAnAdminWhereTheGroupIsWritable(bool fromMe, bool isAdmin, bool canWrite, bool manages)
    {
        Assert.Equal(manages, FilesWording.CanManageItem(fromMe, isAdmin, canWrite));
    }

    // The cache limit box (FilesPanel) selects the preset that is the limit, none for another
    // limit; its meter shows only under a limit and never past full.
    [Fact]
    public void CacheLimitPicksItsPresetAndTheMeterStaysWithinFull()
    {
        var oneGb = FilesWording.CacheCapPresets.First(p => p.MaxBytes == 1UL << 30);
        Assert.Equal(oneGb, FilesWording.CacheCapPresets[FilesWording.CacheCapPresetIndex(1UL << 30)]);
        Assert.Equal(0, FilesWording.CacheCapPresetIndex(null));
        Assert.Equal(-1, FilesWording.CacheCapPresetIndex(12345));

        Assert.Null(FilesWording.CacheMeterPercent(500, null));
        Assert.Equal(50, FilesWording.CacheMeterPercent(512, 1024));
        Assert.Equal(100, FilesWording.CacheMeterPercent(4096, 1024));
    }
}

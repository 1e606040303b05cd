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
}

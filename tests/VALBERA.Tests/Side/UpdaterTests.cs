using System.IO;
using App.Updater;
using Xunit;

namespace VALBERA.Tests.Side
{
    public class UpdaterTests
    {
        // The application update copies the package's Application folder into the backup slot.
        [Fact]
        public void TheApplicationFolderIsCopiedWholeIntoTheSlot()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string source = Path.Combine(root, "Application");
            string slot = Path.Combine(root, "boot_b");
            try
            {
                Directory.CreateDirectory(Path.Combine(source, "Apps"));
                File.WriteAllText(Path.Combine(source, "VALBERA.exe"), "new");
                File.WriteAllText(Path.Combine(source, "Apps", "VALBERA.App.Task.dll"), "app");
                File.SetAttributes(Path.Combine(source, "VALBERA.exe"), FileAttributes.ReadOnly);
                Directory.CreateDirectory(slot);
                File.WriteAllText(Path.Combine(slot, "VALBERA.exe"), "old");

                DirectoryEx.Copy(source, slot);

                Assert.Equal("new", File.ReadAllText(Path.Combine(slot, "VALBERA.exe")));
                Assert.Equal("app", File.ReadAllText(Path.Combine(slot, "Apps", "VALBERA.App.Task.dll")));
            }
            finally { Directory.Delete(root, true); }
        }
    }
}

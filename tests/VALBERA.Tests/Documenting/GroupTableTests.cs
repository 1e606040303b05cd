using System;
using System.IO;
using VALBERA.Documenting;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Helper;
using Xunit;

namespace VALBERA.Tests.Documenting
{
    public class GroupTableTests
    {
        [Fact]
        public void AGroupSavedToTaskDataIsReadBackUnderItsParent()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db");
            TSQLiteHelper.DataBasePath = file;
            try
            {
                TGroup parent = new TGroup("Plant A", 1, TGroup.RootGroup.ID);
                GroupTable.Add(parent);
                TGroup child = new TGroup("Line 2", 2, parent.ID);
                GroupTable.Add(child);
                child.Name = "Line 3";
                GroupTable.Update(child);

                Assert.Equal(1, GroupTable.GetCountByParentID(TGroup.RootGroup.ID));
                TGroup read = GroupTable.LoadGroups(parent.ID, 0, 10)[0];
                Assert.Equal(child.ID, read.ID);
                Assert.Equal("Line 3", read.Name);
                Assert.Equal(child.CreationTime, read.CreationTime);

                GroupTable.Delete(child.ID);
                Assert.False(GroupTable.IsGuidExit(child.ID));
                Assert.Null(GroupTable.LoadGroup(child.ID));
            }
            finally
            {
                TSQLiteHelper.Close();
                File.Delete(file);
            }
        }
    }
}

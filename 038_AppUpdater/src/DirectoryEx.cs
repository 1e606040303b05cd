using System.IO;


namespace App.Updater
{
    #region copy directory

    public class DirectoryEx
	{
		/// <summary>
		/// Directory.Copy()
		/// </summary>
        public static void Copy(string sourcePath, string destPath)
        {
			//添加分隔符 
			if (destPath[destPath.Length - 1] != Path.DirectorySeparatorChar)
			{
				// The trailing separator lets file and folder names be appended by plain
				// concatenation below. An empty destPath throws here, before anything is copied.
				destPath = destPath + Path.DirectorySeparatorChar;
			}
			//判断目录是否存在 
			if (!Directory.Exists(destPath))
			{
				Directory.CreateDirectory(destPath);
			} 

            string[] fileList = Directory.GetFileSystemEntries(sourcePath); 
            foreach (string file in fileList)
            { 
                //If directory
                if (Directory.Exists(file))
                {
                    // Subfolders are copied recursively under the same name in destPath.
                    Copy(file, destPath + Path.GetFileName(file)); 
                } 
                //If file
                else
                {
					// A failure on one file is passed on to the caller, and the remaining
					// entries are not copied.
					try
					{
						FileInfo thisFile = new FileInfo(file);
						//去掉只读属性 
						if ((thisFile.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
						{
							// The attribute is cleared on the source file. File.Copy carries
							// attributes over, so the copy is not read-only either.
							thisFile.Attributes = thisFile.Attributes & ~FileAttributes.ReadOnly;
						}
						File.Copy(file, destPath + Path.GetFileName(file), true); 
					}
					catch
					{
						throw;
					}
                }
            }
        }
    }

	#endregion
}

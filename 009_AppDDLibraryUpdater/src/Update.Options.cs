/*
 * Holds the source-to-target folder mappings read from Update.ini and walked by the copy thread.
 */
using System.Collections.Generic;

namespace App.DDLibraryUpdater
{
    public class UpdateOptions
    {

        private List<FileExtractMap> _FileExtractMap;
        public List<FileExtractMap> FileExtractMap
        {
            get { return _FileExtractMap; }
            set { _FileExtractMap = value; }
        }
    
    }
}

/*
 * Contract for a data-manager view: display name, images, visibility and index, plus stored
 * results that are counted, read in pages and deleted one at a time or all together.
 */
using System.Collections.Generic;
using System.Drawing;

namespace VALBERA.Core.DataManager
{
    public interface IDataView
    {
        bool DMVisible { get;}
        string DMName { get; }
        Image DMImage { get; }
        Image DMActiveImage { get; }
        int DM_Max { get; }
        string ProgressText { get; }
        int DMIndex { get; set; }

        void DMShow();
        int GetResultCount();
        List<string> GetResultInfos(int start, int count);
        bool DeleteResult(string name);
        bool DeleteAllResult();
    }
}

/*
 * Connects an edit-display node in the draw tree to its native item handle and hands edit actions
 * and list queries to the native interfaces. Each native-backed method first fetches the handle
 * with GetItem; when the handle is zero it skips the native call and returns FAILURE, a null list
 * or false. The pre- and post-edit actions set IsInAction to true only while the native call runs.
 * FillSelf just records a nonzero symbol ID and reports 1.
 */
using System;
using System.Collections.Generic;
using SDCModule.SDCDataExchange;
namespace SDCModule.SDCDrawClass
{
    public class SDCDrawEditDisplay : SDCDrawBase
    {
        
        
        /// <summary>
        /// Passes the mds_edDisp drawing style to the base constructor, together with the parent
        /// node.
        /// </summary>
        public SDCDrawEditDisplay(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_edDisp, parentDrawBase)
        {
        }
        
        #region EditDisplay overrides
        
        public override RETURNCODE DoPreEditActions()
        {
            IntPtr hEditDispItem = GetItem();
            RETURNCODE rc = RETURNCODE.FAILURE;
            
            if (hEditDispItem != IntPtr.Zero)
            {
                // The flag is cleared right after the native call, so it reads true only while
                // that call is in progress.
                IsInAction = true;
                rc = SDChCitemBaseInterface.SDChCitemBaseDoPreEditActions(hEditDispItem);
                IsInAction = false;
            }

            return rc;
        }
        
        public override RETURNCODE DoPostEditActions()
        {
            IntPtr hEditDispItem = GetItem();

            RETURNCODE rc = RETURNCODE.FAILURE;
            
            if (hEditDispItem != IntPtr.Zero)
            {
                IsInAction = true;
                rc = SDChCitemBaseInterface.SDChCitemBaseDoPostEditActions(hEditDispItem);
                IsInAction = false;
            }
            return rc;
        }

    
        public RETURNCODE GetEditList(out List<IntPtr> editList)
        {
            IntPtr hEditDispItem = GetItem();

            RETURNCODE rc = RETURNCODE.FAILURE;
            // The out list must be assigned on every path, so a zero handle yields a null list
            // along with FAILURE.
            editList = null;

            if (hEditDispItem != IntPtr.Zero)
            {

                rc = SDChCeditDisplayInterface.hCeditDisplayAquireEditList(hEditDispItem, out editList);
            }
            
            return rc;
        }

        
        public RETURNCODE GetDisplayList(out List<IntPtr>  displayList)
        {
            IntPtr hEditDispItem = GetItem();

            RETURNCODE rc = RETURNCODE.FAILURE;
            displayList = null;

            if (hEditDispItem != IntPtr.Zero)
            {
                rc = SDChCeditDisplayInterface.hCeditDisplayAquireDisplayList(hEditDispItem, out displayList); 

            }
            
            return rc;
        }
    

        public override int FillSelf(uint selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            // A zero ID leaves the current SymbolID in place rather than clearing it.
            if (selfSymbolID != 0)
            {
                SymbolID = selfSymbolID;
            }
                       
            return 1;
        }
        
        public override void StaleDynamics()
        {
            
         }

        public override bool IsDataBaseDisplayValueChanged()
        {
            IntPtr hEditDispItem = GetItem();

            
            if (hEditDispItem != IntPtr.Zero)
            {
                // The changed query runs only for items whose native type is iT_EditDisplay; items
                // of any other type fall through to false.
                if (SDChCitemBaseInterface.SDChCitemBaseGetType(hEditDispItem) == itemType.iT_EditDisplay)
                {
                    return SDChCeditDisplayInterface.SDChCeditDisplayIsChanged(hEditDispItem);
                }
            }

            return false;    
        }
        #endregion
    }
}

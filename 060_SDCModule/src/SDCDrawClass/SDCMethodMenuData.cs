using System;
using System.Collections.Generic;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// The menu a running DD method shows (ConstructMethodMenuSyncEvent hands its engine data
    /// over): a dialog of the engine's menu tree, whose items fill the list as a dialog's do,
    /// and whose choices and chosen one travel as a method dialog's combo data
    /// (SDCMethodDialogData) through the exchange data the engine gives with it.
    /// </summary>
    public class SDCMethodMenuData : SDCDrawDialog
    {
        private readonly IntPtr methodMenu;
        private readonly SDCMethodDialogData dialogData;

        public SDCMethodMenuData(IntPtr methodMenuData)
            : base(null)
        {
            methodMenu = methodMenuData;
            dialogData = new SDCMethodDialogData(methodMenuData);
        }

        /// <summary>Takes the engine's show and input data; false when either is missing.</summary>
        public bool SetExchangeData(IntPtr showData, IntPtr userInputData)
        {
            return dialogData.SetExchangeData(showData, userInputData);
        }

        /// <summary>Takes the symbol (and item) of the menu from its engine data.</summary>
        public void SetSymbolID()
        {
            FillRelative(methodMenu);
        }

        /// <summary>The choices' texts in order.</summary>
        public RETURNCODE GetComboList(out List<string> comboList)
        {
            List<int> values;
            return dialogData.GetComboList(out comboList, out values);
        }

        /// <summary>Gives the engine the choice tapped (its index; -1 for none) and goes on with the method.</summary>
        public void SetClickedButton(int index)
        {
            if (dialogData.ValidateAndUpdateComboBoxValue(index))
                dialogData.OnNextButton();
        }
    }
}

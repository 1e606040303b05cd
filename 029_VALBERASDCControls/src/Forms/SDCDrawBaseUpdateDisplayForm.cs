/*
 * Adds update handling to the display form. A variable item's symbol is put in updateSymbolList.
 * SDCUpdateHelper moves each notification onto the UI thread and calls Update, which does nothing
 * here and is meant to be overridden.
 */
using System;
using System.Windows.Forms;
using SelreFen.IO.Log;
using VALBERA.Windows.Forms;
using SDCModule;
using SDCModule.SDCDrawClass;
using System.ComponentModel;
using SelreFen.OS;
namespace VALBERA.SDCControls.Forms
{
    public class SDCDrawBaseUpdateDisplayForm:SDCDrawBaseDisplayForm
    {
        protected SDCDrawBaseUpdateDisplayForm() : base() { }
        public SDCDrawBaseUpdateDisplayForm(SDCDrawBase mainDDItem)
            : base(mainDDItem)
        {
            if (mainDrawData != null)
            {
                if (mainDrawData.IsVariable())
                {
                    // Only variable items are registered.
                    this.updateSymbolList.Add(mainDrawData.GetItem());
                }
            }
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);


        }


        /// <summary>
        /// The Event update handler
        /// it will updated the data reference which have called
        /// </summary>
        protected bool SDCUpdateHelper(UpdateType updateType, Int32 symbolID)
        {
            // Off the UI thread, BeginInvoke queues the call and returns at once. On the UI
            // thread, Invoke runs it before returning.
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)delegate
                {
                    this.Update(updateType, symbolID);
                });
            }
            else
            {
                this.Invoke((MethodInvoker)delegate
                {
                    this.Update(updateType, symbolID);
                });
            }


            // Always returns false, whatever Update returns.
            return false;
        }
        /// <summary>
        /// The update event when the sdc received the notify from the desired symbol
        /// </summary>
        protected virtual bool Update(UpdateType updateType, Int32 symbolID)
        {
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            base.Dispose(disposing);
        }

        #region dispose & helper
        /// <summary>
        /// This nested delegate takes precedence over System.Windows.Forms.MethodInvoker inside
        /// this class, so the casts above refer to it.
        /// </summary>
        public delegate void MethodInvoker();
        #endregion
    }
}

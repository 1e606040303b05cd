using System;
using System.Threading;
using System.Windows.Forms;

namespace VALBERA.UI.Components.PopupForms
{
    /// <summary>
    /// A message shown while a piece of work runs: Show puts up a splashing popup with the text,
    /// runs the work on a worker thread, keeps the screen alive meanwhile, closes the popup and
    /// returns what the work returned (Abort when it threw).
    /// </summary>
    public class IWaitingMessageBox
    {
        private IWaitingMessageBox()
        {
        }

        public static DialogResult Show(string text, string caption, Func<IWaitingMessageBox, DialogResult> work)
        {
            Guid id = GlobalPopupManager.ShowSplashingPopup(text, caption);
            IWaitingMessageBox box = new IWaitingMessageBox();
            DialogResult result = DialogResult.Abort;
            Thread worker = new Thread(delegate ()
            {
                try
                {
                    result = work(box);
                }
                catch (Exception)
                {
                    result = DialogResult.Abort;
                }
            });
            worker.IsBackground = true;
            worker.Start();
            while (!worker.Join(50))
                Application.DoEvents();
            GlobalPopupManager.CloseSplashingPopup(id);
            return result;
        }
    }
}

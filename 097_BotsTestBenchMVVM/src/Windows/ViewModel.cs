using System;
using System.Windows;
using System.Xml.Serialization;
using Bots.TestBench.MVVM.Windows.UI;

namespace Bots.TestBench.MVVM.Windows.Mvvm
{
    /// <summary>
    /// Base of the dialogs' view models. Its imports ([Import] IUIVisualizer) are filled from the
    /// catalogue of the running program when it is made; RaiseCloseRequest closes the window that
    /// shows it with that dialog result.
    /// </summary>
    [Serializable]
    public abstract class ViewModel : SimpleViewModel
    {
        [field: NonSerialized]
        public event EventHandler<CloseRequestEventArgs> CloseRequest;

        protected ViewModel()
        {
            ViewModelRepository.SatisfyImports(this);
        }

        /// <summary>
        /// The window that shows this view model, set by the visualizer; null until then.
        /// </summary>
        [XmlIgnore]
        public Window BindingWin { get; set; }

        protected void RaiseCloseRequest(bool? dialogResult)
        {
            EventHandler<CloseRequestEventArgs> handler = CloseRequest;
            if (handler != null)
            {
                handler(this, new CloseRequestEventArgs(dialogResult));
            }
        }

        /// <summary>
        /// Runs the action on the UI thread, at once when already there.
        /// </summary>
        protected void DispatcherInvoke(Action action)
        {
            var dispatcher = Application.Current != null ? Application.Current.Dispatcher : null;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }

    /// <summary>
    /// Marks a view model under its name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExportViewModelAttribute : Attribute
    {
        public ExportViewModelAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class CloseRequestEventArgs : EventArgs
    {
        public CloseRequestEventArgs(bool? dialogResult)
        {
            DialogResult = dialogResult;
        }

        public bool? DialogResult { get; private set; }
    }
}

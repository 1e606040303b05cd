using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Windows;
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;

namespace Bots.TestBench.MVVM.Windows.UI
{
    /// <summary>
    /// Marks a window that the visualizer shows under the key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExportUIVisualizerAttribute : Attribute
    {
        public ExportUIVisualizerAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }

    /// <summary>
    /// Finds the window exported under a key in the entry assembly, binds the view model to it
    /// and shows it modally; the view model's close request sets the dialog result.
    /// </summary>
    [Export(typeof(IUIVisualizer))]
    public class UIVisualizer : IUIVisualizer
    {
        public bool? ShowDialog(string key, object state)
        {
            Type windowType = FindWindowType(key);
            if (windowType == null)
            {
                throw new ArgumentException("No window is exported under " + key, "key");
            }
            var window = (Window)Activator.CreateInstance(windowType);
            window.DataContext = state;
            if (Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow != window && Application.Current.MainWindow.IsLoaded)
            {
                window.Owner = Application.Current.MainWindow;
            }
            var viewModel = state as ViewModel;
            EventHandler<CloseRequestEventArgs> onClose = (s, e) => window.DialogResult = e.DialogResult;
            if (viewModel != null)
            {
                viewModel.BindingWin = window;
                viewModel.CloseRequest += onClose;
            }
            try
            {
                return window.ShowDialog();
            }
            finally
            {
                if (viewModel != null)
                {
                    viewModel.CloseRequest -= onClose;
                }
            }
        }

        private static Type FindWindowType(string key)
        {
            Assembly entry = Assembly.GetEntryAssembly();
            var assemblies = entry == null ? AppDomain.CurrentDomain.GetAssemblies() : new[] { entry }.Concat(AppDomain.CurrentDomain.GetAssemblies());
            foreach (Assembly assembly in assemblies.Distinct())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                Type found = types.FirstOrDefault(t => typeof(Window).IsAssignableFrom(t)
                    && t.GetCustomAttributes(typeof(ExportUIVisualizerAttribute), false).Cast<ExportUIVisualizerAttribute>().Any(a => a.Key == key));
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The MEF container that fills the view models' imports: this assembly's parts (the
    /// visualizer) plus those of the entry assembly.
    /// </summary>
    public static class ViewModelRepository
    {
        private static CompositionContainer container;
        private static readonly object sync = new object();

        public static void SatisfyImports(object part)
        {
            lock (sync)
            {
                if (container == null)
                {
                    var catalog = new AggregateCatalog(new AssemblyCatalog(typeof(UIVisualizer).Assembly));
                    Assembly entry = Assembly.GetEntryAssembly();
                    if (entry != null && entry != typeof(UIVisualizer).Assembly)
                    {
                        catalog.Catalogs.Add(new AssemblyCatalog(entry));
                    }
                    container = new CompositionContainer(catalog);
                }
                container.SatisfyImportsOnce(part);
            }
        }
    }
}

using System.Drawing;

using SelreFen.Application.Core;

namespace VALBERA.App.Base
{
    /// <summary>
    /// Base of every app in Apps\VALBERA.App.&lt;Name&gt;.dll. Applications creates one instance of
    /// each non-abstract subclass it finds there.
    /// </summary>
    public abstract class ApplicationBase : IApplication
    {
        private Image _appImage = null;
        private Image _appActiveImage = null;

        public abstract string AppName { get; }

        public virtual Image AppImage
        {
            get { return _appImage; }
            set { _appImage = value; }
        }

        public virtual Image AppActiveImage
        {
            get { return _appActiveImage; }
            set { _appActiveImage = value; }
        }

        public abstract void Open();

        /// <summary>
        /// Restores the app's own settings for a factory reset of the given role; nothing by
        /// default.
        /// </summary>
        public virtual void FactoryRestore(Roles role)
        {
        }
    }
}

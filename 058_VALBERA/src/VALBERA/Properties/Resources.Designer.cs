using System.Resources;
using System.Reflection;
using System.Globalization;
using System.ComponentModel;
namespace VALBERA.Properties{
    [ global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute(), EditorBrowsable(EditorBrowsableState.Advanced)]
    internal class Resources{
        static ResourceManager _resMgr;
        static CultureInfo _resCulture;
        internal Resources() {
        }
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
            public static System.Resources.ResourceManager ResourceManager 
            {
                get {
                    if ((_resMgr == null)) {
                        System.Resources.ResourceManager temp = new System.Resources.ResourceManager("VALBERA.Properties.Resources", typeof(Resources).Assembly);
                        _resMgr = temp;
                    }
                    return _resMgr;
                }
            }

            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
            public static global::System.Globalization.CultureInfo Culture 
            {
                get { return _resCulture; }
                set { _resCulture = value; }
            }

    }
}

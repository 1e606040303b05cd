namespace VALBERA.UI.HART.Properties {
    #pragma warning disable 1591
    internal class Resources {
        
        private static global::System.Resources.ResourceManager _resMgr;
        
        private static global::System.Globalization.CultureInfo _resCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(_resMgr, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VALBERA.UI.HART.Properties.Resources", typeof(Resources).Assembly);
                    _resMgr = temp;
                }
                return _resMgr;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get {
                return _resCulture;
            }
            set {
                _resCulture = value;
            }
        }
    }
}

using System;

namespace VALBERA.App.MultiChannelController.View
{
    /// <summary>
    /// The multi-channel screens' title bar: the common title bar, styled by this app's
    /// TitleBarStyle, with a third button (RightFirstButton) beside the right one when asked.
    /// </summary>
    public class ucThreeButtonBar : VALBERA.UI.Components.ucTitleBar
    {
        private TitleBarStyle _style = TitleBarStyle.Back;

        public ucThreeButtonBar()
            : this(false)
        {
        }

        public ucThreeButtonBar(bool showThreeButton)
        {
            IsShowThreeButton = showThreeButton;
        }

        /// <summary>
        /// The app's style; the bar takes the common style of the same name.
        /// </summary>
        public new TitleBarStyle Style
        {
            get { return _style; }
            set
            {
                _style = value;
                base.Style = (VALBERA.UI.Components.TitleBarStyle)Enum.Parse(typeof(VALBERA.UI.Components.TitleBarStyle), value.ToString());
            }
        }
    }
}

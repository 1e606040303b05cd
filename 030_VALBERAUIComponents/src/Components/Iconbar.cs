using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Module.Base;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.Components
{
    /// <summary>
    /// The row of indicators beside a measured value: the icon of each channel feature that is
    /// running (filter, tare, scale), left to right in that order.
    /// </summary>
    public class Iconbar : ucUserControl
    {
        private static readonly FeatureType[] Order = { FeatureType.Filtering, FeatureType.Tare, FeatureType.Scale };

        private readonly List<FeatureType> _running = new List<FeatureType>();

        /// <summary>
        /// Shows or hides the feature's icon as it starts or stops.
        /// </summary>
        public void OnChannelFeatureStateChanged(FeatureType item, bool isRunning)
        {
            bool shown = _running.Contains(item);
            if (isRunning && !shown)
                _running.Add(item);
            else if (!isRunning && shown)
                _running.Remove(item);
            else
                return;
            Invalidate();
        }

        private static Image IconOf(FeatureType item)
        {
            switch (item)
            {
                case FeatureType.Filtering: return ImagesManager.ChannelIndicators.Filter;
                case FeatureType.Tare: return ImagesManager.ChannelIndicators.Tare;
                case FeatureType.Scale: return ImagesManager.ChannelIndicators.Scale;
                default: return null;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int x = 0;
            foreach (FeatureType item in Order)
            {
                Image icon = _running.Contains(item) ? IconOf(item) : null;
                if (icon == null)
                    continue;
                e.Graphics.DrawImage(icon, x, (Height - icon.Height) / 2, icon.Width, icon.Height);
                x += icon.Width + 2;
            }
        }
    }
}

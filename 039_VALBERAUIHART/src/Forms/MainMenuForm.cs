using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HARTDD;
using VALBERA.FieldBus.HARTDD.Parser.Common;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Hart;
using SelreFen.OS;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.HART.Service;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.HART
{
    /// <summary>
    /// The menu of the connected HART device as its device description (DD) gives it; the
    /// calibrator's HART menu item opens it by its name through HartFormManager. The title is the
    /// device's tag; the rows are the entries of a menu, drawn by HartUIHelper: a submenu opens on
    /// the same screen and back returns one level; a parameter shows its value, read from the
    /// device when the menu shows (the dynamic ones again every second, off the screen's
    /// thread). The rows of the process
    /// menu (ProcessMenu) choose what the HART channel shows; in the service menu (ServiceMenu)
    /// LRV and URV open the rerange of that end (ReRangeService) and the sensor trim points the
    /// trim at that point (SensorTrimProceed, closed once the device took the point).
    /// </summary>
    public class MainMenuForm : ucForm
    {
        private const int RowHeight = 70;
        private const string ProcessMenuName = "ProcessMenu";
        private const string ServiceMenuName = "ServiceMenu";

        private ucTitleBar titleBar;
        private Panel listPanel;
        private System.Threading.Timer refreshTimer;
        private int refreshing;
        private volatile HartMenu shownMenu;
        private readonly Stack<HartMenu> levels = new Stack<HartMenu>();
        private readonly HartDDDevice device;

        public MainMenuForm()
        {
            InitializeComponent();
            device = HartService.Entity.HART.OnlineHartDDDevice;
            // Back returns one level; only the top level's back closes the screen.
            titleBar.LeftButton.DialogResult = DialogResult.None;
            titleBar.LeftButton.Tapped += new EventHandler(LeftButton_Tapped);
            if (device != null)
            {
                Param tag = device.FindParam("Tag");
                if (tag != null && !tag.IsGood && tag.ReadCommand != null)
                    device.SendCommand(tag.ReadCommand);
                titleBar.Title = tag != null && tag.IsGood && tag.ToString().Length > 0 ? tag.ToString() : device.DeviceType;
                if (device.Menu != null)
                    ShowMenu(device.Menu);
            }
            refreshTimer = new System.Threading.Timer(RefreshDynamicParams, null, 1000, 1000);
        }

        /// <summary>The menu shown.</summary>
        public HartMenu CurrentMenu
        {
            get { return levels.Count > 0 ? levels.Peek() : null; }
        }

        private void ShowMenu(HartMenu menu)
        {
            levels.Push(menu);
            shownMenu = menu;
            ReadParams(menu, false);
            listPanel.SuspendLayout();
            listPanel.Controls.Clear();
            int width = listPanel.Width - (menu.Children.Count * RowHeight > listPanel.Height ? SystemInformation.VerticalScrollBarWidth : 0);
            bool valuesToChoose = menu.Name == ProcessMenuName || menu.Name == ServiceMenuName;
            for (int i = 0; i < menu.Children.Count; i++)
            {
                ucListItem item = new ucListItem();
                item.Bounds = new Rectangle(0, i * RowHeight, width, RowHeight);
                // HartUIHelper draws the values of these rows in white.
                if (valuesToChoose)
                    item.BackColor = ThemesManager.Theme.DarkLineClr;
                item.BindingObject = menu.Children[i];
                item.Tag = ValueText(menu.Children[i].Param);
                item.OnDrawItem += new ucListItem.OnDrawItemHandler(item_OnDrawItem);
                item.Tapped += new EventHandler(item_Tapped);
                listPanel.Controls.Add(item);
            }
            listPanel.ResumeLayout();
        }

        /// <summary>
        /// Reads the menu's parameters from the device: those not read yet, or with onlyDynamic
        /// the dynamic ones; each command once.
        /// </summary>
        private void ReadParams(HartMenu menu, bool onlyDynamic)
        {
            List<HARTCommand> sent = new List<HARTCommand>();
            foreach (HartMenu child in menu.Children)
            {
                Param param = child.Param;
                if (child.Type != MenuType.Param || param == null || param.ReadCommand == null || sent.Contains(param.ReadCommand))
                    continue;
                if (onlyDynamic ? param.Store != StoreType.Dynamic : param.IsGood)
                    continue;
                sent.Add(param.ReadCommand);
                device.SendCommand(param.ReadCommand);
            }
        }

        private static string LabelOf(HartMenu entry)
        {
            return HartUtils.GetDDLabel(string.IsNullOrEmpty(entry.Label) ? entry.Name : entry.Label);
        }

        private static string ValueText(Param param)
        {
            if (param == null || !param.IsGood)
                return "-----";
            if (param.DataType == ParamDataType.Float)
                return param.ToString("0.####", CultureInfo.InvariantCulture);
            return HartUtils.GetDDLabel(param.ToString());
        }

        /// <summary>The process item a parameter of the process menu is, or null.</summary>
        private static HartProcessItem? ProcessItemOf(Param param)
        {
            switch (param == null ? string.Empty : param.Name)
            {
                case "PV": return HartProcessItem.PV;
                case "SV": return HartProcessItem.SV;
                case "TV": return HartProcessItem.TV;
                case "FV":
                case "QV": return HartProcessItem.FV;
                case "LoopCurrent": return HartProcessItem.LoopCurrent;
                case "PercentRange": return HartProcessItem.PercentOfRange;
                default: return null;
            }
        }

        private void item_OnDrawItem(ucListItem item, Graphics g)
        {
            HartMenu entry = (HartMenu)item.BindingObject;
            Rectangle rect = new Rectangle(0, 0, item.Width, item.Height);
            if (entry.Type == MenuType.Menu)
            {
                HartUIHelper.DrawNormalItem(g, rect, LabelOf(entry), null, null, null, true, false, true);
                return;
            }
            HartProcessItem? processItem = ProcessItemOf(entry.Param);
            if (CurrentMenu != null && CurrentMenu.Name == ProcessMenuName && processItem.HasValue)
            {
                string unit = processItem == HartProcessItem.PV ? HartService.Entity.PVUnit.Name : processItem == HartProcessItem.LoopCurrent ? "mA" : "%";
                HartUIHelper.DrawProcessItem(g, rect, LabelOf(entry), null, unit, ValueText(entry.Param), HartService.Entity.ProccessItem == processItem.Value, true);
                return;
            }
            bool canEdit = CurrentMenu != null && CurrentMenu.Name == ServiceMenuName;
            HartUIHelper.DrawNormalItem(g, rect, LabelOf(entry), null, null, ValueText(entry.Param), canEdit, entry.Param != null && entry.Param.Store == StoreType.Dynamic, true);
        }

        private void item_Tapped(object sender, EventArgs e)
        {
            HartMenu entry = (HartMenu)((ucListItem)sender).BindingObject;
            if (entry.Type == MenuType.Menu)
            {
                ShowMenu(entry);
                return;
            }
            HartProcessItem? processItem = ProcessItemOf(entry.Param);
            if (CurrentMenu.Name == ProcessMenuName && processItem.HasValue)
                HartService.Entity.SetProccessItem(processItem.Value);
            else if (CurrentMenu.Name == ServiceMenuName)
                OpenService(entry);
            listPanel.Invalidate(true);
        }

        /// <summary>The rerange of an end of the range, or the sensor trim at a trim point.</summary>
        private void OpenService(HartMenu entry)
        {
            switch (entry.Param.Name)
            {
                case "LRV":
                case "URV":
                    using (ReRangeService form = new ReRangeService(entry.Param.Name == "URV", ElectricityM.Entity.HARTChannel, HartUIHelper.SelectPressureModules()))
                    {
                        if (form.InitialForm())
                            form.ShowDialog();
                    }
                    break;
                case "LowTrimPoint":
                case "HighTrimPoint":
                    using (SensorTrimProceed form = new SensorTrimProceed(entry.Param.Name == "HighTrimPoint" ? TrimType.High_Trim : TrimType.Low_Trim, ElectricityM.Entity.HARTChannel))
                    {
                        form.Title = LabelOf(entry);
                        form.RefChannel = HartUIHelper.SelectPressureModules();
                        if (!form.InitialForm())
                            break;
                        // The trim screen has no way back of its own: it closes once the device
                        // took its trim point.
                        Param trimPoint = entry.Param;
                        OnParamChangedEventHandler written = (sender, param) =>
                        {
                            if (param == trimPoint)
                                form.UIThread(() => form.DialogResult = DialogResult.OK, () => { });
                        };
                        device.OnParamChanged += written;
                        try
                        {
                            form.ShowDialog();
                        }
                        finally
                        {
                            device.OnParamChanged -= written;
                        }
                    }
                    break;
                default:
                    return;
            }
            // What the screen wrote is read back.
            foreach (HartMenu child in CurrentMenu.Children)
            {
                if (child.Param != null && child.Param.ReadCommand != null)
                    child.Param.Status = ParamStatus.Bad;
            }
            ReadParams(CurrentMenu, false);
        }

        /// <summary>
        /// Reads the shown menu's dynamic parameters again and redraws the rows whose value text
        /// changed.
        /// </summary>
        private void RefreshDynamicParams(object state)
        {
            HartMenu menu = shownMenu;
            if (device == null || menu == null || HartService.Entity.HART.OnlineHartDDDevice != device || Interlocked.Exchange(ref refreshing, 1) == 1)
                return;
            try
            {
                ReadParams(menu, true);
                this.UIThread(() =>
                {
                    foreach (Control control in listPanel.Controls)
                    {
                        ucListItem item = control as ucListItem;
                        HartMenu entry = item == null ? null : item.BindingObject as HartMenu;
                        if (entry == null || entry.Param == null)
                            continue;
                        string text = ValueText(entry.Param);
                        if (text != (string)item.Tag)
                        {
                            item.Tag = text;
                            item.Invalidate();
                        }
                    }
                }, () => { });
            }
            finally
            {
                refreshing = 0;
            }
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            levels.Pop();
            if (levels.Count == 0)
            {
                DialogResult = DialogResult.Cancel;
                return;
            }
            ShowMenu(levels.Pop());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && refreshTimer != null)
                refreshTimer.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.listPanel = new Panel();
            this.SuspendLayout();
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.Back;
            this.titleBar.LocalizableTitleKeyword = "HART";
            this.listPanel.AutoScroll = true;
            this.listPanel.Bounds = new Rectangle(0, 120, 480, 680);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.listPanel);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "MainMenuForm";
            this.Text = "MainMenuForm";
            this.ResumeLayout(false);
        }
    }
}

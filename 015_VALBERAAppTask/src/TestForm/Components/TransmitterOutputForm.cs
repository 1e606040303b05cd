/*
 * Shows a full-screen picker for how a transmitter's output is to be read, and reports the pick
 * through Output, TransmitterType, ProcessType and IsRangeCustom. The constructors stack two pages
 * under the title bar. Page one holds a button for each analog range plus a Custom button. Page
 * two holds HART, PA and FF process-type buttons in one of three layouts, and the bottom tab
 * switches between the pages. Each tap handler writes the chosen type, process type and range into
 * shared fields, then sets DialogResult to OK, which ends a modal ShowDialog. The caller therefore
 * reads the properties after ShowDialog returns, while the Custom button's range dialog calls back
 * into this form to change the unit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.IO.Profile;
using SelreFen.IO.Log;
using SelreFen.Application.Core; 
using VALBERA.App.Base;
using VALBERA.Core.Settings;
using VALBERA.Core;
using VALBERA.Windows.Forms;
using VALBERA.Module;
using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.Resources;
using VALBERA.Resources.Themes;

namespace VALBERA.App.Task.TestForm.Components
{
	/// <summary>
	/// Callers build it with one of the three public constructors, show it modally, and on OK read
	/// Output, TransmitterType, ProcessType and IsRangeCustom.
	/// </summary>
	public class TransmitterOutputForm : ucForm
	{
		ucTitleBar ucTitleBar;
        /// <summary>
        /// Ranges offered on page one, built once in the constructor. Index 0 is 4–20 mA, which the
        /// HART, PA and FF handlers also report as Output.
        /// </summary>
        Module.Common.TRange[] analogOutputs;
        /// <summary>
        /// Starts as the constructor's trange, whose Digits seed every range built here. A tap
        /// later replaces it with a preset, with analogOutputs[0], or with a custom TNoLimitRange.
        /// </summary>
        Module.Common.TRange output;
        VALBERA.Documenting.Common.TransmitterType transmitterType;
        Module.Common.HARTProcessType processType;
        /// <summary>
        /// Both pages take the same rectangle (y 120, 480 by 620), so only their visibility decides
        /// which one shows.
        /// </summary>
        ucFlipTabPage _tabPage1;
        ucFlipTabPage _tabPage2;
        /// <summary>
        /// Placed at y 740, directly under the pages.
        /// </summary>
        ucOutputBottomTab _BottomTab;
        System.ComponentModel.IContainer components = null;
        /// <summary>
        /// When true, the two mV presets are added to page one and mV is offered in the custom unit
        /// list.
        /// </summary>
        bool canOutputmv = false;//temperature
        /// <summary>
        /// Releases the designer container if one is set, then lets the base form dispose its own
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();

            this.SuspendLayout();
            //////////////////////////////////////ucTitleBar
            this.ucTitleBar.Location = new Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.TabIndex = 0;
            //////////////////////////////////////TransmitterOutputForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);

            this.Controls.Add(this.ucTitleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TransmitterOutputForm";
            this.Text = "TransmitterOutputForm";

            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The tap handlers write these three properties and the caller reads them after OK.
        /// </summary>
        public Module.Common.TRange Output
        {
            get { return output; }
            set { output = value; }
        }

        public VALBERA.Documenting.Common.TransmitterType TransmitterType
        {
            get { return transmitterType; }
            set { transmitterType = value; }
        }

        public Module.Common.HARTProcessType ProcessType
        {
            get { return processType; }
            set { processType = value; }
        }

        /// <summary>
        /// Default bounds for the custom dialog: _rangemA serves mA, and _rangeV serves both V and
        /// mV.
        /// </summary>
        Module.Common.TRange _rangemA;
        Module.Common.TRange _rangeV;

		/// <summary>
		/// Builds the shared layout through the five-argument constructor with canOutputmV false,
		/// so this path never offers mV presets, and then shows the bottom tab. Page two is filled
		/// only when HART is enabled on the host, and isTemperature picks the temperature layout or
		/// the general one.
		/// </summary>
		public TransmitterOutputForm(string title, VALBERA.Documenting.Common.TransmitterType type, Module.Common.TRange trange, Module.Common.TRange rangemA, Module.Common.TRange rangeV, bool isTemperature) : this(title, trange, rangemA, rangeV, false)
		{
			_BottomTab.Visible = true;
			this.isTemperature = isTemperature;
			if (VALBERAHost.HARTEnable)
			{
				_tabPage2.Visible = true;
				if (isTemperature)
					InitializeTablePage2ForTemperature();
				else
					InitializeTablePage2();
			}
		}

        /// <summary>
        /// 如果模拟量输出超8个，UI会挤满，建议用滚轮。
        /// </summary>
        public TransmitterOutputForm(string title, Module.Common.TRange trange, Module.Common.TRange rangemA, Module.Common.TRange rangeV, bool canOutputmV)
        {
            // The order matters. InitializeComponent creates the title bar before it is styled,
            // and Output must be set before the presets are built because each preset copies
            // Output.Digits, so trange must not be null.
            InitializeComponent();
            ucTitleBar.Style = TitleBarStyle.BackCancel;
            ucTitleBar.Title = title;
            this.canOutputmv = canOutputmV;
            // The bottom tab starts hidden and only the other two constructors turn it on, so a
            // form built by this constructor alone has no page switcher.
            _BottomTab = new ucOutputBottomTab();
            _BottomTab.Location = new Point(0, 740);
            _BottomTab.Parent = this;
            _BottomTab.OnBottomButtonClick += new OnBottomButtonClickEventHandler(_BottomTab_OnBottomButtonClick);
            _BottomTab.Visible = false;
            // Page one runs from y 120 to 740, ending where the bottom tab begins.
            _tabPage1 = new ucFlipTabPage();
            _tabPage1.Location = new Point(0, 120);
            _tabPage1.Size = new Size(480, 620);
            _tabPage1.Parent = this;
           

            _tabPage2 = new ucFlipTabPage();
            _tabPage2.Location = new Point(0, 120);
            _tabPage2.Size = new Size(480, 620);
            _tabPage2.Parent = this;
            _tabPage2.Visible = false;

            _rangemA = rangemA;
            _rangeV = rangeV;
            this.SuspendLayout();

			Output = trange;
			// Presets in display order: 4–20, 0–10 and 0–20 mA, then 1–5, 0–5 and 0–10 V. With
			// canOutputmV, 0–60 and 0–100 mV follow, which gives 8 presets instead of 6.
			if (canOutputmV)
				analogOutputs = new Module.Common.TRange[] {  
						new Module.Common.TRange("" , Output.Digits, 4d, 20d, ElectricUnit.mA, null, Output.Digits)
						, new Module.Common.TRange("", Output.Digits, 0, 10d, ElectricUnit.mA, null, Output.Digits)
						, new Module.Common.TRange("", Output.Digits, 0, 20d, ElectricUnit.mA, null, Output.Digits)
						, new Module.Common.TRange("", Output.Digits, 1, 5d,ElectricUnit.V, null, Output.Digits)
						, new Module.Common.TRange("", Output.Digits, 0, 5d, ElectricUnit.V, null, Output.Digits)
						, new Module.Common.TRange("", Output.Digits, 0, 10d, ElectricUnit.V, null, Output.Digits)
						, new Module.Common.TRange("", Output.Digits, 0, 60d, ElectricUnit.mV, null, Output.Digits)
						, new Module.Common.TRange("", Output.Digits, 0, 100d, ElectricUnit.mV, null, Output.Digits)};
			else
				analogOutputs = new Module.Common.TRange[] {  
						new Module.Common.TRange("" , Output.Digits, 4d, 20d, ElectricUnit.mA, null, Output.Digits)
						, new Module.Common.TRange("", Output.Digits, 0, 10d, ElectricUnit.mA, null, Output.Digits)
						, new Module.Common.TRange("", Output.Digits, 0, 20d, ElectricUnit.mA, null, Output.Digits)
						, new Module.Common.TRange("", Output.Digits, 1, 5d,ElectricUnit.V, null, Output.Digits)
						, new Module.Common.TRange("", Output.Digits, 0, 5d, ElectricUnit.V, null, Output.Digits)
						, new Module.Common.TRange("", Output.Digits, 0, 10d, ElectricUnit.V, null, Output.Digits)
					};

			// Picks the starting page from the transmitterType field. Any other value leaves page
			// one shown and page two hidden, as set above.
			if (transmitterType == VALBERA.Documenting.Common.TransmitterType.Analog)
			{
				_tabPage1.Visible = true;
				_tabPage2.Visible = false;
			}
			else
				if (transmitterType == VALBERA.Documenting.Common.TransmitterType.HART
				|| transmitterType == VALBERA.Documenting.Common.TransmitterType.Fieldbus
				||transmitterType ==VALBERA.Documenting.Common.TransmitterType.Fieldbus_Bus)
			{
				_tabPage1.Visible = false;
				_tabPage2.Visible = true;
			}

			// InitialPanels reads analogOutputs, so it has to run after the preset arrays are
			// built.
			InitialPanels();
			this.ResumeLayout(false);
        }


		public TransmitterOutputForm(string title, VALBERA.Documenting.Common.TransmitterType type
			, Module.Common.TRange trange
			, Module.Common.TRange rangemA
			, Module.Common.TRange rangeV
			, HartConnectWiringType connectType) : this(title, trange, rangemA, rangeV, false)
		{
			// Must run before InitializeTablePage2ForValve, whose loop reads _hartValCount. Every
			// wiring type other than four-wire keeps the default of 7.
			switch (connectType)
			{
				case HartConnectWiringType.Four_wire://阀门四线制有9个输出
					_hartValCount = 9;
					break;
			}

			_BottomTab.Visible = true;
			if (VALBERAHost.HARTEnable)
			{
				_tabPage2.Visible = true;
				InitializeTablePage2ForValve();
			}
		}

		/// <summary>
		/// Fills page one with a heading, one radio button per preset and a final Custom button, in
		/// two columns filled top to bottom.
		/// </summary>
		private void InitialPanels()
		{
			ucLabel ucLabel2 = new ucLabel();
			ucLabel2.Alignment = Alignment.AutoSize | Alignment.Left;
			ucLabel2.Location = new System.Drawing.Point(0, 0);
			ucLabel2.Size = new System.Drawing.Size(480, 30);
			ucLabel2.Text = StringsManager.GetString("Task_analog");
			ucLabel2.BackColor = ThemesManager.Theme.ListDarkBackClr;
			ucLabel2.Transparent = false;
			ucLabel2.Parent = _tabPage1;
			for (int i = 0; i < analogOutputs.Length + 1; i++)
			{
				var btnRange = new ucRadioButton();
				btnRange.Image = null;
				btnRange.Size = new System.Drawing.Size(210, 50);
				// count is the number of rows per column: the button total halved and rounded up.
				// With 6 presets the total is 7 and count is 4, so i 0–3 form the left column at x
				// 15 and i 4–6 the right column at x 255; Custom (i 6) lands at y 50 + 2·60 = 170.
				// With 8 presets count is 5, and Custom sits on the right at y 230.
				int count = (analogOutputs.Length + 1) / 2 + (analogOutputs.Length + 1) % 2;
				btnRange.Location = new System.Drawing.Point(15 + 240 * (i / count), 50 + ((i) % count) * 60);
				btnRange.Parent = _tabPage1;
				// Receives the button's row and then its column.
				btnRange.SetSelectedFeatures(i % count, i / count);
				// The extra last index is the Custom button. It carries no Tag and opens the range
				// dialog instead of closing the form.
				if (i == analogOutputs.Length)
				{
					btnRange.Tapped += TabBtnCustom_Tapped;

					btnRange.Text = StringsManager.GetString("StepMode_Custom");
				}
				else
				{
					// The preset itself is stored in Tag so btnAnalog_Tapped can take it back as
					// the chosen Output.
					btnRange.Tag = analogOutputs[i];
					btnRange.Text = string.Format("{0}", analogOutputs[i].RangeText);

					btnRange.Tapped += btnAnalog_Tapped;
				}
			}
		}

        #region 创建tabpage2界面
        /// <summary>
        /// Set true when the Custom button is tapped, and set false by every other tap handler.
        /// </summary>
        bool _isRangeCustom = false;
        public bool IsRangeCustom { get { return _isRangeCustom; } }
		/// <summary>
		/// Button counts for each group on page two. _hartValCount rises to 9 for four-wire valve
		/// wiring.
		/// </summary>
		int _hartValCount = 7;
		int _PAValCount = 6;
		int _FFValueCount = 4;
		private bool isTemperature = false;
		/// <summary>
		/// General page-two layout: HART buttons in two columns at a 55 px row pitch, then, when
		/// fieldbus is enabled, the PA and FF groups under their own headings.
		/// </summary>
		private void InitializeTablePage2()
		{
			ucLabel ucLabel2 = new ucLabel();
			ucLabel2.Alignment = Alignment.AutoSize | Alignment.Left;
			ucLabel2.Location = new System.Drawing.Point(0, 0);
			ucLabel2.Size = new System.Drawing.Size(480, 30);
			ucLabel2.Text = StringsManager.GetString("HART");
			ucLabel2.BackColor = ThemesManager.Theme.ListDarkBackClr;
			ucLabel2.Transparent = false;
			ucLabel2.Parent = _tabPage2;

			int i = 0;
			for (; i < _hartValCount; i++)
			{
				var tempRadioButton = new ucRadioButton();
				tempRadioButton.Image = null;
				tempRadioButton.Size = new System.Drawing.Size(195, 50);
				// Even i goes left (x 30) and odd i goes right (x 255), so i 0–6 give rows at y
				// 35, 90, 145 and 200.
				tempRadioButton.Location = new System.Drawing.Point((i % 2 == 0) ? 30 : 255, (i / 2) * 55 + 35);
				tempRadioButton.Tapped += btnHart_Tapped;
				// The tag is the HART process type value, ten times the index (0 to 60 here). The
				// tap handler unboxes it as int and casts it back, and the button text is the
				// translated description of that same enum value.
				tempRadioButton.Tag = i * 10;
				tempRadioButton.Parent = _tabPage2;
				tempRadioButton.Text = StringsManager.GetString(EnumDescription.GetEnumDescription((Module.Common.HARTProcessType)(i * 10)));
				tempRadioButton.SetSelectedFeatures(i, 2);
			}

			if (VALBERAHost.FieldbusEnable)
			{
				var tempLabel = new ucLabel();
				tempLabel.Alignment = Alignment.AutoSize | Alignment.Left;
				tempLabel.Location = new System.Drawing.Point(0, 255);
				tempLabel.Size = new System.Drawing.Size(480, 30);
				tempLabel.Text = StringsManager.GetString("Measure_Profibus");
				tempLabel.BackColor = ThemesManager.Theme.ListDarkBackClr;
				tempLabel.Transparent = false;
				tempLabel.Parent = _tabPage2;

				var tempLabel2 = new ucLabel();
				tempLabel2.Alignment = Alignment.AutoSize | Alignment.Left;
				tempLabel2.Location = new System.Drawing.Point(0, 455);
				tempLabel2.Size = new System.Drawing.Size(480, 30);
				tempLabel2.Text = StringsManager.GetString("FF H1");
				tempLabel2.BackColor = ThemesManager.Theme.ListDarkBackClr;
				tempLabel2.Transparent = false;
				tempLabel2.Parent = _tabPage2;

				// PA continues the index from 7, so its tags, (i+2)·10, run from 90 to 140.
				i = 7;
				for (; i < 7 + _PAValCount; i++)
				{
					var tempRadioButton = new ucRadioButton();
					tempRadioButton.Image = null;
					tempRadioButton.Size = new System.Drawing.Size(195, 50);
					// Using i+1 puts i=7 in a left slot: i 7 and 8 share y 290, i 9 and 10 share y
					// 345, and i 11 and 12 share y 400, all below the PA heading at 255.
					tempRadioButton.Location = new System.Drawing.Point(((i + 1) % 2 == 0) ? 30 : 255, ((i + 1) / 2) * 55 + 70);
					tempRadioButton.Tapped += btnPA_Tapped;
					tempRadioButton.Tag = (i + 2) * 10;
					tempRadioButton.Parent = _tabPage2;
					tempRadioButton.Text = StringsManager.GetString(EnumDescription.GetEnumDescription((Module.Common.HARTProcessType)((i + 2) * 10)));
				}
				// FF indices 13–16 give tags 150 to 180. i 13 and 14 sit at y 490 and i 15 and 16
				// at y 545, below the FF heading at 455.
				i = 13;
				for (; i < 13 + _FFValueCount; i++)
				{
					var tempRadioButton = new ucRadioButton();
					tempRadioButton.Image = null;
					tempRadioButton.Size = new System.Drawing.Size(195, 50);
					tempRadioButton.Location = new System.Drawing.Point(((i + 1) % 2 == 0) ? 30 : 255, ((i + 1) / 2) * 55 + 105);
					tempRadioButton.Tapped += btnFF_Tapped;
					tempRadioButton.Tag = (i + 2) * 10;
					tempRadioButton.Parent = _tabPage2;
					tempRadioButton.Text = StringsManager.GetString(EnumDescription.GetEnumDescription((Module.Common.HARTProcessType)((i + 2) * 10)));
				}
			}
		}

		/// <summary>
		/// HART-only layout at a 60 px pitch, with no fieldbus groups. With nine buttons for
		/// four-wire wiring, the ninth (i=8) falls on the left at y 280.
		/// </summary>
		private void InitializeTablePage2ForValve()
		{
			ucLabel ucLabel2 = new ucLabel();
			ucLabel2.Alignment = Alignment.AutoSize | Alignment.Left;
			ucLabel2.Location = new System.Drawing.Point(0, 0);
			ucLabel2.Size = new System.Drawing.Size(480, 30);
			ucLabel2.Text = StringsManager.GetString("HART");
			ucLabel2.BackColor = ThemesManager.Theme.ListDarkBackClr;
			ucLabel2.Transparent = false;
			ucLabel2.Parent = _tabPage2;

			for (int i = 0; i < _hartValCount; i++)
			{
				var tempRadioButton = new ucRadioButton();
				tempRadioButton.Image = null;
				tempRadioButton.Size = new System.Drawing.Size(195, 50);
				tempRadioButton.Location = new System.Drawing.Point((i % 2 == 0) ? 30 : 255, (i / 2) * 60 + 40);
				tempRadioButton.Tapped += btnHart_Tapped;
				tempRadioButton.Tag = i * 10;
				tempRadioButton.Parent = _tabPage2;
				tempRadioButton.Text = StringsManager.GetString(EnumDescription.GetEnumDescription((Module.Common.HARTProcessType)(i * 10)));
				tempRadioButton.SetSelectedFeatures(i, 2);
			}
		}

		/// <summary>
		/// 典型数据（现场总线，HART）
		/// </summary>
		private void InitializeTablePage2ForTemperature()
		{
			// Same groups as InitializeTablePage2 but at a 60 px pitch, with the PA heading at y
			// 280, the FF heading at 440, and two PA entries left out.
			ucLabel ucLabel2 = new ucLabel();
			ucLabel2.Alignment = Alignment.AutoSize | Alignment.Left;
			ucLabel2.Location = new System.Drawing.Point(0, 0);
			ucLabel2.Size = new System.Drawing.Size(480, 30);
			ucLabel2.Text = StringsManager.GetString("HART");
			ucLabel2.BackColor = ThemesManager.Theme.ListDarkBackClr;
			ucLabel2.Transparent = false;
			ucLabel2.Parent = _tabPage2;

			int i = 0;
			for (; i < _hartValCount; i++)
			{
				var tempRadioButton = new ucRadioButton();
				tempRadioButton.Image = null;
				tempRadioButton.Size = new System.Drawing.Size(195, 50);
				// i 0–6 give rows at y 40, 100, 160 and 220.
				tempRadioButton.Location = new System.Drawing.Point((i % 2 == 0) ? 30 : 255, (i / 2) * 60 + 40);
				tempRadioButton.Tapped += btnHart_Tapped;
				tempRadioButton.Tag = i * 10;
				tempRadioButton.Parent = _tabPage2;
				tempRadioButton.Text = StringsManager.GetString(EnumDescription.GetEnumDescription((Module.Common.HARTProcessType)(i * 10)));
				tempRadioButton.SetSelectedFeatures(i, 2);
			}

			if (VALBERAHost.FieldbusEnable)
			{
				var tempLabel = new ucLabel();
				tempLabel.Alignment = Alignment.AutoSize | Alignment.Left;
				tempLabel.Location = new System.Drawing.Point(0, 280);
				tempLabel.Size = new System.Drawing.Size(480, 30);
				tempLabel.Text = StringsManager.GetString("Measure_Profibus");
				tempLabel.BackColor = ThemesManager.Theme.ListDarkBackClr;
				tempLabel.Transparent = false;
				tempLabel.Parent = _tabPage2;

				var tempLabel2 = new ucLabel();
				tempLabel2.Alignment = Alignment.AutoSize | Alignment.Left;
				tempLabel2.Location = new System.Drawing.Point(0, 440);
				tempLabel2.Size = new System.Drawing.Size(480, 30);
				tempLabel2.Text = StringsManager.GetString("FF H1");
				tempLabel2.BackColor = ThemesManager.Theme.ListDarkBackClr;
				tempLabel2.Transparent = false;
				tempLabel2.Parent = _tabPage2;
				// skipped is subtracted only from the layout index, not from the tag, so each kept
				// button still carries its own process type value.
				int skipped = 0;
				i = 7;
				while (i < 7 + _PAValCount)
				{
					if (i >= 8 && i <= 9)//热电偶与热电阻带过滤
					{
						skipped++;
					}
					else
					{
						var tempRadioButton = new ucRadioButton();
						tempRadioButton.Image = null;
						tempRadioButton.Size = new System.Drawing.Size(195, 50);
						// Indices 8 and 9 (tags 100 and 110) get no button, and skipped counts these
						// skips so the remaining PA buttons close the gap. i=7 lands left and i=10
						// right, both at y 320. i=11 and 12 share the row at y 380.
						tempRadioButton.Location = new System.Drawing.Point(((i + 1 - skipped) % 2 == 0) ? 30 : 255, ((i + 1 - skipped) / 2) * 60 + 80);
						tempRadioButton.Tapped += btnPA_Tapped;
						tempRadioButton.Tag = (i + 2) * 10;
						tempRadioButton.Parent = _tabPage2;
						tempRadioButton.Text = StringsManager.GetString(EnumDescription.GetEnumDescription((Module.Common.HARTProcessType)((i + 2) * 10)));
					}
					i++;
				}

				i = 13;
				for (; i < 13 + _FFValueCount; i++)
				{
					var tempRadioButton = new ucRadioButton();
					tempRadioButton.Image = null;
					tempRadioButton.Size = new System.Drawing.Size(195, 50);
					// Subtracting 2 moves FF up a row to follow the shortened PA group: i 13 and
					// 14 sit at y 480, and i 15 and 16 at y 540.
					tempRadioButton.Location = new System.Drawing.Point(((i + 1) % 2 == 0) ? 30 : 255, ((i + 1 - 2) / 2) * 60 + 120);
					tempRadioButton.Tapped += btnFF_Tapped;
					tempRadioButton.Tag = (i + 2) * 10;
					tempRadioButton.Parent = _tabPage2;
					tempRadioButton.Text = StringsManager.GetString(EnumDescription.GetEnumDescription((Module.Common.HARTProcessType)((i + 2) * 10)));
				}
			}
		}

		/// <summary>
		/// Index 1 shows page one and index 2 shows page two. Index 0 and any other value change
		/// nothing.
		/// </summary>
		private void _BottomTab_OnBottomButtonClick(int index)
		{
			switch (index)
			{
				case 1:
					_tabPage1.Visible = true;
					_tabPage2.Visible = false;
					break;
				case 2:
					_tabPage1.Visible = false;
					_tabPage2.Visible = true;
					break;
				case 0:break;
			}
		}
        /// <summary>
        /// Records a HART pick. The process type comes from the tapped button's Tag, and Output
        /// falls back to the first preset, 4–20 mA. Because DialogResult is set last, a failure
        /// before it is only written to the debug log and the form stays open.
        /// </summary>
        private void btnHart_Tapped(object sender, EventArgs e)
        {
            try
            {
                _isRangeCustom = false;
                TransmitterType = VALBERA.Documenting.Common.TransmitterType.HART;
                ProcessType= (HARTProcessType)(int)(sender as ucRadioButton).Tag;
                Output = analogOutputs[0];
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            catch (Exception ex)
            {

                LogHelper.WriteDebug(typeof(TransmitterOutputForm),ex.StackTrace);
            }
        }

        /// <summary>
        /// Analog pick: the range is the preset stored in Tag, and no process type applies.
        /// </summary>
        private void btnAnalog_Tapped(object sender, EventArgs e)
        {
            _isRangeCustom = false;
            TransmitterType = VALBERA.Documenting.Common.TransmitterType.Analog;
            ProcessType = HARTProcessType.None;
            Output = (sender as ucRadioButton).Tag as Module.Common.TRange;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// PA picks are reported as Fieldbus and FF picks (next handler) as Fieldbus_Bus. Both use
        /// the 4–20 mA preset as Output.
        /// </summary>
        private void btnPA_Tapped(object sender, EventArgs e)
        {
            _isRangeCustom = false;
            TransmitterType = VALBERA.Documenting.Common.TransmitterType.Fieldbus;
            ProcessType = (HARTProcessType)(int)(sender as ucRadioButton).Tag;
            Output = analogOutputs[0];
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void btnFF_Tapped(object sender, EventArgs e)
        {
            _isRangeCustom = false;
            TransmitterType = VALBERA.Documenting.Common.TransmitterType.Fieldbus_Bus;
            ProcessType = (HARTProcessType)(int)(sender as ucRadioButton).Tag;
            Output = analogOutputs[0];
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        

        /// <summary>
        /// Opens the range dialog seeded from the current Output unit. mA starts from _rangemA and
        /// V from _rangeV, while mV starts from _rangeV with ±150 limits instead of ±30. Any other
        /// unit keeps the values passed to the dialog's constructor, which are Output's own bounds.
        /// </summary>
        private void TabBtnCustom_Tapped(object sender, EventArgs e)
        {
            try
            {
                _isRangeCustom = true;
                var tempRangeDlg = new NumericRangeBox("", Output.LRV, Output.URV, Output.Decimals, -30d, 30d, true, Output.Unit, false, RangeBox_Electric_Unithandle);
                if (Output.Unit == ElectricUnit.mA)
                {
                    tempRangeDlg.Lower = _rangemA.LRV;
                    tempRangeDlg.Upper = _rangemA.URV;
                    tempRangeDlg.LowLimit = -30d;
                    tempRangeDlg.HighLimit = 30d;
                }
                else if (Output.Unit == ElectricUnit.V)
                {
                    tempRangeDlg.Lower = _rangeV.LRV;
                    tempRangeDlg.Upper = _rangeV.URV;
                    tempRangeDlg.LowLimit = -30d;
                    tempRangeDlg.HighLimit = 30d;
                }
                else if (Output.Unit == ElectricUnit.mV)
                {
                    tempRangeDlg.Lower = _rangeV.LRV;
                    tempRangeDlg.Upper = _rangeV.URV;
                    tempRangeDlg.LowLimit = -150d;
                    tempRangeDlg.HighLimit = 150d;
                }
                tempRangeDlg.Title = StringsManager.GetString("StepMode_Custom");
                // The text shows the allowed limits, for example -30 and 30 followed by the unit
                // name.
                tempRangeDlg.RangeText = string.Format("({0}~{1}) {2}", tempRangeDlg.LowLimit, tempRangeDlg.HighLimit, tempRangeDlg.Unit.Name);

                if (tempRangeDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {

                    // On OK, the result becomes a TNoLimitRange that keeps Output's name and
                    // digits but takes the dialog's bounds and unit. The pick is then reported as
                    // Analog with no process type. On cancel, Output is left unchanged.
                    Output = new TNoLimitRange( Output.Name, Output.Digits, tempRangeDlg.Lower, tempRangeDlg.Upper, tempRangeDlg.Unit, null,Output.Digits);

                    TransmitterType = VALBERA.Documenting.Common.TransmitterType.Analog;
                    processType = HARTProcessType.None;
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
                tempRangeDlg.Dispose();
            }
            catch (Exception ex)
            {

                // Errors are logged at info level and the form stays open.
                LogHelper.WriteInfo(typeof(int), "custom:--" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Unit-button callback handed to the range dialog. It offers V and mA, plus mV when
        /// canOutputmv is set, and on OK resets the dialog's unit, limits and default bounds to
        /// match the picked unit.
        /// </summary>
        private void RangeBox_Electric_Unithandle(NumericRangeBox rangeBox, ucButton btnUnit, Unit unit)
        {
            //直接在这定义了，避免还有其他地方用到
            List<string> unitList = new List<string>();
            unitList.Add("V");
            unitList.Add("mA");
            if (canOutputmv)
            {
                unitList.Add("mV");
            }
            using (var selectDlg = new SelectionsBoxForm(unitList))
            {
                selectDlg.Title = StringsManager.GetString("UnitSelect");

                if (selectDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The match compares the picked text with each unit's Name. If none matches,
                    // only the rounding and text below are applied.
                    if (selectDlg.Selected == ElectricUnit.mA.Name)
                    {
                        rangeBox.Unit = ElectricUnit.mA;
                        rangeBox.LowLimit = -30d;
                        rangeBox.HighLimit = 30d;
                        rangeBox.Lower = _rangemA.LRV;
                        rangeBox.Upper = _rangemA.URV;
                    }
                    else if (selectDlg.Selected == ElectricUnit.V.Name)
                    {
                        rangeBox.Unit = ElectricUnit.V;
                        rangeBox.LowLimit = -30d;
                        rangeBox.HighLimit = 30d;
                        rangeBox.Lower = _rangeV.LRV;
                        rangeBox.Upper = _rangeV.URV;
                    }
                    else if (selectDlg.Selected == ElectricUnit.mV.Name)
                    {
                        rangeBox.Unit = ElectricUnit.mV;
                        rangeBox.LowLimit = -150d;
                        rangeBox.HighLimit = 150d;
                        rangeBox.Lower = _rangeV.LRV;
                        rangeBox.Upper = _rangeV.URV;
                    }
                    // Both bounds are wrapped again as TValue with Output's digits, so they show
                    // at the form's precision whichever unit was picked.
                    rangeBox.Lower = new TValue(rangeBox.Lower, Output.Digits);
                    rangeBox.Upper = new TValue(rangeBox.Upper, Output.Digits);
                    rangeBox.RangeText = string.Format("({0} ~ {1}) {2}", rangeBox.LowLimit, rangeBox.HighLimit, rangeBox.Unit.Name);
                }
            }
        }
        #endregion
        /// <summary>
        /// After the base handling, detaches and disposes both pages. Nulling the fields makes a
        /// second close skip this step, while the title bar and bottom tab stay with the form until
        /// Dispose.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (_tabPage1!=null)
            {

                _tabPage1.Parent = null;
                _tabPage1.Dispose();
                _tabPage1 = null;
            }
            if (_tabPage2!=null)
            {
                _tabPage2.Parent = null;
                _tabPage2.Dispose();
                _tabPage2 = null;
            }
        }
    }
}

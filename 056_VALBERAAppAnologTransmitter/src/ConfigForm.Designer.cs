namespace VALBERA.App.AnologTransmitter
{
    partial class ConfigForm
    {
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.liInputRange = new VALBERA.Windows.Forms.ucListItem();
            this.liTransmitterType = new VALBERA.Windows.Forms.ucListComboItem();
            this.liOutputRange = new VALBERA.Windows.Forms.ucListItem();
            this.liSelectPressureModule = new VALBERA.Windows.Forms.ucListComboItem();
            this.liWire = new VALBERA.Windows.Forms.ucListComboItem();
            this.liXferfunction = new VALBERA.Windows.Forms.ucListComboItem();
            this.liDecimals = new VALBERA.Windows.Forms.ucListComboItem();
            this.liCJCtype = new VALBERA.Windows.Forms.ucListComboItem();
            this.liSensor = new VALBERA.Windows.Forms.ucListItem();
            this.liCJCValue = new VALBERA.Windows.Forms.ucListItem();
            this.liInputProject = new VALBERA.Windows.Forms.ucListItem();
            this.liOutputProject = new VALBERA.Windows.Forms.ucListItem();
            this.lbRangeOptions = new VALBERA.Windows.Forms.ucListComboItem();
            this.lbPType = new VALBERA.Windows.Forms.ucListComboItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.NewSave;
            this.titleBar.TabIndex = 0;
            // 
            // lbPType
            // 
            this.lbPType.Alignment = VALBERA.Windows.Forms.Alignment.LeftHalf;
            this.lbPType.HeadText = "Model_PressureType";
            this.lbPType.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;
            this.lbPType.HeadTextWidth = 240;
            this.lbPType.TailTextColor = System.Drawing.Color.White;
            this.lbPType.LocalizableHeadTextKeyword = "Model_PressureType";
            this.lbPType.LocalizeableOptionsTextKeywords = new string[] {
        "Msg_PressureType_Gauge",
        "Msg_PressureType_Absolute"};
            this.lbPType.Location = new System.Drawing.Point(0, 75);
            this.lbPType.Name = "PressureTypeItem";
            this.lbPType.OptionsTexts = new string[] {
        "Msg_PressureType_Gauge",
        "Msg_PressureType_Absolute"};
            this.lbPType.Size = new System.Drawing.Size(480, 75);
            this.lbPType.TabIndex = 2;
            this.lbPType.TailImageVisible = true;
            this.lbPType.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.PressureTypeItem_OnOptionsSelectedChanged);
            // 
            // liInputRange
            // 
            this.liInputRange.HeadText = "Scale_Input_Range";
            this.liInputRange.LocalizableHeadTextKeyword = "Scale_Input_Range";
            this.liInputRange.Location = new System.Drawing.Point(0, 270);
            this.liInputRange.Name = "liInputRange";
            this.liInputRange.Size = new System.Drawing.Size(480, 75);
            this.liInputRange.TabIndex = 1;
            this.liInputRange.Tapped += new System.EventHandler(this.liInputRange_Tapped);
            // 
            // liTransmitterType
            // 
            this.liTransmitterType.LocalizableHeadTextKeyword = "SimulateTransmitterType";
            this.liTransmitterType.LocalizeableOptionsTextKeywords = new string[] {
        "PressureSimulateTransmitter",
        "RTDTransmitter",
        "TCTransmitter",
        "SignalConverter"};
            this.liTransmitterType.Location = new System.Drawing.Point(0, 120);
            this.liTransmitterType.Name = "liTransmitterType";
            this.liTransmitterType.OptionsTexts = new string[] {
        "PressureSimulateTransmitter",
        "RTDTransmitter",
        "TCTransmitter",
        "SignalConverter"};
            this.liTransmitterType.Size = new System.Drawing.Size(480, 75);
            this.liTransmitterType.TabIndex = 2;
            this.liTransmitterType.TailImageVisible = true;
            this.liTransmitterType.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;
            this.liTransmitterType.Alignment = VALBERA.Windows.Forms.Alignment.LeftHalf;
            this.liTransmitterType.TailTextColor = System.Drawing.Color.White;
            this.liTransmitterType.HeadTextWidth = 240;
            this.liTransmitterType.Text = null;
            this.liTransmitterType.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.TransmitterTypeChangeHander);
            // 
            // liOutputRange
            // 
            this.liOutputRange.HeadText = "Scale_Output_Range";
            this.liOutputRange.LocalizableHeadTextKeyword = "Scale_Output_Range";
            this.liOutputRange.Location = new System.Drawing.Point(0, 420);
            this.liOutputRange.Name = "liOutputRange";
            this.liOutputRange.Size = new System.Drawing.Size(480, 75);
            this.liOutputRange.TabIndex = 1;
            this.liOutputRange.Tapped += new System.EventHandler(this.liOutputRange_Tapped);
            // 
            // liSelectPressureModule
            // 
            this.liSelectPressureModule.Alignment = VALBERA.Windows.Forms.Alignment.LeftHalf;
            this.liSelectPressureModule.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;
            this.liSelectPressureModule.HeadTextWidth = 240;
            this.liSelectPressureModule.TailTextColor = System.Drawing.Color.White;
            this.liSelectPressureModule.LocalizableHeadTextKeyword = "PressureModule";
            this.liSelectPressureModule.LocalizeableOptionsTextKeywords = null;
            this.liSelectPressureModule.Location = new System.Drawing.Point(0, 195);
            this.liSelectPressureModule.Name = "liSelectPressureModule";
            this.liSelectPressureModule.OptionsTexts = new string[] {
        "DataLogger_ExtA",
        "DataLogger_ExtB"};
            this.liSelectPressureModule.Size = new System.Drawing.Size(480, 75);
            this.liSelectPressureModule.TabIndex = 2;
            this.liSelectPressureModule.TailImageVisible = true;
            this.liSelectPressureModule.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.liSelectPressureModule_OnselectChange);
            this.liSelectPressureModule.Text = "pressureModule";
            // 
            // liWire
            // 
            this.liWire.Alignment = VALBERA.Windows.Forms.Alignment.LeftHalf;
            this.liWire.HeadText = "Sensor_Wires";
            this.liWire.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;
            this.liWire.HeadTextWidth = 240;
            this.liWire.TailTextColor = System.Drawing.Color.White;
            this.liWire.LocalizableHeadTextKeyword = "Sensor_Wires";
            this.liWire.LocalizeableOptionsTextKeywords = null;
            this.liWire.Location = new System.Drawing.Point(0, 195);
            this.liWire.Name = "liWire";
            this.liWire.OptionsTexts = new string[] {
        "2",
        "3",
        "4"};
            this.liWire.Size = new System.Drawing.Size(480, 75);
            this.liWire.TabIndex = 2;
            this.liWire.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.liWire_OptionSelectChange);
            this.liWire.TailImageVisible = true;
            // 
            // liXferfunction
            // 
            this.liXferfunction.Alignment = VALBERA.Windows.Forms.Alignment.LeftHalf;
            this.liXferfunction.HeadText = "Scale_Type";
            this.liXferfunction.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;
            this.liXferfunction.HeadTextWidth = 240;
            this.liXferfunction.TailTextColor = System.Drawing.Color.White;
            this.liXferfunction.LocalizableHeadTextKeyword = "Scale_Type";
            this.liXferfunction.LocalizeableOptionsTextKeywords = new string[] {
        "Scale_Linear",
        "Scale_SquareRoot",
        "Scale_Square"};
            this.liXferfunction.Location = new System.Drawing.Point(0, 495);
            this.liXferfunction.Name = "liXferfunction";
            this.liXferfunction.OptionsTexts = new string[] {
        "Scale_Linear",
        "Scale_SquareRoot",
        "Scale_Square"};
            this.liXferfunction.Size = new System.Drawing.Size(480, 75);
            this.liXferfunction.TabIndex = 2;
            this.liXferfunction.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.liXferfunction_OptionSelectChange);
            this.liXferfunction.TailImageVisible = true;
            // 
            // liDecimals
            // 
            this.liDecimals.Alignment = VALBERA.Windows.Forms.Alignment.LeftHalf;
            this.liDecimals.HeadText = "Resolution";
            this.liDecimals.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;
            this.liDecimals.HeadTextWidth = 240;
            this.liDecimals.TailTextColor = System.Drawing.Color.White;
            this.liDecimals.LocalizableHeadTextKeyword = "Resolution";
            this.liDecimals.LocalizeableOptionsTextKeywords = null;
            this.liDecimals.Location = new System.Drawing.Point(0, 345);
            this.liDecimals.Name = "liDecimals";
            this.liDecimals.OptionsTexts = new string[] {
        "4",
        "5",
        "6"};
            this.liDecimals.Size = new System.Drawing.Size(480, 75);
            this.liDecimals.TabIndex = 2;
            this.liDecimals.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.liDecimals_OptionSelectChanege);
            this.liDecimals.TailImageVisible = true;
            // 
            // liCJCtype
            // 
            this.liCJCtype.Alignment = VALBERA.Windows.Forms.Alignment.LeftHalf;
            this.liCJCtype.HeadText = "Sensor_CJCType";
            this.liCJCtype.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;
            this.liCJCtype.HeadTextWidth = 240;
            this.liCJCtype.TailTextColor = System.Drawing.Color.White;
            this.liCJCtype.LocalizableHeadTextKeyword = "Sensor_CJCType";
            this.liCJCtype.LocalizeableOptionsTextKeywords = new string[] {
        "Sensor_TCFixed",
        "Sensor_TCAuto"};
            this.liCJCtype.Location = new System.Drawing.Point(0, 195);
            this.liCJCtype.Name = "liCJCtype";
            this.liCJCtype.OptionsTexts = new string[] {
        "Sensor_TCFixed",
        "Sensor_TCAuto"};
            this.liCJCtype.Size = new System.Drawing.Size(480, 75);
            this.liCJCtype.TabIndex = 2;
            this.liCJCtype.TailImageVisible = true;
            this.liCJCtype.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.liCJCtype_OptionSelectChange);
            // 
            // liSensor
            // 
            this.liSensor.HeadText = "Sensor_Type";
            this.liSensor.LocalizableHeadTextKeyword = "Sensor_Type";
            this.liSensor.Location = new System.Drawing.Point(0, 120);
            this.liSensor.Name = "liSensor";
            this.liSensor.Size = new System.Drawing.Size(480, 75);
            this.liSensor.TabIndex = 1;
            this.liSensor.Tapped += new System.EventHandler(this.liSensor_Tapped);
            // 
            // liCJCValue
            // 
            this.liCJCValue.HeadText = "Sensor_CJC_Fixed_Value";
            this.liCJCValue.LocalizableHeadTextKeyword = "Sensor_CJC_Fixed_Value";
            this.liCJCValue.Location = new System.Drawing.Point(0, 120);
            this.liCJCValue.Name = "liCJCValue";
            this.liCJCValue.Size = new System.Drawing.Size(480, 75);
            this.liCJCValue.TabIndex = 1;
            this.liCJCValue.Tapped += new System.EventHandler(this.liCJCValue_Tapped);
            // 
            // liInputProject
            // 
            this.liInputProject.HeadText = "SimulateTransmitter_MeasureItem";
            this.liInputProject.LocalizableHeadTextKeyword = "SimulateTransmitter_MeasureItem";
            this.liInputProject.Location = new System.Drawing.Point(0, 571);
            this.liInputProject.Name = "liInputProject";
            this.liInputProject.Size = new System.Drawing.Size(480, 75);
            this.liInputProject.TabIndex = 3;
            this.liInputProject.Tapped += new System.EventHandler(this.liInputProject_Tapped);
            // 
            // liOutputProject
            // 
            this.liOutputProject.HeadText = "SimulateTransmitter_SourceItem";
            this.liOutputProject.LocalizableHeadTextKeyword = "SimulateTransmitter_SourceItem";
            this.liOutputProject.Location = new System.Drawing.Point(-1, 648);
            this.liOutputProject.Name = "liOutputProject";
            this.liOutputProject.Size = new System.Drawing.Size(480, 75);
            this.liOutputProject.TabIndex = 4;
            this.liOutputProject.Tapped += new System.EventHandler(this.liOutputProject_Tapped);
            // 
            // lbRangeOptions
            // 
            this.lbRangeOptions.HeadText = "Model_Range";
            this.lbRangeOptions.LocalizableHeadTextKeyword = "Model_Range";
            this.lbRangeOptions.LocalizeableOptionsTextKeywords = null;
            this.lbRangeOptions.Location = new System.Drawing.Point(0, 270);
            this.lbRangeOptions.Name = "lbRangeOptions";
            this.lbRangeOptions.OptionsTexts = new string[] {
        "400Ω",
        "4000Ω"};
            this.lbRangeOptions.Size = new System.Drawing.Size(480, 75);
            this.lbRangeOptions.TabIndex = 4;
            this.lbRangeOptions.Alignment = VALBERA.Windows.Forms.Alignment.LeftHalf;
            this.lbRangeOptions.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;
            this.lbRangeOptions.HeadTextWidth = 240;
            this.lbRangeOptions.TailTextColor = System.Drawing.Color.White;
            this.lbRangeOptions.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.RangeOptionsItem_OnOptionsSelectedChanged);
            // 
            // ConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liOutputProject);
            this.Controls.Add(this.liInputProject);
            this.Controls.Add(this.liTransmitterType);
            this.Controls.Add(this.liInputRange);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.liXferfunction);
            this.Controls.Add(this.liWire);
            this.Controls.Add(this.liSelectPressureModule);
            this.Controls.Add(this.liDecimals);
            this.Controls.Add(this.liOutputRange);
            this.Controls.Add(this.liSensor);
            this.Controls.Add(this.liCJCtype);
            this.Controls.Add(this.liCJCValue);
            this.Controls.Add(this.lbRangeOptions);
            this.Controls.Add(this.lbPType);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ConfigForm";
            this.Text = "ConfigForm";
            this.ResumeLayout(false);
        }

        #endregion

        private UI.Components.ucTitleBar titleBar;
        private Windows.Forms.ucListItem liInputRange;
        private Windows.Forms.ucListComboItem liTransmitterType;
        private Windows.Forms.ucListItem liOutputRange;
        private Windows.Forms.ucListComboItem liXferfunction;
        private Windows.Forms.ucListComboItem liDecimals;
        private Windows.Forms.ucListComboItem liSelectPressureModule;
        private Windows.Forms.ucListComboItem liWire;
        private Windows.Forms.ucListComboItem liCJCtype;
        private Windows.Forms.ucListItem liSensor;
        private Windows.Forms.ucListItem liCJCValue;
        private Windows.Forms.ucListItem liInputProject;
        private Windows.Forms.ucListItem liOutputProject;
        private Windows.Forms.ucListComboItem lbRangeOptions;
        private Windows.Forms.ucListComboItem lbPType;
    }
}

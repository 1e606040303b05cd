/*
 * Lets the user pick an instrument type for a new task in two steps, then opens that instrument's
 * own setup form and keeps the task it produces. The five category radio buttons on the left each
 * rebuild the six shared instrument buttons on the right. Each rebuild sets a button's picture,
 * text and a Type in BindingObject. When an instrument button is tapped, btns_Tapped reads that
 * Type back and builds the form through reflection. It shows the form modally, and if that form
 * returns OK this form stores its RefTask and closes with OK. The public static
 * CreateInstrumentForm reaches the same forms starting from an existing task's category instead of
 * a button.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Documenting.Common;
using System.Reflection;
using VALBERA.Documenting;
using VALBERA.Resources;
using VALBERA.App.Task.Creation;

namespace VALBERA.App.Task
{
    /// <summary>
    /// Callers read NewTask only after ShowDialog returns OK, because that is the only path that
    /// sets it.
    /// </summary>
    public class CategoryForm : ucForm
    {
        /// <summary>
        /// Group the new task belongs to; it is passed unchanged as the Guid argument of every
        /// instrument form this form creates.
        /// </summary>
        private Guid _groupID;
        /// <summary>
        /// Stays null until an instrument form closes with OK, so a cancelled dialog leaves NewTask
        /// null.
        /// </summary>
        private TTask _newTask;

        private ucRadioButton liFlow;
        private ucRadioButton liLoop;
        private ucRadioButton liPressure;
        private ucRadioButton liTemperature;
        private ucRadioButton liValve;
        private ucPanel pnl_Instrument;
        private ucButton btnF1;
        private ucButton btnF2;
        private ucButton btnF3;
        private ucButton btnF4;
        private ucButton btnF5;
        private ucButton btnF6;
        private ucTitleBar titleBar;
        private ucPanel pnl;

        public TTask NewTask
        {
            get { return _newTask; }
        }

        private List<ucListItem> ucListItems = new List<ucListItem>();

        int pnlHeight = 0;
        int btnTopSpace = 5;
        /// <summary>
        /// Shared height of every category and instrument button; rows are placed 87 pixels apart,
        /// which is this height plus a 2 pixel gap.
        /// </summary>
        int btnHeight = 85;

        /// <summary>
        /// Category whose instruments the right-hand buttons currently show; the tap handlers
        /// compare against it so that re-tapping the same category does nothing.
        /// </summary>
        private ucRadioButton SelectedItem = null;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first, because the code below attaches new controls to pnl,
        /// which it creates, and overrides the title bar style it sets.
        /// </summary>
        public CategoryForm(Guid GroupID)
        {
            InitializeComponent();
            _groupID = GroupID;

            this.SuspendLayout();

            // Replaces the CloseOK style set in InitializeComponent, so only a close control is
            // offered; selection finishes through an instrument button instead of an OK button.
            titleBar.Style = TitleBarStyle.Close;
            titleBar.Title = StringsManager.GetString("New");

            liPressure = new ucRadioButton();
            liPressure.Size = new Size(148, btnHeight);
            // Category buttons sit at x 17 with width 148, ending at 165, just left of
            // pnl_Instrument at x 166. Their tops are 20, 107, 194, 281 and 368, each 87 apart.
            // Because Loop takes 194 and Flow takes 281, the on-screen order is Pressure,
            // Temperature, Loop, Flow, Valve, not the order they are created in.
            liPressure.Location = new System.Drawing.Point(17, 20);
            liPressure.Text = StringsManager.GetString("Task_Pressure");
            liPressure.Tapped += new EventHandler(liPressure_Tapped); 
            liPressure.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            liPressure.CheckedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            liPressure.Parent = pnl;

            liTemperature = new ucRadioButton();
            liTemperature.Size = new Size(148, btnHeight);
            liTemperature.Location = new Point(17, 107);
            liTemperature.Text = StringsManager.GetString("Task_Temperature"); 
            liTemperature.Tapped += new EventHandler(liTemperature_Tapped); 
            liTemperature.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            liTemperature.CheckedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            liTemperature.Parent = pnl;

            liFlow = new ucRadioButton();
            liFlow.Size = new Size(148, btnHeight);
            liFlow.Location = new System.Drawing.Point(17, 281);
            liFlow.Text = StringsManager.GetString("Task_Flow");
            liFlow.Tapped += new EventHandler(liFlow_Tapped);
            liFlow.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            liFlow.CheckedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            liFlow.Parent = pnl;

            liLoop = new ucRadioButton();
            liLoop.Size = new Size(148, btnHeight);
            liLoop.Location = new Point(17, 194);
            liLoop.Text = StringsManager.GetString("Task_Loop");
            liLoop.Tapped += new EventHandler(liLoop_Tapped);
            liLoop.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            liLoop.CheckedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            liLoop.Parent = pnl;

            liValve = new ucRadioButton();
            liValve.Size = new Size(148, btnHeight);
            liValve.Location = new System.Drawing.Point(17, 368);
            liValve.Text = StringsManager.GetString("ValveOpeningGauge");
            liValve.Tapped += new EventHandler(liValve_Tapped);
            liValve.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            liValve.CheckedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            liValve.Parent = pnl;

           
            // Holds the six instrument buttons. It spans x 166 to 464 inside the 480-wide pnl, and
            // its 540 height fits the last button, which ends at 435 + 85 = 520.
            pnl_Instrument = new ucPanel();
            pnl_Instrument.Size = new System.Drawing.Size(298, 540);
            pnl_Instrument.Location = new System.Drawing.Point(166, 20);
            // Stays hidden until a category handler fills the buttons and shows it; the pressure
            // call at the end of the constructor does that.
            pnl_Instrument.Visible = false;
            pnl_Instrument.Parent = pnl;

            // The six instrument buttons start hidden and get their picture, text and
            // BindingObject only from a category handler. All of them share btns_Tapped, which
            // works out the instrument from BindingObject rather than from which button was
            // tapped.
            btnF1 = new ucButton();
            btnF1.Visible = false;
            btnF1.Size = new System.Drawing.Size(298, btnHeight);
            // Instrument button tops are 0, 87, 174, 261, 348 and 435, the same 87 pixel pitch as
            // the category buttons.
            btnF1.Location = new System.Drawing.Point(0, 0 );
            btnF1.Tapped += new EventHandler(btns_Tapped);
            btnF1.Parent = pnl_Instrument;
            btnF1.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            btnF1.ActivedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            btnF1.Round = true;
            

            btnF2 = new ucButton();
            btnF2.Visible = false;
            btnF2.AutoAdjustmentFont = true;
            btnF2.Size = new System.Drawing.Size(298, btnHeight);
            btnF2.Location = new System.Drawing.Point(0, 87);
            btnF2.Tapped += new EventHandler(btns_Tapped);
            btnF2.Parent = pnl_Instrument; 
            btnF2.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            btnF2.ActivedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            btnF2.Round = true;
            

            btnF3 = new ucButton();
            btnF3.Visible = false;
            btnF3.AutoAdjustmentFont = true;
            btnF3.Size = new System.Drawing.Size(298, btnHeight);
            btnF3.Location = new System.Drawing.Point(0, 174);
            btnF3.Tapped += new EventHandler(btns_Tapped);
            btnF3.Parent = pnl_Instrument; 
            btnF3.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            btnF3.ActivedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            btnF3.Round = true; 
            

            btnF4 = new ucButton();
            btnF4.Visible = false;
            btnF4.AutoAdjustmentFont = true;
            btnF4.Size = new System.Drawing.Size(298, btnHeight);
            btnF4.Location = new System.Drawing.Point(0, 261);
            btnF4.Tapped += new EventHandler(btns_Tapped);
            btnF4.Parent = pnl_Instrument; 
            btnF4.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            btnF4.ActivedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            btnF4.Round = true; 
            
            btnF5 = new ucButton();
            btnF5.Visible = false;
            btnF5.AutoAdjustmentFont = true;
            btnF5.Size = new System.Drawing.Size(298, btnHeight);
            btnF5.Location = new System.Drawing.Point(0, 348);
            btnF5.Tapped += new EventHandler(btns_Tapped);
            btnF5.Parent = pnl_Instrument; 
            btnF5.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            btnF5.ActivedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            btnF5.Round = true; 
           

            btnF6 = new ucButton();
            btnF6.Visible = false;
            btnF6.AutoAdjustmentFont = true;
            btnF6.Size = new System.Drawing.Size(298, btnHeight);
            btnF6.Location = new System.Drawing.Point(0, 435);
            btnF6.Tapped += new EventHandler(btns_Tapped);
            btnF6.Parent = pnl_Instrument; 
            btnF6.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            btnF6.ActivedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            btnF6.Round = true; 
            

            // All six buttons draw their picture before their text.
            btnF1.TextImageRelationStyle = btnF2.TextImageRelationStyle = btnF3.TextImageRelationStyle = btnF4.TextImageRelationStyle = btnF5.TextImageRelationStyle = btnF6.TextImageRelationStyle = TextImageRelationStyle.ImageBeforeText;

            // Calls the handler directly because setting Checked does not go through Tapped. With
            // SelectedItem still null, this fills the buttons with the pressure instruments and
            // shows the panel, so the form opens with a category already chosen.
            this.liPressure_Tapped(liPressure, new EventArgs());
            this.liPressure.Checked = true;
         

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows four loop instruments in the first four buttons.
        /// </summary>
        private void liLoop_Tapped(object sender, EventArgs e)
        {
            // SelectedItem is null only before the first handler runs. After that, the reference
            // check skips the rebuild when Loop is already showing.
            if ((this.SelectedItem == null) ||  !object.ReferenceEquals(this.SelectedItem, this.liLoop))
            {
                // Hides all six first, so buttons left over from a category with more entries do
                // not stay on screen. For example, moving from Pressure (six buttons) to Loop
                // (four) leaves F5 and F6 hidden.
                this.btnF1.Visible = this.btnF2.Visible = this.btnF3.Visible = this.btnF4.Visible = this.btnF5.Visible = this.btnF6.Visible = false;

                this.btnF1.Visible = true;
                this.btnF1.Image = ImagesManager.Instruments.taskLoopDisplay;
                this.btnF1.ActiveImage = ImagesManager.Instruments.taskLoopDisplay_active;
                this.btnF1.Text = StringsManager.GetString("Task_LoopDisplayer");
                // BindingObject holds the form Type itself, not an instance; btns_Tapped creates
                // the instance only when the button is tapped.
                this.btnF1.BindingObject = typeof(LoopDisplerForm);

                this.btnF2.Visible = true;
                this.btnF2.Image = ImagesManager.Instruments.sensor;
                this.btnF2.ActiveImage = ImagesManager.Instruments.sensor_active;
                this.btnF2.Text = StringsManager.GetString("LoopSignalSource");
                this.btnF2.BindingObject = typeof(LoopTransmitterForm);

                this.btnF3.Visible = true;
                this.btnF3.Image = ImagesManager.Instruments.signalIsolator;
                this.btnF3.ActiveImage = ImagesManager.Instruments.signalIsolator_active;
                this.btnF3.Text = StringsManager.GetString("SignalIsolator");
                this.btnF3.BindingObject = typeof(SignalIsolatorForm);

                this.btnF4.Visible = true;
                this.btnF4.Image = ImagesManager.Instruments.temperatureSwitch;
                this.btnF4.ActiveImage = ImagesManager.Instruments.temperatureSwitch_active;
                this.btnF4.Text = StringsManager.GetString("Task_LimitSwitch");
                this.btnF4.BindingObject = typeof(LimitSwitchForm);
                 
                this.pnl_Instrument.Visible = true;
                this.SelectedItem = this.liLoop;
            }
        }

        /// <summary>
        /// Shows four flow instruments in the first four buttons, all with the same flowmeter
        /// picture.
        /// </summary>
        private void liFlow_Tapped(object sender, EventArgs e)
        {
            if ((this.SelectedItem == null) || !object.ReferenceEquals(this.SelectedItem, this.liFlow))
            {
                this.btnF1.Visible = this.btnF2.Visible = this.btnF3.Visible = this.btnF4.Visible = this.btnF5.Visible = this.btnF6.Visible = false;

                this.btnF1.Visible = true;
                this.btnF1.Image = ImagesManager.Instruments.flowmeter;
                this.btnF1.ActiveImage = ImagesManager.Instruments.flowmeter_active;
                this.btnF1.Text = StringsManager.GetString("Task_DPFlowmeters");
                this.btnF1.BindingObject = typeof(DPFlowmeterForm);

                this.btnF2.Visible = true;
                this.btnF2.Image = ImagesManager.Instruments.flowmeter;
                this.btnF2.ActiveImage = ImagesManager.Instruments.flowmeter_active;
                this.btnF2.Text = StringsManager.GetString("Task_InstantaneousFlowmeter");
                this.btnF2.BindingObject = typeof(InstantaneousFlowmeterForm);

                this.btnF3.Visible = true;
                this.btnF3.Image = ImagesManager.Instruments.flowmeter;
                this.btnF3.ActiveImage = ImagesManager.Instruments.flowmeter_active;
                this.btnF3.Text = StringsManager.GetString("Task_FlowIntegrator");
                this.btnF3.BindingObject = typeof(FlowIntegratorForm);

                this.btnF4.Visible = true;
                this.btnF4.Image = ImagesManager.Instruments.flowmeter;
                this.btnF4.ActiveImage = ImagesManager.Instruments.flowmeter_active;
                this.btnF4.Text = StringsManager.GetString("Task_VortexFlowmeter");
                // The button labelled with the Task_VortexFlowmeter text opens
                // TurbineFlowmeterForm. The static CreateInstrumentForm maps
                // InstrumentCategory.VortexFlowmeter to the same type, so edits reopen the same
                // form.
                this.btnF4.BindingObject = typeof(TurbineFlowmeterForm);

                this.pnl_Instrument.Visible = true;
                this.SelectedItem = this.liFlow;
            }
        }

        /// <summary>
        /// Shows six temperature instruments, one in every button.
        /// </summary>
        private void liTemperature_Tapped(object sender, EventArgs e)
        {
            if ((this.SelectedItem == null) || !object.ReferenceEquals(this.SelectedItem, this.liTemperature))
            {
                this.btnF1.Visible = this.btnF2.Visible = this.btnF3.Visible = this.btnF4.Visible = this.btnF5.Visible = this.btnF6.Visible = false;

                this.btnF1.Visible = true;
                this.btnF1.Image = ImagesManager.Instruments.temperatureIndicator;
                this.btnF1.ActiveImage = ImagesManager.Instruments.temperatureIndicator_active;
                this.btnF1.Text = StringsManager.GetString("TemperatureIndicator");
                this.btnF1.BindingObject = typeof(TemperatureIndicatorFrom);

                this.btnF2.Visible = true;
                this.btnF2.Image = ImagesManager.Instruments.temperatureIndicator;
                this.btnF2.ActiveImage = ImagesManager.Instruments.temperatureIndicator_active;
                this.btnF2.Text = StringsManager.GetString("TemperatureIndicatorWithSensor");
                this.btnF2.BindingObject = typeof(TemperatureIndicatorWithSensorForm);

                this.btnF3.Visible = true;
                this.btnF3.Image = ImagesManager.Instruments.temperatureTransmitter;
                this.btnF3.ActiveImage = ImagesManager.Instruments.temperatureTransmitter_active;
                this.btnF3.Text = StringsManager.GetString("TemperatureTransmitter");
                this.btnF3.BindingObject = typeof(TemperatureTransmitterForm);

                this.btnF4.Visible = true;
                this.btnF4.Image = ImagesManager.Instruments.temperatureTransmitter;
                this.btnF4.ActiveImage = ImagesManager.Instruments.temperatureTransmitter_active;
                this.btnF4.Text = StringsManager.GetString("TemperatureTransmitterWithSensor");
                this.btnF4.BindingObject = typeof(TemperatureTransmitterWithSensorForm);

                this.btnF5.Visible = true;
                // The two temperature switch entries reuse the pressure switch pictures.
                this.btnF5.Image = ImagesManager.Instruments.pressureSwitch;
                this.btnF5.ActiveImage = ImagesManager.Instruments.pressureSwitch_active;
                this.btnF5.Text = StringsManager.GetString("TemperatureSwitch");
                this.btnF5.BindingObject = typeof(TemperatureSwitchForm);

                this.btnF6.Visible = true;
                this.btnF6.Image = ImagesManager.Instruments.pressureSwitch;
                this.btnF6.ActiveImage = ImagesManager.Instruments.pressureSwitch_active;
                this.btnF6.Text = StringsManager.GetString("TemperatureSwitchWithSensor");
                this.btnF6.BindingObject = typeof(TemperatureSwitchWithSensorForm);


                this.pnl_Instrument.Visible = true;
                this.SelectedItem = this.liTemperature;
            }
        }




        /// <summary>
        /// Shows six pressure instruments, one in every button. The constructor calls this handler
        /// directly to set up the opening state.
        /// </summary>
        private void liPressure_Tapped(object sender, EventArgs e)
        {
            if ((this.SelectedItem == null) || !object.ReferenceEquals(this.SelectedItem, this.liPressure))
            {
                this.btnF1.Visible = this.btnF2.Visible = this.btnF3.Visible = this.btnF4.Visible = this.btnF5.Visible = this.btnF6.Visible = false;

                this.btnF1.Visible = true;
                this.btnF1.Image = ImagesManager.Instruments.pressureDialGauge;
                this.btnF1.ActiveImage = ImagesManager.Instruments.pressureDialGauge_active;
                this.btnF1.Text = StringsManager.GetString("PressureDialGauge");
                this.btnF1.BindingObject = typeof(DialGaugeForm);

                this.btnF2.Visible = true;
                this.btnF2.Image = ImagesManager.Instruments.pressureDigitalGauge;
                this.btnF2.ActiveImage = ImagesManager.Instruments.pressureDigitalGauge_active;
                this.btnF2.Text = StringsManager.GetString("PressureDigitalGauge");
                this.btnF2.BindingObject = typeof(DigitalGaugeForm);

                this.btnF3.Visible = true;
                this.btnF3.Image = ImagesManager.Instruments.pressureTransmitter;
                this.btnF3.ActiveImage = ImagesManager.Instruments.pressureTransmitter_active;
                this.btnF3.Text = StringsManager.GetString("PressureTransmitter");
                this.btnF3.BindingObject = typeof(TransmitterForm);

                this.btnF4.Visible = true;
                this.btnF4.Image = ImagesManager.Instruments.pressureSwitch;
                this.btnF4.ActiveImage = ImagesManager.Instruments.pressureSwitch_active;
                this.btnF4.Text = StringsManager.GetString("PressureSwitch");
                this.btnF4.BindingObject = typeof(PressureSwitchForm);

                this.btnF5.Visible = true;
                this.btnF5.Image = ImagesManager.Instruments.IPConverter  ;
                this.btnF5.ActiveImage = ImagesManager.Instruments.IPConverter_active;
                this.btnF5.Text = StringsManager.GetString("IPConverter");
                this.btnF5.BindingObject = typeof(IPConverterForm);

                this.btnF6.Visible = true;
                this.btnF6.Image = ImagesManager.Instruments.pressureSensor;
                this.btnF6.ActiveImage = ImagesManager.Instruments.pressureSensor_Active;
                this.btnF6.Text = StringsManager.GetString("PressureSensor");
                this.btnF6.BindingObject = typeof(PressureSensorForm);

                this.pnl_Instrument.Visible = true;
                this.SelectedItem = this.liPressure;
            }
        }

        /// <summary>
        /// Shows a single valve entry in the first button and hides the other five.
        /// </summary>
        private void liValve_Tapped(object sender, EventArgs e)
        {
            if ((this.SelectedItem == null) || !object.ReferenceEquals(this.SelectedItem, this.liValve))
            {
                // This handler does not set pnl_Instrument.Visible itself. The panel is shown by
                // the constructor's pressure call and nothing in this form hides it again.
                this.btnF1.Visible = this.btnF2.Visible = this.btnF3.Visible = this.btnF4.Visible = this.btnF5.Visible = this.btnF6.Visible = false;

                this.btnF1.Visible = true;
                this.btnF1.Image = ImagesManager.Instruments.ValveOpeningGaugeSmall;
                // Image and ActiveImage are the same picture here, so the button looks the same
                // when pressed.
                this.btnF1.ActiveImage = ImagesManager.Instruments.ValveOpeningGaugeSmall;
                this.btnF1.Text = StringsManager.GetString("ValveOpeningGauge");
                this.btnF1.BindingObject = typeof(ValveOpeningForm);
                this.SelectedItem = this.liValve;
            }
        }



        /// <summary>
        /// Builds a creation-mode instrument form for the tapped button and closes this form only
        /// if that instrument form returns OK.
        /// </summary>
        private void btns_Tapped(object sender, EventArgs e)
        {
            // The cast throws if sender is not a ucButton, so the null test below only covers a
            // null sender.
            ucButton btn = (ucButton)sender;
            if (btn != null)
            {
                // Buttons whose BindingObject is not a Type, including ones no category handler
                // has filled, fall through silently.
                Type insType = btn.BindingObject as Type;
                if (insType != null)
                {
                    // Passes the button's displayed, localized text as the category string and
                    // null as the task, because nothing exists yet in NEW mode. The static
                    // overload passes a resource key string in that position instead.
                    InstrumentInfoForm insfrm = CreateInstrumentForm(insType, btn.Text, CreationMode.NEW, null, this._groupID) ;

                    // Null comes back when the type has no matching public constructor or the
                    // built object is not an InstrumentInfoForm; the tap is then ignored.
                    if (insfrm != null)
                    {
                        // On any result other than OK, this form stays open and _newTask keeps its
                        // previous value, so the user can pick another instrument.
                        if (insfrm.ShowDialog() == DialogResult.OK)
                        {
                            this._newTask = insfrm.RefTask;
                            // Setting DialogResult on a modal form closes it and returns OK to the
                            // code that opened it; the new task must be stored before this line.
                            DialogResult = DialogResult.OK;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a public instance constructor taking exactly (string, CreationMode, TTask,
        /// Guid), in that order, and calls it with the given values. A type without that exact
        /// signature yields null rather than an exception. An exception thrown inside the
        /// constructor is raised by Invoke wrapped in a TargetInvocationException.
        /// </summary>
        private static InstrumentInfoForm CreateInstrumentForm(Type formtype, string category, CreationMode mode, TTask task, Guid guid)
        {
            ConstructorInfo constructor = formtype.GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, new Type[] { typeof(string), typeof(CreationMode), typeof(TTask), typeof(Guid) }, null);
            if (constructor != null)
            {
                // The cast uses as, so a constructed object that is not an InstrumentInfoForm is
                // dropped and null is returned.
                InstrumentInfoForm frm = constructor.Invoke(new object[] { category, mode, task, guid }) as InstrumentInfoForm;

                return frm;
            }

            return null;
        }

        /// <summary>
        /// Maps an existing task's InstrumentCategory to its form type and category string, then
        /// builds it through the reflective overload. Task must not be null, since task.Category is
        /// read first. Any category without a case here leaves formtype null and the method returns
        /// null. The mapping has to list the same form types the tap handlers bind, or a task
        /// created from a button could not be reopened.
        /// </summary>
        public static InstrumentInfoForm CreateInstrumentForm(TTask task, CreationMode mode, Guid guid)
        {
            Type formtype = null; string category = null;
            switch (task.Category)
            {
                case InstrumentCategory.PressureDialGauge:
                    formtype = typeof(DialGaugeForm);
                    // Category strings here are the resource keys the tap handlers pass to
                    // StringsManager.GetString, not translated text. Each flow key carries its
                    // Task_ prefix, such as Task_DPFlowmeters.
                    category = "PressureDialGauge";
                    break;
                case InstrumentCategory.PressureDigitalGauge:
                    formtype = typeof(DigitalGaugeForm);
                    category = "PressureDigitalGauge";
                    break;
                case InstrumentCategory.PressureSwitch:
                    formtype = typeof(PressureSwitchForm);
                    category = "PressureSwitch";
                    break;
                case InstrumentCategory.PressureTransmitter:
                    formtype = typeof(TransmitterForm);
                    category = "PressureTransmitter";
                    break;
                case InstrumentCategory.IPConverter:
                    formtype = typeof(IPConverterForm);
                    category = "IPConverter";
                    break;
                case InstrumentCategory.PressureSensor:
                    formtype = typeof(PressureSensorForm);
                    category = "PressureSensor";
                    break;
                case InstrumentCategory.TemperatureIndicator:
                    formtype = typeof(TemperatureIndicatorFrom);
                    category = "TemperatureIndicator";
                    break;
                case InstrumentCategory.TemperatureTransmitter:
                    formtype = typeof(TemperatureTransmitterForm);
                    category = "TemperatureTransmitter";
                    break;
                case InstrumentCategory.TemperatureTransmitterWithSensor:
                    formtype = typeof(TemperatureTransmitterWithSensorForm);
                    category = "TemperatureTransmitterWithSensor";
                    break;

                case InstrumentCategory.TemperatureSwitch:
                    formtype = typeof(TemperatureSwitchForm);
                    category = "TemperatureSwitch";
                    break;
                case InstrumentCategory.TemperatureSwitchWithSensor:
                    formtype = typeof(TemperatureSwitchWithSensorForm);
                    category = "TemperatureSwitchWithSensor";
                    break;
                case InstrumentCategory.TemperatureIndicatorWithSensor:
                    formtype = typeof(TemperatureIndicatorWithSensorForm);
                    category = "TemperatureIndicatorWithSensor";
                    break;
                case InstrumentCategory.DPFlowmeter:
                    formtype = typeof(DPFlowmeterForm);
                    category = "Task_DPFlowmeters";
                    break;
                case InstrumentCategory.FlowIntegrator:
                    formtype = typeof(FlowIntegratorForm);
                    category = "Task_FlowIntegrator";
                    break;
                case InstrumentCategory.InstantaneousFlowmeter:
                    formtype = typeof(InstantaneousFlowmeterForm);
                    category = "Task_InstantaneousFlowmeter";
                    break;
                case InstrumentCategory.VortexFlowmeter:
                    formtype = typeof(TurbineFlowmeterForm);
                    category = "Task_VortexFlowmeter";
                    break;

                case InstrumentCategory.LoopIndicator:
                    // LoopIndicator maps to LoopDisplerForm, the type bound to the loop category's
                    // first button.
                    formtype = typeof(LoopDisplerForm);
                    category = "Task_LoopDisplayer";
                    break;
                case InstrumentCategory.LoopTransmitter:
                    formtype = typeof(LoopTransmitterForm);
                    category = "LoopSignalSource";
                    break;
                case InstrumentCategory.SignalIsolator:
                    formtype = typeof(SignalIsolatorForm);
                    category = "SignalIsolator";
                    break;
                case InstrumentCategory.LoopLimitSwitch:
                    formtype = typeof(LimitSwitchForm);
                    category = "Task_LimitSwitch";
                    break;
                case InstrumentCategory.ValveOpening:
                    formtype = typeof(ValveOpeningForm);
                    category = "ValveOpeningGauge";
                    break;
            }

            if (formtype != null)
            {
                // The task is passed through as given, so the form receives the existing task
                // along with the caller's mode and group.
                return CreateInstrumentForm(formtype, category, mode, task, guid);
            }

            return null; 
        }

        /// <summary>
        /// Disposes the designer container when one exists, then lets the base form dispose its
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

        #region  

        /// <summary>
        /// Sets up the 480 by 800 borderless form. The title bar sits at y 50, and the scrolling
        /// panel starts at y 120 and is 680 high, so the panel reaches the bottom edge exactly.
        /// Sizes are scaled from a 96 DPI baseline.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.pnl = new VALBERA.Windows.Forms.ucPanel();
            this.SuspendLayout();
            // 
            // ucTitleBar1
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "ucTitleBar1";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.CloseOK;
            this.titleBar.TabIndex = 0;

            this.pnl.AutoScroll = true;
            this.pnl.Location = new System.Drawing.Point(0, 120);
            this.pnl.Name = "pnl";
            this.pnl.Size = new System.Drawing.Size(480, 680);
             
            // 
            // CategoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.pnl);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CategoryForm";
            this.Text = "InstrumentSelectForm";
            this.ResumeLayout(false);

        }
        #endregion
  
    }

     
}

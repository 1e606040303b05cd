/*
 * Shows live values from the fieldbus service as a display channel, and defines the string length
 * constants used for fixed-size name buffers. A FieldbusChannel polls FieldbusService.Entity on a
 * timer that stays disabled until StartToRead. StopToRead disables it again and clears the
 * service's async worker list. Each tick stores the latest ProcessVariable and raises the change
 * events. The text properties read that stored variable, so they show the last successful poll.
 * The decimal count is written by both the poll and the PvDecimals setter, which also copies it
 * into the service's resolution dictionary.
 */
using System;
using System.Drawing;
using VALBERA.Module.ChannelConfigs;
using SelreFen.Application.Core;
using System.Threading;
using VALBERA.Core;
using VALBERA.Module.Common;
using VALBERA.Module.Base;
using System.Runtime.InteropServices;

namespace VALBERA.Module.Fieldbus
{
    public class FieldbusChannel:VALBERA.Module.BaseChannels.BaseChannel
    {
        /// <summary>
        /// Used as the width limit both for the range and for TextFormat.Format when the value text
        /// is built.
        /// </summary>
        private const int PV_TEXT_MAX_LENGTH = 7;
        /// <summary>
        /// Created in the constructor with an infinite due time, so no poll runs until StartToRead.
        /// </summary>
        private Timer timer = null;
        /// <summary>
        /// Starts with every part null, so before the first poll PVText is empty, ItemText falls
        /// back to Name and UnitName is empty.
        /// </summary>
        private ProcessVariable variable = new ProcessVariable(null, null, null, null);
        private iVersion swVersion = iVersion.Default;
        private FieldbusChannelSettings channelSetting = new FieldbusChannelSettings();
        /// <summary>
        /// Initial decimal count. It is kept until a poll brings a nonzero decimals value or
        /// PvDecimals is set.
        /// </summary>
        protected int _Decimals = FieldbusService.Entity.DefaultDecimals;

    
        public void SetIsOnLine(bool isonline)
        {
        	this.IsOnline = isonline;
        	
        }
        
        public iVersion SWVersion
        {
            get { return swVersion; }
            set { swVersion = value; }
        }
        public override string RangeText
        {
            get { return string.Empty; }

        }

        /// <summary>
        /// construct
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="funcType"></param>
        /// <param name="normal"></param>
        /// <param name="active"></param>
	   public FieldbusChannel(Guid id, string name,FunctionType funcType, Image normal, Image active)
            : base(id, name, funcType, normal, active)
        {
            // The state argument true reaches SetProcessValues as sth, which does not read it.
            this.timer = new Timer(SetProcessValues, true, System.Threading.Timeout.Infinite, 330);
            this.Range = new TRange(name, PV_TEXT_MAX_LENGTH, -30, 30, ElectricUnit.mA, "", -31, 31, 7);
            this.TaredVar = new TVar(this.Range);
            this.SensorTrimmedVar = new TVar(this.Range);
            this.PV = this.TaredVar;
            // Any function type other than Fieldbus_FF gets the PA task name.
            this.TaskName = funcType == FunctionType.Fieldbus_FF ? "FF" : "PA";
        }

        /// <summary>
        /// refresh
        /// </summary>
        /// <param name="sth"></param>
        public virtual void SetProcessValues(object sth)
        {
            try
            {
                // Runs on a thread-pool thread on each tick. While the device is not connected the
                // stored variable and its events stay unchanged.
                if (FieldbusService.Entity.DeviceIsConnected())
                {
                    this.variable = FieldbusService.Entity.GetProcessVariable();
                    this.TriggerOnTaredVarChanged(this.TaredVar);
                    this.TriggerOnProcessValueChanged();

                    // A zero from the device is taken as no value and keeps the previous count, so
                    // a poll can never set zero decimals; only PvDecimals can.
                    if (variable.decimals != 0)
                        _Decimals = variable.decimals;
                }
            }
            catch(Exception ex)
            {
            	// Exceptions are logged and swallowed, so one failed poll neither stops the timer
            	// nor escapes the thread-pool callback.
            	SelreFen.IO.Log.LogHelper.WriteDebug(typeof(FieldbusChannel), ex.Message+ex.StackTrace);
            }
        }

        public override string PVText
        {
            get
            {
                if(!String.IsNullOrEmpty(variable.Value))
                {
                	// A value containing four dashes is passed through unchanged as a placeholder,
                	// without parsing.
                	if(variable.Value.IndexOf("----")>=0)
                	{
                		  return variable.Value;
                	}else
                	{
                        try
                        {
                        	// Parses with the current culture. Text that is not a number throws,
                        	// is logged below, and the property returns an empty string. A result
                        	// of NaN shows as ----, and negative or positive infinity shows as -OL
                        	// or +OL.
                        	float result=float.Parse(variable.Value);
                        	if(float.IsNaN(result))
                        	{
                        		return "----";
                        	}
                        	else if(float.IsNegativeInfinity(result))
                        	{
                        		return "-OL";
                        	}
                        	else if(float.IsPositiveInfinity(result))
                        	{
                        		return "+OL";
                        	}else
                        		return TextFormat.Format(result, PV_TEXT_MAX_LENGTH, this.Decimals);
                        }
                        catch(Exception ex)
                        {
                        	SelreFen.IO.Log.LogHelper.WriteDebug(typeof(FieldbusChannel), ex.StackTrace);
                        }
                	} 
                }
                return string.Empty;
            }

        }
       
        public override bool SVVisible
        {
           get
           {
           	return true;
           }
        }
        
        public override string SVItemText     
        {       
            get 
            {
           	  return this.variable.Status == null 
	               ? string.Empty
	               : this.variable.Status;
            }
        }
    
        public override string SVText
        {
            get { return string.Empty; }
        }

        public override ChannelSettings ChannelSettings
        {
            get
            {
                return this.channelSetting;
            }
        }


        public override string ItemText
        {
            get
            {
                // A null label falls back to the channel name; otherwise the label text is
                // translated through FieldbusService.
                return variable.Label == null ? Name : FieldbusService.GetTranslatedLabel(variable.Label);
            }

        }
        public override string UnitName
        {
            get
            {
                return variable.Unit == null ? string.Empty : variable.Unit;
            }

        }

        /// <summary>
        /// start to read data
        /// </summary>
        public void StartToRead()
        {
            
            // First poll after 50 ms, then one every 330 ms.
            timer.Change(50, 330);
        }
        /// <summary>
        /// stop read data
        /// </summary>
        public void StopToRead()
        {
            // Stops further ticks, though a callback already running can still finish after this
            // returns.
            timer.Change(Timeout.Infinite, 330);
            FieldbusService.Entity.AsyncWorker.ClearList();
        }

        public override int Decimals
        {
            get
            {
                return this._Decimals;
            }
        }
        public int PvDecimals
        {
            set
            {
                _Decimals = value;
                // The cast to byte wraps values outside 0 to 255; for example, 300 is stored as 44
                // while _Decimals keeps 300.
                variable.decimals = (byte)_Decimals;
                // Only updates an entry that already exists for this variable's name and never
                // adds one.
                if(variable.Name != null && FieldbusService.Entity.dictProcessVariableResolution.ContainsKey(variable.Name))
                {
                	FieldbusService.Entity.dictProcessVariableResolution[variable.Name]=variable.decimals;
                }
            }
            get{ return this._Decimals;}
        }

    }



    /// <summary>
    /// MaxLength also fixes the marshalled size of T_CalibrationItem.Name and the number of bytes
    /// its ToString decodes.
    /// </summary>
    public class StrLength
    {
        /// <summary>
        /// general, tag/desc/model/manufacture/writeprotect/date
        /// </summary>
        public const int NormalLength = 16;

        /// <summary>
        /// special, device id
        /// </summary>
        public const int MidLength = 32;

        /// <summary>
        /// max length: long tag
        /// </summary>
        public const int MaxLength = 64;
    }
}

/*
 * Holds one float reading, named as kilopascals, together with its DateTime, set once through the
 * constructor and exposed read-only to other classes.
 */
using System;
using System.Windows.Forms;
using SelreFen.Application.Core.DataProcessing;
using VALBERA.Communication;
using VALBERA.Module;
using VALBERA.Core;
using VALBERA.Communication.Items;
using VALBERA.Communication.Devices;
using VALBERA.Communication.Interfaces;
using SelreFen.IO.FileProcessor;
using SelreFen.FileSystem;
using VALBERA.Core.Shell.Toolbox.Services.Authentication;
using VALBERA.Communication.Impl;
using VALBERA.Communication.Global;
using VALBERA.Core.Shell.DataAccess;

namespace VALBERA.Module.Pressure
{
    public class OverPItem
    {
        public float Value_kPa
        {
            get { return _value_kPa; }
            // The private setter means code outside this class can read the value but not change
            // it.
            private set { _value_kPa = value; }
        }

        public DateTime DateTime
        {
            get { return _dateTime; }
            private set { _dateTime = value; }
        }

        private float _value_kPa;
        private DateTime _dateTime;

        /// <summary>
        /// Stores both arguments exactly as given, without range checks, unit conversion or
        /// time-zone adjustment.
        /// </summary>
        public OverPItem(float value_kPa, DateTime dateTime)
        {
            _value_kPa = value_kPa;
            _dateTime = dateTime;
        }
    }
}

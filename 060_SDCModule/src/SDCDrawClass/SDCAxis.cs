namespace SDCModule.SDCDrawClass
{
    using global::SDCModule.SDCDataExchange;
    using System;

    /// <summary>
    /// SDCAxis is responsible for saving SDChCaxis resource and that's information.
    /// </summary>
    public class SDCAxis
    {
        /// <summary>
        /// Save the pointer of SDChCaxis resource.
        /// SDChCaxis is used for handling a SDChCaxis resource
        /// </summary>
        protected IntPtr hCaxisPtr;
        /// <summary>
        /// Save the name of SDCAxis
        /// </summary>
        private string label;
        /// <summary>
        /// Save the help of SDCAxis
        /// </summary>
        private string help;

        public string Label
        {
            get
            {
                return this.label;
            }

            protected set
            {
                this.label = value;
            }
        }

        public string Help
        {
            get
            {
                return this.help;
            }

            protected set
            {
                this.help = value;
            }
        }

        private double maxValue;

        /// <summary>
        /// Save the maximum value of SDCAxis
        /// </summary>
        public double MaxValue
        {
            get
            {
                return this.maxValue;
            }

            protected set
            {
                this.maxValue = value;
            }
        }

        private double minValue;

        /// <summary>
        /// Save the minimum value of SDCAxis
        /// </summary>
        public double MinValue
        {
            get
            {
                return this.minValue;
            }

            protected set
            {
                this.minValue = value;
            }
        }

        private bool isLog;

        /// <summary>
        /// Save that is SDCAxis logarithmic or not
        /// </summary>
        public bool IsLog
        {
            get
            {
                return this.isLog;
            }

            protected set
            {
                this.isLog = value;
            }
        }

        private string unit;

        /// <summary>
        /// Save the unit of SDCAxis
        /// </summary>
        public string Unit
        {
            get
            {
                return this.unit;
            }

            protected set
            {
                this.unit = value;
            }
        }

        /// <summary>
        /// The Default Constructor of SDCAxis class
        /// </summary>
        /// <param name="hcaxisPtr">The hCAxis handle associate with this SDCAxis instance</param>
        public SDCAxis(IntPtr hcaxisPtr)
        {
            // These defaults remain when the handle is zero: empty strings and a 0.0 to 0.0 range.
            this.Label = string.Empty;
            this.Help = string.Empty;
            this.MaxValue = 0.0;
            this.MinValue = 0.0;
            this.IsLog = false;
            this.Unit = string.Empty;

            // Must be set before the refresh call, which reads only this handle.
            this.hCaxisPtr = hcaxisPtr;

            // The return code is discarded here; call InitialOrRefreshAxis to learn whether every
            // attribute was read.
            this.InitialOrRefreshAxis();
        }

        /// <summary>
        /// Refresh the SDCAxis instance.
        /// </summary>
        public RETURNCODE InitialOrRefreshAxis()
        {
            // Stays FAILURE for a zero handle, and then no property is touched, so a refresh keeps
            // the earlier values.
            RETURNCODE returnValue = RETURNCODE.FAILURE;
            string valueString = string.Empty;
            double valueDouble = 0.0;

            if (this.hCaxisPtr != IntPtr.Zero)
            {
                // Assume success; each failed read below drops it to FAILURE, but the remaining
                // reads still run, so one bad attribute never blocks the others.
                returnValue = RETURNCODE.SUCCESS;

                if (SDChCitemBaseInterface.GethCbaseItemLabel(this.hCaxisPtr, out valueString) == RETURNCODE.SUCCESS)
                {
                    this.Label = valueString;
                }
                else
                {
                    // A failed read clears the old value instead of keeping it.
                    this.Label = string.Empty;
                    returnValue = RETURNCODE.FAILURE;
                }

                if (SDChCitemBaseInterface.GethCbaseItemHelp(this.hCaxisPtr, out valueString) == RETURNCODE.SUCCESS)
                {
                    this.Help = valueString;
                }
                else
                {
                    this.Help = string.Empty;
                    returnValue = RETURNCODE.FAILURE;
                }

                // Both range reads share valueDouble; each failure branch writes 0.0 explicitly,
                // so a value left over from the maximum cannot become the minimum.
                if (SDChCaxisInterface.SDChCaxisGetMaxValueInDouble(this.hCaxisPtr, ref valueDouble) == RETURNCODE.SUCCESS)
                {
                    this.MaxValue = valueDouble;
                }
                else
                {
                    this.MaxValue = 0.0;
                    returnValue = RETURNCODE.FAILURE;
                }

                if (SDChCaxisInterface.SDChCaxisGetMinValueInDouble(this.hCaxisPtr, ref valueDouble) == RETURNCODE.SUCCESS)
                {
                    this.MinValue = valueDouble;
                }
                else
                {
                    this.MinValue = 0.0;
                    returnValue = RETURNCODE.FAILURE;
                }

                // This read has no failure path, so the logarithmic flag never affects the return
                // code.
                this.IsLog = SDChCaxisInterface.SDChCaxisIsLogarithmic(this.hCaxisPtr);

                if (SDChCaxisInterface.hCaxisGetUnitString(this.hCaxisPtr, out valueString) == RETURNCODE.SUCCESS)
                {
                    this.Unit = valueString;
                }
                else
                {
                    this.Unit = string.Empty;
                    returnValue = RETURNCODE.FAILURE;
                }
            }

            return returnValue;
        }
    }
}

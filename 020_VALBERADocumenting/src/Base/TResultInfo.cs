using System;
using SelreFen.Application.Core;
using VALBERA.Documenting.Common;

namespace VALBERA.Documenting.Base
{
    /// <summary>
    /// A saved test result of a task: found or left, passed or not, who made it when and in what
    /// ambient, with which standards and test settings, the readings, and a note.
    /// </summary>
    public class TResultInfo
    {
        public TResultInfo(Guid taskID, ResultType resultType, bool isPassed, string executePerson, double temperature,
            Unit temperatureUnit, double humidity, TTestInfo testInfo, TStandardInfo[] inputStandards, TStandardInfo[] outputStandards,
            TResultData resultData, string note)
            : this(Guid.NewGuid(), taskID, resultType, isPassed, executePerson, DateTime.Now, temperature, temperatureUnit, humidity,
            testInfo, inputStandards, outputStandards, resultData, note)
        {
        }

        public TResultInfo(Guid id, Guid taskID, ResultType resultType, bool isPassed, string executePerson, DateTime executeDateTime,
            double temperature, Unit temperatureUnit, double humidity, TTestInfo testInfo, TStandardInfo[] inputStandards,
            TStandardInfo[] outputStandards, TResultData resultData, string note)
        {
            ID = id;
            TaskID = taskID;
            ResultType = resultType;
            IsPassed = isPassed;
            ExecutePerson = executePerson ?? string.Empty;
            ExecuteDateTime = executeDateTime;
            Temperature = temperature;
            TemperatureUnit = temperatureUnit;
            Humidity = humidity;
            TestInfo = testInfo;
            InputStandards = inputStandards;
            OutputStandards = outputStandards;
            ResultData = resultData;
            Note = note ?? string.Empty;
        }

        public Guid ID { get; private set; }
        public Guid TaskID { get; private set; }
        public ResultType ResultType { get; private set; }
        public bool IsPassed { get; private set; }
        public string ExecutePerson { get; private set; }
        public DateTime ExecuteDateTime { get; private set; }
        public double Temperature { get; private set; }
        public Unit TemperatureUnit { get; private set; }
        /// <summary>
        /// Relative humidity in percent.
        /// </summary>
        public double Humidity { get; private set; }
        public TTestInfo TestInfo { get; private set; }
        public TStandardInfo[] InputStandards { get; private set; }
        public TStandardInfo[] OutputStandards { get; private set; }
        public TResultData ResultData { get; private set; }
        public string Note { get; private set; }
    }
}

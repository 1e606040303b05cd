/*
 * Reads and writes the AC calibration tables of the ADCurrent module over remote commands, and
 * maps calibration-item indexes to module item ids. Each handler takes a CommandInfo whose
 * ParamInfo list holds the command arguments as strings. It checks and parses those arguments,
 * then reads or writes a CalibrationDataFor2D record through ADCurrent.Commands. Getters format
 * the record as comma-separated text, with quoted comma-joined lists and a trailing year, month
 * and day, and pass it to ScpiListener.Entity.WriteToOutBuffer; setters accept the same list
 * shape. Bad arguments and failed reads queue an error and return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelreFen.Protocols.SCPI;
using SelreFen.Application.Core;
using VALBERA.Module;
using VALBERA.Diagnosis;
using VALBERA.UI.Base;
using VALBERA.Module.Common;
using VALBERA.Module.Base;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS;


namespace VALBERA.SCPI
{
    public partial class SCPICommand
    {
        /// <summary>
        /// Answers a query for the full AC correction table by reading three stored sets in turn
        /// and joining them into one record before replying. The first argument picks factory or
        /// local data. Any failed read queues GenericError and stops at once, so no partial reply
        /// is written.
        /// </summary>
        private static bool GetACMAC2CalibrateData(CommandInfo commandInfo)
        {
            CalibrationRole calDataType = new CalibrationRole();
            byte caliItemId = VALBERA.Module.ADCurrent.ADCurrent.GetACCalItemId;
            CalibrationDataFor2D item = null;
            // Only an exact match with factorCalibrationCode selects factory data; any other
            // value, including a mistyped one, reads local data.
            if (commandInfo.ParamInfo[0].Value == factorCalibrationCode)
            {
                calDataType = CalibrationRole.Factory;
            }
            else
            {
                calDataType = CalibrationRole.Local;
            }

            bool status = false;
            List<float> calPointsVoltage = new List<float>();
            List<float> calPointsFrequency = new List<float>();
            List<float>actualVoltage = new List<float>();
            List<float> actualFrequency = new List<float>();
            int i = 0;
            // Set indexes 0, 1 and 2 are read in that order, and their points are appended in that
            // order. For example, two voltage points per set give six voltage points in the
            // combined lists.
            for (i = 0; i < 3; i++)
            {
                status = VALBERA.Module.ADCurrent.ADCurrent.Commands.GetCalibrationDataAC(calDataType, 
                    caliItemId, (byte)i, out item);
                if (!status)
                {
                    AddMessageToErrorQueue(ExecutionError.GenericError, commandInfo);
                    return false;
                }
                calPointsVoltage.AddRange(item.CalibrationPointsVoltage);
                calPointsFrequency.AddRange(item.CalibrationPointsFrequency);
                actualVoltage.AddRange(item.ActualPointsVoltage);
                actualFrequency.AddRange(item.ActualPointsFrequency);

            }
            // The record from the last read (index 2) is reused as the container for the combined
            // lists. Its other fields, such as PointCountFrequency and CalibrationDate, still come
            // from that last set only.
            item.ActualPointsFrequency = actualFrequency.ToArray();
            item.ActualPointsVoltage = actualVoltage.ToArray();
            item.CalibrationPointsFrequency = calPointsFrequency.ToArray();
            item.CalibrationPointsVoltage = calPointsVoltage.ToArray();
            // The voltage count is fixed at 6 rather than taken from the joined list length, so
            // the reply header reports 6 whatever the sets actually held.
            item.PointCountVoltage = 6;

            string reply = "";
            if (item != null)
            {

                StringBuilder stringBuilder = new StringBuilder();
                // Reply layout: voltage count, frequency count, then four quoted lists
                // (calibration voltages, calibration frequencies, actual voltages, actual
                // frequencies), then the date. An example is 6,2,"1,2,...","50,60",...,2,1,5 for a
                // year-2, month-1, day-5 date.
                stringBuilder.Append(item.PointCountVoltage.ToString());
                stringBuilder.Append(",");
                stringBuilder.Append(item.PointCountFrequency.ToString());
                stringBuilder.Append(",");
                // The opening quote is written before the loop, and the closing quote is written
                // only together with the last element.
                stringBuilder.Append("\"");
                for (int j = 0; j < item.CalibrationPointsVoltage.Length; j++)
                {

                    stringBuilder.Append(item.CalibrationPointsVoltage[j].ToString());
                    if (j < item.CalibrationPointsVoltage.Length - 1)
                    {
                        stringBuilder.Append(",");
                    }
                    else
                    {
                        stringBuilder.Append("\"");
                    }
                }
                stringBuilder.Append(",");
                stringBuilder.Append("\"");
                for (int j = 0; j < item.CalibrationPointsFrequency.Length; j++)
                {

                    stringBuilder.Append(item.CalibrationPointsFrequency[j].ToString());
                    if (j < item.CalibrationPointsFrequency.Length - 1)
                    {
                        stringBuilder.Append(",");
                    }
                    else
                    {
                        stringBuilder.Append("\"");
                    }
                }
                stringBuilder.Append(",");
                stringBuilder.Append("\"");
                for (int j = 0; j < item.ActualPointsVoltage.Length; j++)
                {

                    stringBuilder.Append(item.ActualPointsVoltage[j].ToString());
                    if (j < item.ActualPointsVoltage.Length - 1)
                    {
                        stringBuilder.Append(",");
                    }
                    else
                    {
                        stringBuilder.Append("\"");
                    }
                }
                stringBuilder.Append(",");
                stringBuilder.Append("\"");
                for (int j = 0; j < item.ActualPointsFrequency.Length; j++)
                {

                    stringBuilder.Append(item.ActualPointsFrequency[j].ToString());
                    if (j < item.ActualPointsFrequency.Length - 1)
                    {
                        stringBuilder.Append(",");
                    }
                    else
                    {
                        stringBuilder.Append("\"");
                    }
                }

                // Only the date part of CalibrationDate is sent, as separate year, month and day
                // numbers without zero padding.
                string time = string.Format(",{0},{1},{2}",
                item.CalibrationDate.Year.ToString(),
                item.CalibrationDate.Month.ToString(),
                item.CalibrationDate.Day.ToString());
                stringBuilder.Append(time);
                reply = stringBuilder.ToString();
            }
            // The reply is written even if it is empty, and the method reports success.
            ScpiListener.Entity.WriteToOutBuffer(reply);
            return true;
        }

        /// <summary>
        /// Stores an AC correction table built from the command arguments. Argument 0 is a flag:
        /// "1" also writes the table's parameter data. Arguments 1 and 2 are the voltage and
        /// frequency point counts. Arguments 3 to 6 are quoted lists: calibration voltages,
        /// calibration frequencies, actual voltages and actual frequencies. Arguments 7 to 9 are
        /// year, month and day.
        /// </summary>
        private static bool SetACMAC2CalibrateData(CommandInfo commandInfo)
        {

            byte caliItemId = VALBERA.Module.ADCurrent.ADCurrent.GetACCalItemId;
            byte calVariablePointNum;
            byte calFrequencyPointNum;
            string[] calVariableData = null;
            string[] calFrequencyData = null;
            string[] actualVariableData = null;
            string[] actualFrequencyData = null;
            List<float> calVariable = new List<float>();
            List<float> calFrequency = new List<float>();
            List<float> actualVariable = new List<float>();
            List<float> actualFrequency = new List<float>();
            // Only the exact string "1" enables the extra parameter write; "1.0" or " 1" do not.
            bool isAllofRange = commandInfo.ParamInfo[0].Value.Equals("1");
            CalibrationDataFor2D calInfo=null;

            try
            {
                // Byte.Parse throws for text that is not a number or for values above 255. The
                // catch below turns that into ParameterNotAllowed.
                calVariablePointNum = Byte.Parse(commandInfo.ParamInfo[1].Value);
                calFrequencyPointNum = Byte.Parse(commandInfo.ParamInfo[2].Value);
                // A quoted list needs more than two characters to hold at least one value inside
                // its quotes. Two characters such as "" are rejected before Substring can run.
                if (commandInfo.ParamInfo[3].Value.Length > 2 
                    && commandInfo.ParamInfo[4].Value.Length > 2
                    && commandInfo.ParamInfo[5].Value.Length > 2
                    && commandInfo.ParamInfo[6].Value.Length > 2)
                {
                    // Substring(1, Length - 2) drops the first and last characters, which are
                    // taken to be the quotes, without checking what they are. The rest is split on
                    // commas, so empty entries stay in the array and later fail float.Parse.
                    calVariableData = commandInfo.ParamInfo[3].Value.Substring(1,
                        commandInfo.ParamInfo[3].Value.Length - 2).Split(',').ToArray();
                    calFrequencyData = commandInfo.ParamInfo[4].Value.Substring(1,
                       commandInfo.ParamInfo[4].Value.Length - 2).Split(',').ToArray();
                    actualVariableData = commandInfo.ParamInfo[5].Value.Substring(1,
                       commandInfo.ParamInfo[5].Value.Length - 2).Split(',').ToArray();
                    actualFrequencyData = commandInfo.ParamInfo[6].Value.Substring(1,
                       commandInfo.ParamInfo[6].Value.Length - 2).Split(',').ToArray();
                }
                else
                {
                    AddMessageToErrorQueue(CommandError.ParameterNotAllowed, commandInfo);
                    return false;
                }
                int calPointCount;
                // The actual-value lists hold one value per voltage and frequency pair. For
                // example, 2 voltage points and 3 frequency points need 6 actual voltages and 6
                // actual frequencies. An int is used so that 255 * 255 cannot overflow.
                calPointCount = calVariablePointNum * calFrequencyPointNum;
                // The list lengths must match the declared counts exactly, so extra or missing
                // values are rejected before any parsing.
                if ((calVariableData.Length != calVariablePointNum)
                    || (calFrequencyData.Length != calFrequencyPointNum)
                    || actualVariableData.Length != calPointCount
                    || actualFrequencyData.Length != calPointCount)
                    {
                        AddMessageToErrorQueue(CommandError.ParameterNotAllowed, commandInfo);
                        return false;
                    }
                    
                int year;
                int month;
                int day;
                DateTime time;
                // The date parts are parsed as floats and rounded, so "2.0" is accepted. An
                // impossible date, such as month 13, makes the DateTime constructor throw, and the
                // catch reports ParameterNotAllowed.
                year = ScpiListener.DecimalRound( float.Parse(commandInfo.ParamInfo[7].Value));
                month = ScpiListener.DecimalRound( float.Parse(commandInfo.ParamInfo[8].Value));
                day = ScpiListener.DecimalRound( float.Parse(commandInfo.ParamInfo[9].Value));
                // The time of day is taken from the local clock at the moment of the command, not
                // from the arguments.
                time = new DateTime(year, month, day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                for (int i = 0; i < calVariablePointNum; i++)
                {
                    calVariable.Add(float.Parse(calVariableData[i]));
                }

                for (int i = 0; i < calFrequencyPointNum; i++)
                {
                    calFrequency.Add(float.Parse(calFrequencyData[i]));

                }
                // Actual values are stored row by row: voltage point i, frequency point j sits at
                // index i * frequencyCount + j. For example, with 3 frequency points, i = 1 and j
                // = 2 give index 5.
                for (int i = 0; i < calVariablePointNum; i++)
                {
                    for (int j = 0; j < calFrequencyPointNum; j++)
                    {
                        actualVariable.Add(float.Parse(actualVariableData[i * calFrequencyPointNum + j]));
                        actualFrequency.Add(float.Parse(actualFrequencyData[i * calFrequencyPointNum + j]));
                    }
                }

               calInfo = new CalibrationDataFor2D(caliItemId, 
                    70, calVariablePointNum, calFrequencyPointNum, calVariable.ToArray(), 
                    calFrequency.ToArray(),actualVariable.ToArray(), actualFrequency.ToArray(),time);
                }
                catch 
                {
                    // Any parse or range failure in the block above ends up here, before anything
                    // is sent to the module.
                    AddMessageToErrorQueue(CommandError.ParameterNotAllowed, commandInfo);
                    return false;
                }
            
                if (calInfo!= null)
                {
                    bool status;
                    // A failed module write returns false without queuing an error, unlike the
                    // parse failures above.
                    status = VALBERA.Module.ADCurrent.ADCurrent.Commands.SetCalibrationCorrectDataAC(calInfo);
                    
                    // The parameter write runs only after a successful correction write, and its
                    // result then decides the return value.
                    if (status && isAllofRange)
                    {
                        status = VALBERA.Module.ADCurrent.ADCurrent.Commands.SetCalibrationDataACParam(calInfo);
                    }
                    if (status) return true;
                }

            return false;
        }

        /// <summary>
        /// Stores the AC parameter table. Arguments 0 to 2 are the range, the frequency point count
        /// and the parameters per frequency point. Argument 3 is a quoted list of frequencyCount *
        /// paramCount values. Arguments 4 to 6 are year, month and day. Parse and count errors
        /// queue ParameterNotAllowed; a failed module write just returns false.
        /// </summary>
        private static bool SetACMACParamCalibrateData(CommandInfo commandInfo)
        {
            byte caliItemId = VALBERA.Module.ADCurrent.ADCurrent.GetACCalItemId;
            byte rangePointNum;
            byte paramPointNum;
            byte frequencyPointNum;
            string[] paramData=null;
            CalibrationDataFor2D calInfo=null;
            int paramCount;
            int year;
            int month;
            int day;
            DateTime time;
            double[] param;

            try
            {
                rangePointNum = Byte.Parse(commandInfo.ParamInfo[0].Value);
                frequencyPointNum = Byte.Parse(commandInfo.ParamInfo[1].Value);
                paramPointNum = Byte.Parse(commandInfo.ParamInfo[2].Value);
                // For example, 4 frequency points with 3 parameters each require exactly 12
                // comma-separated values.
                paramCount = frequencyPointNum * paramPointNum;
                if (commandInfo.ParamInfo[3].Value.Length > 2)
                {
                    paramData = commandInfo.ParamInfo[3].Value.Substring(1,
                        commandInfo.ParamInfo[3].Value.Length - 2).Split(',').ToArray();
                    if (paramData.Length != paramCount)
                    {
                        
                        AddMessageToErrorQueue(CommandError.ParameterNotAllowed, commandInfo);
                        return false;
                    }
                    
                }
                else
                {
                    AddMessageToErrorQueue(CommandError.ParameterNotAllowed, commandInfo);
                    return false;
                }
               
                year = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[4].Value));
                month = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[5].Value));
                day = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[6].Value));
                // As with the correction table, the time of day comes from the local clock and
                // only the date comes from the command.
                time = new DateTime(year, month, day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                param = new double[paramData.Length];
                for (int i = 0; i < param.Length; i++)
                {
                    param[i] = Convert.ToDouble(paramData[i]);
                }

                calInfo = new CalibrationDataFor2D(caliItemId,
                    rangePointNum, frequencyPointNum, paramPointNum,
                    param, time);
            }
            catch 
            {
                AddMessageToErrorQueue(CommandError.ParameterNotAllowed, commandInfo);
                return false;
            }
            if (calInfo != null)
            {
                bool status;
                status = VALBERA.Module.ADCurrent.ADCurrent.Commands.SetCalibrationDataACParam(calInfo);
                if(status) return true;
            }
            return false;
        }
        /// <summary>
        /// Answers a query for the AC parameter table of one range. The first argument selects the
        /// range byte. The reply is the range type, the voltage count, the frequency count, the
        /// quoted parameter list and the year, month and day. A failed read queues GenericError; a
        /// null record produces an empty reply that still counts as success.
        /// </summary>
        private static bool GetACMACParamCalibrateData(CommandInfo commandInfo)
        {
           
            byte caliItemId = VALBERA.Module.ADCurrent.ADCurrent.GetACCalItemId;
            byte range;
            range = Byte.Parse(commandInfo.ParamInfo[0].Value);
            CalibrationDataFor2D item = null;
            bool status;
            status = VALBERA.Module.ADCurrent.ADCurrent.Commands.GetCalibrationDataACParam(caliItemId, range, out item);
            if (!status)
            {
                AddMessageToErrorQueue(ExecutionError.GenericError, commandInfo);
                return false;
            }
            string reply = "";
            if (item != null)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(item.RangeType.ToString());
                stringBuilder.Append(",");
                stringBuilder.Append(item.PointCountVoltage.ToString());
                stringBuilder.Append(",");
                stringBuilder.Append(item.PointCountFrequency.ToString());
                stringBuilder.Append(",");
                // The closing quote is appended together with the last parameter, in the same way
                // as the list formatting in GetACMAC2CalibrateData.
                stringBuilder.Append("\"");
                for (int i = 0; i < item.ParamPoints.Length; i++)
                {

                    stringBuilder.Append(item.ParamPoints[i].ToString());
                    if (i < item.ParamPoints.Length - 1)
                    {
                        stringBuilder.Append(",");
                    }
                    else
                    {
                        stringBuilder.Append("\"");
                    }
                }
                string time = string.Format(",{0},{1},{2}",
                item.CalibrationDate.Year.ToString(),
                item.CalibrationDate.Month.ToString(),
                item.CalibrationDate.Day.ToString());
                stringBuilder.Append(time);
                reply = stringBuilder.ToString();
            }
            ScpiListener.Entity.WriteToOutBuffer(reply);
            return true;
        }
        
        /// <summary>
        /// Turns a calibration-item index into the byte id its module uses. Electric-module items
        /// are looked up in the ChannelDic of ElectricityM or ElectricityS. Temperature items are
        /// resolved through Temperature.GetCalItemId. The remaining items use fixed literals. The
        /// method returns false for unlisted indexes or any lookup exception, and in those cases
        /// caliItemId keeps the 0 set at the start.
        /// </summary>
        private static bool GetIndexToCalID(CaliItemIndex index, out byte caliItemId)
        {
            // The id is set before the switch so that every false return still leaves a defined
            // value.
            caliItemId = 0;
            try
            {
                switch (index)
                {
                    case CaliItemIndex.EM_mA:
                        // The dictionary indexer throws KeyNotFoundException if the function type
                        // is missing. The catch below turns that into a false return.
                        caliItemId = ElectricityM.ChannelDic[FunctionType.EM_mA].ItemCode;
                        return true;
                    case CaliItemIndex.EM_mV:
                        caliItemId = ElectricityM.ChannelDic[FunctionType.EM_mV].ItemCode;
                        return true;
                    case CaliItemIndex.EM_V:
                        caliItemId = ElectricityM.ChannelDic[FunctionType.EM_Voltage].ItemCode;
                        return true;
                    case CaliItemIndex.EM_Hz:
                        caliItemId = ElectricityM.ChannelDic[FunctionType.EM_Hz].ItemCode;
                        return true;
                    case CaliItemIndex.ES_mA:
                        caliItemId = ElectricityS.ChannelDic[FunctionType.ES_Current].ItemCode;
                        return true;
                    case CaliItemIndex.ES_V:
                        caliItemId = ElectricityS.ChannelDic[FunctionType.ES_Voltage].ItemCode;
                        return true;
                    case CaliItemIndex.ES_Hz:
                        caliItemId = 3;
                        return true;
                    case CaliItemIndex.ES_mV:
                        caliItemId = ElectricityS.ChannelDic[FunctionType.ES_mV].ItemCode;
                        return true;
                    case CaliItemIndex.ES_V_L:
                        caliItemId = ElectricityS.ChannelDic[FunctionType.ES_Voltage_L].ItemCode;
                        return true;
                    case CaliItemIndex.ES_V_H:
                        caliItemId = ElectricityS.ChannelDic[FunctionType.ES_Voltage_H].ItemCode;
                        return true;
                    case CaliItemIndex.ES_Hz_Sine:
                        caliItemId = 9;
                        return true;
                    case CaliItemIndex.ES_Hz_Sine_V:
                        caliItemId = 10;
                        return true;
                    case CaliItemIndex.TM_RTD_400:
                        // The two boolean flags are passed through unchanged. For each of TM_RTD,
                        // TM_TC and TS_RTD, TS_TC, they are the only difference between the cases
                        // that share that function type.
                        caliItemId = VALBERA.Module.Temperature.Temperature.GetCalItemId(FunctionType.TM_RTD, false, false);
                        return true;
                    case CaliItemIndex.TM_RTD_4K:
                        caliItemId = VALBERA.Module.Temperature.Temperature.GetCalItemId(FunctionType.TM_RTD, true, false);
                        return true;
                    case CaliItemIndex.TM_TC_mV:
                        caliItemId = VALBERA.Module.Temperature.Temperature.GetCalItemId(FunctionType.TM_TC, false, false);
                        return true;
                    case CaliItemIndex.TM_TC_CJC:
                        caliItemId = VALBERA.Module.Temperature.Temperature.GetCalItemId(FunctionType.TM_TC, false, true);
                        return true;
                    case CaliItemIndex.TS_RTD_400:
                        caliItemId = VALBERA.Module.Temperature.Temperature.GetCalItemId(FunctionType.TS_RTD, false, false);
                        return true;
                    case CaliItemIndex.TS_RTD_4K:
                        caliItemId = VALBERA.Module.Temperature.Temperature.GetCalItemId(FunctionType.TS_RTD, true, false);
                        return true;
                    case CaliItemIndex.TS_TC_mV:
                        caliItemId = VALBERA.Module.Temperature.Temperature.GetCalItemId(FunctionType.TS_TC, false, false);
                        return true;
                    // The A and B variants fall through to the same id, so the same id does not
                    // tell you which one was chosen.
                    case CaliItemIndex.CC_ExtA_25:
                    case CaliItemIndex.CC_ExtB_25:
                        caliItemId = 0;
                        return true;
                    case CaliItemIndex.CC_ExtA_100:
                    case CaliItemIndex.CC_ExtB_100:
                        caliItemId = 1;
                        return true;
                    case CaliItemIndex.CO_ExtA:
                    case CaliItemIndex.CO_ExtB:
                        caliItemId = 0;
                        return true;
                }
                // Reached only for enum values without a case, including any added to
                // CaliItemIndex later.
                return false;
            }
            catch (Exception)
            {
                return false;

            }
        }
    }
}

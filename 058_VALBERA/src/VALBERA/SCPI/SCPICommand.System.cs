//-------------------------------------------------------------------------
//                        SCPI命令实现
//        Q:表示查询命令,S:表示设置命令
//-------------------------------------------------------------------------
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SelreFen.Protocols;
using SelreFen.Protocols.SCPI;
using SelreFen.IO.Log;
using SelreFen.Application.Core;
using VALBERA.Core;
using VALBERA.Module.Pressure;
using Settings = VALBERA.Core.Settings;
using VALBERA.Module.Base;
using VALBERA.Module;
using SelreFen.Conversion;
using VALBERA.Resources;
using VALBERA.Module.Fieldbus;
using VALBERA.BGM111;

namespace VALBERA.SCPI
{
	#region SCPI命令

	public partial class SCPICommand
	{

		#region External Module

		//---------------------------------------
		//将本模块挂接的外部模块状态写入输出缓冲区
		//SCPI命令:Ext_CON? ("Q")
		//输出缓冲区格式:"ExtA Online","Online Type","ExtB Online","Online Type"
		//---------------------------------------
		static bool GetExtOnlingStatus(CommandInfo commandInfo)
		{
			// Builds four comma-separated fields: online flag and function type for external slot
			// A, then the same for slot B. An offline slot always reports FunctionType.None, even
			// if its stored type is something else. For example, A online as some type T and B
			// offline gives "1,T,0,None".
			ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1},{2},{3}",
				ExternalModules.Entity.ExtA_Online ? "1" : "0",
				ExternalModules.Entity.ExtA_Online ? ExternalModules.Entity.ExtA_Online_Type.ToString() : FunctionType.None.ToString(), 
				ExternalModules.Entity.ExtB_Online ? "1" : "0",
				ExternalModules.Entity.ExtB_Online ? ExternalModules.Entity.ExtB_Online_Type.ToString() : FunctionType.None.ToString()));
			return true;
		}
		//---------------------------------------
		//将模块参数中的设备类型的当前值写入输出缓冲区
		//SCPI命令:Device_Type? ("Q"),Device_Type ("S")
		//命令:Device_Type?<separator><string> 或 Device_Type<separator><string>
		//---------------------------------------
		static bool GetModule(CommandInfo commandInfo)
		{
			// The first parameter names the target module. The switch below matches only the four
			// exact, case-sensitive names Ext_CC_A, Ext_CC_B, Ext_CO_A and Ext_CO_B.
			string ModuleArg = commandInfo.ParamInfo[0].Value;
			string resultStr = string.Empty;

			// With any other module name no case matches, so resultStr stays empty and an empty
			// reply is written with success returned.
			switch (ModuleArg)
			{
				case "Ext_CC_A":
					// Every branch checks that the selected module is online before reading from
					// it. An offline A-side module queues External_moduleA_is_not_connected and a
					// B-side one queues External_moduleB_is_not_connected, and nothing is written
					// to the output buffer.
					if (!ExternalModules.Entity.ExtCCA.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleA_is_not_connected, commandInfo);
						return false;
					}
					// Reports the module's stored DeviceType value. This is the value SetModule
					// assigns after the device accepts a new type.
					resultStr = ExternalModules.Entity.ExtCCA.DeviceType;
					break;
				case "Ext_CC_B":
					if (!ExternalModules.Entity.ExtCCB.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleB_is_not_connected, commandInfo);
						return false;
					}
					resultStr = ExternalModules.Entity.ExtCCB.DeviceType;
					break;
				case "Ext_CO_A":
					if (!ExternalModules.Entity.ExtCOA.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleA_is_not_connected, commandInfo);
						return false;
					}
					resultStr = ExternalModules.Entity.ExtCOA.DeviceType;
					break;
				case "Ext_CO_B":
					if (!ExternalModules.Entity.ExtCOB.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleB_is_not_connected, commandInfo);
						return false;
					}
					resultStr = ExternalModules.Entity.ExtCOB.DeviceType;
					break;
			}
			// Only reached when the named module was online or the name was unknown, so a failed
			// query never leaves a partial reply in the buffer.
			ScpiListener.Entity.WriteToOutBuffer(resultStr);
			return true;
		}
		//---------------------------------------
		//设置模块参数中的设备类型
		//SCPI命令:Device_Type? ("Q"),Device_Type ("S")
		//命令:Device_Type?<separator><string> 或 Device_Type<separator><string>
		//---------------------------------------
		static bool SetModule(CommandInfo commandInfo)
		{
			// Needs two parameters: the module name and the new device type string. Both are read
			// before any check, so both must be present.
			string ModuleArg = commandInfo.ParamInfo[0].Value;
			string ValueArg = commandInfo.ParamInfo[1].Value;
			bool result = false;

			// Unknown module names leave result false, so they fall through to the
			// Settings_conflict error below rather than being reported as disconnected.
			switch (ModuleArg)
			{
				case "Ext_CC_A":
					if (!ExternalModules.Entity.ExtCCA.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleA_is_not_connected, commandInfo);
						return false;
					}
					// Clamp-type (CC) modules are reached through CClampCommands, while the CO
					// modules below use Commands. Both expose SetDeviceType returning whether the
					// module accepted it.
					result = ExternalModules.Entity.ExtCCA.CClampCommands.SetDeviceType(ValueArg);
					// The stored DeviceType is changed only after the module reports success. This
					// keeps GetModule's answer in step with what the device accepted.
					if(result)
						ExternalModules.Entity.ExtCCA.DeviceType = ValueArg;
					break;
				case "Ext_CC_B":
					if (!ExternalModules.Entity.ExtCCB.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleB_is_not_connected, commandInfo);
						return false;
					}
					result = ExternalModules.Entity.ExtCCB.CClampCommands.SetDeviceType(ValueArg);
					if (result)
						ExternalModules.Entity.ExtCCB.DeviceType = ValueArg;
					break;
				case "Ext_CO_A":
					if (!ExternalModules.Entity.ExtCOA.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleA_is_not_connected, commandInfo);
						return false;
					}
					result = ExternalModules.Entity.ExtCOA.Commands.SetDeviceType(ValueArg);
					if (result)
						ExternalModules.Entity.ExtCOA.DeviceType = ValueArg;
					break;
				case "Ext_CO_B":
					if (!ExternalModules.Entity.ExtCOB.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleB_is_not_connected, commandInfo);
						return false;
					}
					result = ExternalModules.Entity.ExtCOB.Commands.SetDeviceType(ValueArg);
					if (result)
						ExternalModules.Entity.ExtCOB.DeviceType = ValueArg;
					break;
			}
			// A rejected type and an unrecognised module name both end here with
			// ExecutionError.Settings_conflict. An offline module has already returned with its
			// own connection error.
			if (!result)
			{
				AddMessageToErrorQueue(ExecutionError.Settings_conflict, commandInfo);
				return false;
			}
			return true;
		}
		//---------------------------------------
		//将模块软件版本写入输出缓冲区
		//SCPI命令:SW_Version? ("Q")
		//命令:SW_Version?<separator><string>
		//---------------------------------------
		static bool GetSWVersion(CommandInfo commandInfo)
		{
			// Same dispatch as GetModule: exact module name, online check, then the module's
			// SWVersion text. An unknown name produces an empty reply.
			string ModuleArg = commandInfo.ParamInfo[0].Value;
			string resultStr = string.Empty;

			switch (ModuleArg)
			{
				case "Ext_CC_A":
					if (!ExternalModules.Entity.ExtCCA.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleA_is_not_connected, commandInfo);
						return false;
					}
					if (!ExternalModules.Entity.ExtCCA.IsOnline)
						return false;
					resultStr = ExternalModules.Entity.ExtCCA.SWVersion.Text;
					break;
				case "Ext_CC_B":
					if (!ExternalModules.Entity.ExtCCB.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleB_is_not_connected, commandInfo);
						return false;
					}
					resultStr = ExternalModules.Entity.ExtCCB.SWVersion.Text;
					break;
				case "Ext_CO_A":
					if (!ExternalModules.Entity.ExtCOA.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleA_is_not_connected, commandInfo);
						return false;
					}
					resultStr = ExternalModules.Entity.ExtCOA.SWVersion.Text;
					break;
				case "Ext_CO_B":
					if (!ExternalModules.Entity.ExtCOB.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleB_is_not_connected, commandInfo);
						return false;
					}
					resultStr = ExternalModules.Entity.ExtCOB.SWVersion.Text;
					break;
			}
			ScpiListener.Entity.WriteToOutBuffer(resultStr);
			return true;
		}
		//---------------------------------------
		//将模块诊断代码写入输出缓冲区
		//SCPI命令:Check_Code? ("Q")
		//命令:Check_Code?<separator><string>
		//---------------------------------------
		static bool GetCheckCode(CommandInfo commandInfo)
		{
			string ModuleArg = commandInfo.ParamInfo[0].Value;
			// Starts as "0", so an unrecognised module name replies "0" instead of an empty
			// string.
			string resultStr = "0";

			switch (ModuleArg)
			{
				case "Ext_CC_A":
					if (!ExternalModules.Entity.ExtCCA.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleA_is_not_connected, commandInfo);
						return false;
					}
					// Each branch runs the same sequence on the selected module: enable diagnosis
					// mode, wait, read the diagnosis code, disable diagnosis mode. The mode is
					// switched off again afterwards, so the module is only in diagnosis mode for
					// the duration of this query.
					ExternalModules.Entity.ExtCCA.CClampCommands.EnableDiagnosisMode(true);
					// Blocks the command-handling thread for 500 ms between enabling diagnosis
					// mode and reading. The code is therefore read only after the module has spent
					// that time in the mode.
					Thread.Sleep(500);
					resultStr = ExternalModules.Entity.ExtCCA.GetDiagnosisCode();
					// Diagnosis mode is turned off only after GetDiagnosisCode has returned its
					// value, and before the reply is written.
					ExternalModules.Entity.ExtCCA.CClampCommands.EnableDiagnosisMode(false);
					break;
				case "Ext_CC_B":
					if (!ExternalModules.Entity.ExtCCB.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleB_is_not_connected, commandInfo);
						return false;
					}
					ExternalModules.Entity.ExtCCB.CClampCommands.EnableDiagnosisMode(true);
					Thread.Sleep(500);
					resultStr = ExternalModules.Entity.ExtCCB.GetDiagnosisCode();
					ExternalModules.Entity.ExtCCB.CClampCommands.EnableDiagnosisMode(false);
					break;
				case "Ext_CO_A":
					if (!ExternalModules.Entity.ExtCOA.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleA_is_not_connected, commandInfo);
						return false;
					}
					ExternalModules.Entity.ExtCOA.Commands.EnableDiagnosisMode(true);
					Thread.Sleep(500);
					resultStr = ExternalModules.Entity.ExtCOA.GetDiagnosisCode();
					ExternalModules.Entity.ExtCOA.Commands.EnableDiagnosisMode(false);
					break;
				case "Ext_CO_B":
					if (!ExternalModules.Entity.ExtCOB.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleB_is_not_connected, commandInfo);
						return false;
					}
					ExternalModules.Entity.ExtCOB.Commands.EnableDiagnosisMode(true);
					Thread.Sleep(500);
					resultStr = ExternalModules.Entity.ExtCOB.GetDiagnosisCode();
					ExternalModules.Entity.ExtCOB.Commands.EnableDiagnosisMode(false);
					break;
			}
			ScpiListener.Entity.WriteToOutBuffer(resultStr);
			return true;
		}
		//---------------------------------------
		//将读取到的模块异常代码写入输出缓冲区
		//SCPI命令:Diagnosis_Code? ("Q")
		//命令:Diagnosis_Code?<separator><string>
		//输出缓冲区格式:<module_check_code>
		//---------------------------------------
		static bool GetErrorCode(CommandInfo commandInfo)
		{
			string ModuleArg = commandInfo.ParamInfo[0].Value;
			// Defaults to "0", so an unknown module name yields "0". Unlike GetCheckCode, no
			// diagnosis mode is entered here; the exception code is read directly.
			string resultStr = "0";

			switch (ModuleArg)
			{
				case "Ext_CC_A":
					if (!ExternalModules.Entity.ExtCCA.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleA_is_not_connected, commandInfo);
						return false;
					}
					resultStr = ExternalModules.Entity.ExtCCA.GetExceptionCode();
					break;
				case "Ext_CC_B":
					if (!ExternalModules.Entity.ExtCCB.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleB_is_not_connected, commandInfo);
						return false;
					}
					resultStr = ExternalModules.Entity.ExtCCB.GetExceptionCode();
					break; 
				case "Ext_CO_A":
					if (!ExternalModules.Entity.ExtCOA.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleA_is_not_connected, commandInfo);
						return false;
					}
					resultStr = ExternalModules.Entity.ExtCOA.GetExceptionCode();
					break;
				case "Ext_CO_B":
					if (!ExternalModules.Entity.ExtCOB.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleB_is_not_connected, commandInfo);
						return false;
					}
					resultStr = ExternalModules.Entity.ExtCOB.GetExceptionCode();
					break;
			}
			ScpiListener.Entity.WriteToOutBuffer(resultStr);
			return true;
		}
		//---------------------------------------
		//将模块硬件版本写入输出缓冲区
		//SCPI命令:HW_Version? ("Q")
		//命令:HW_Version?<separator><string>
		//---------------------------------------
		static bool GetHWVersion(CommandInfo commandInfo)
		{
			// Hardware-version counterpart of GetSWVersion, with the same name matching, online
			// checks and empty reply for unknown names.
			string ModuleArg = commandInfo.ParamInfo[0].Value;
			string resultStr = string.Empty;

			switch (ModuleArg)
			{
				case "Ext_CC_A":
					if (!ExternalModules.Entity.ExtCCA.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleA_is_not_connected, commandInfo);
						return false;
					}
					resultStr = ExternalModules.Entity.ExtCCA.HWVersion.Text;
					break;
				case "Ext_CC_B":
					if (!ExternalModules.Entity.ExtCCB.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleB_is_not_connected, commandInfo);
						return false;
					}
					resultStr = ExternalModules.Entity.ExtCCB.HWVersion.Text;
					break;
				case "Ext_CO_A":
					if (!ExternalModules.Entity.ExtCOA.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleA_is_not_connected, commandInfo);
						return false;
					}
					resultStr = ExternalModules.Entity.ExtCOA.HWVersion.Text;
					break;
				case "Ext_CO_B":
					if (!ExternalModules.Entity.ExtCOB.IsOnline)
					{
						AddMessageToErrorQueue(CustomError.External_moduleB_is_not_connected, commandInfo);
						return false;
					}
					resultStr = ExternalModules.Entity.ExtCOB.HWVersion.Text;
					break;
			}
			ScpiListener.Entity.WriteToOutBuffer(resultStr);
			return true;
		} 
		#endregion

		#region TRACE

		//---------------------------------------
		//将本模块生成存储的所有文件名写入输出缓冲区
		//SCPI命令:Trace_Cat?
		//输出缓冲区格式:"<file_name1>;<file_name2>;..."NL
		//---------------------------------------
		static bool QueryTraceCatalog(CommandInfo commandInfo)
		{
			// Log files are looked for in the Log subfolder of the user data path, using a
			// backslash separator.
			string logDir = string.Format("{0}\\Log", FilePath.UserData);
			// Only files matching *.txt in that folder are listed. What SearchFiles returns when
			// the folder is missing is decided by that helper; a null result is treated as not
			// found.
			FileInfo[] fileInfos = SearchFiles("*.txt", logDir);

			StringBuilder sb = new StringBuilder();

			// A non-null but empty array still succeeds and writes an empty string. Only null
			// produces File_name_not_found.
			if (fileInfos != null)
			{
				foreach (FileInfo fileInfo in fileInfos)
				{
					// Each name is followed by a semicolon, including the last, so two files give
					// "log.txt;log1.txt;".
					sb.Append(fileInfo.Name);
					sb.Append(";");
				}
				ScpiListener.Entity.WriteToOutBuffer(sb.ToString());
				return true;
			}
			else
			{
				AddMessageToErrorQueue (ExecutionError.File_name_not_found, commandInfo);
				return false;
			}
		}
		//---------------------------------------
		//将当前log文件的内容写入输出缓冲区
		//SCPI命令:Trace_Data? ("Q")
		//命令:Trace_Data?<separator><string>
		//---------------------------------------
		static bool QueryTraceData(CommandInfo commandInfo)
		{
			string logStr = "";
			// The numeric suffix selects the file. Suffix 1 maps to log.txt, and any other suffix
			// N maps to log{N-1}.txt, so Trace_Data3? reads log2.txt.
			if (commandInfo.NumericSuffix[0] == 1)
			{
				logStr = string.Format("{0}\\Log\\log.txt", FilePath.UserData);
			}
			else
			{
				logStr = string.Format("{0}\\Log\\log{1}.txt", FilePath.UserData, commandInfo.NumericSuffix[0] - 1);
			}

			// A missing file queues File_name_not_found and leaves logging untouched.
			if (File.Exists(logStr))
			{
				// Logging is stopped while the file is read, so the logger is not writing to the
				// file during ReadToEnd. The whole content is sent as one reply.
				LogHelper.Stop();
				StreamReader sr = new StreamReader(logStr);
				string logContent = sr.ReadToEnd();
				ScpiListener.Entity.WriteToOutBuffer(logContent);
				sr.Close();
				// Logging is started again after the read whether or not it was running before the
				// query, so Trace_State? reports RUNNING afterwards.
				LogHelper.Start();
				return true;
			}
			else
			{
				AddMessageToErrorQueue(ExecutionError.File_name_not_found, commandInfo);
				return false;
			}
		}
		//---------------------------------------
		//开始记录所有访问检查仪底层Command类的SCPI命令(设置,查询)或HCI消息到Log
		//SCPI命令:Trace ("S")
		//命令:Trace<separator><string>:<string>:<string>
		//---------------------------------------
		static bool StartTrace(CommandInfo commandInfo)
		{
			// Starts the shared LogHelper logging used by the trace commands. Any parameters in
			// the command are ignored.
			LogHelper.Start();
			return true;
		}
		//---------------------------------------
		//停止所有访问检查仪底层Command类的SCPI命令(设置,查询)或HCI消息到Log
		//SCPI命令:Trace ("S")
		//命令:Trace<separator><string>:<string>:<string>
		//---------------------------------------
		static bool StopTrace(CommandInfo commandInfo)
		{
			// Stops the same LogHelper. QueryTraceData will also restart it after reading a file.
			LogHelper.Stop();
			return true;
		}
		//---------------------------------------
		//读取跟踪状态
		//SCPI命令:Trace_State? ("Q")
		//输出缓冲区格式:"RUNNING|STOPPED",NL
		//---------------------------------------
		static bool QueryTraceState(CommandInfo commandInfo)
		{
			// Reads LogHelper.Run directly, so the reply reflects the logger's current flag,
			// including the restart done by QueryTraceData.
			if (LogHelper.Run)
			{
				ScpiListener.Entity.WriteToOutBuffer("RUNNING");
			}
			else
			{
				ScpiListener.Entity.WriteToOutBuffer("STOPPED");
			}
			return true;
		} 
		#endregion
		#region 系统

		//---------------------------------------
		//读取并弹出错误队列中的错误信息
		//SCPI命令:Error_Message? ("Q")
		//输出缓冲区格式:<errorMessageName>,NL
		//---------------------------------------
		static bool QueryErrorMessage(CommandInfo commandInfo)
		{
			// Takes the next entry from the listener's error queue, which the
			// AddMessageToErrorQueue calls in the other handlers fill. The returned text is sent
			// unchanged.
			string errorStr = ScpiListener.Entity.GetItemFromErrorQueue();
			ScpiListener.Entity.WriteToOutBuffer(errorStr);
			return true;
		}
		//---------------------------------------
		//读取屏幕锁定状态
		//SCPI命令:Screen_Lock? ("Q")
		//输出缓冲区格式:"1|0",NL
		//---------------------------------------
		static bool QueryScreenLockState(CommandInfo commandInfo)
		{
			// Replies "1" when the screen locker is locked and "0" otherwise.
			ScpiListener.Entity.WriteToOutBuffer(Windows.ScreenLocker.Entity.Locked ? "1" : "0");
			return true;
		}
		//---------------------------------------
		//设置屏幕锁定状态
		//SCPI命令:Screen_Lock ("S")
		//命令:Lock_Screen<separator><ON|OFF>
		//---------------------------------------
		static bool SetScreenLockState(CommandInfo commandInfo)
		{
			bool setLockFlag = false;
			string lockIndexArg = commandInfo.ParamInfo[0].Value;
			// Only "1" and "ON" (case-sensitive) lock the screen. "0", "OFF" and any other value,
			// including "on", unlock it, because setLockFlag defaults to false.
			switch (lockIndexArg)
			{
				case "1":
				case "ON":
					setLockFlag = true;
					break;
			}
			// The lock state is always written, so any parameter that is not "1" or "ON" unlocks
			// the screen rather than being rejected.
			Windows.ScreenLocker.Entity.Locked = setLockFlag;
			return true;
		}
		//---------------------------------------
		//将DPC-Host、蓝牙模块、电流模块、温度模块、电功率模块、系统固件版本写入输出缓冲区
		//SCPI命令:Version? ("Q")
		//命令:Version?<separator><"APPLication","BT:FIRMware","EM:FIRMware","EM:HARDware","ES:FIRMware","ES:HARDware","TMS:FIRMware","TMS:HARDware","ACM:FIRMware","ACM:HARDware","OS:FIRMware","OS:HARDware">
		//---------------------------------------
		static bool GetVersion(CommandInfo commandInfo)
		{
			string resultStr = string.Empty;
			// The parameter is compared with its surrounding double quotes included and with exact
			// capitalisation, for example "\"BT:FIRMware\"".
			switch (commandInfo.ParamInfo[0].Value)
			{
				// The application version comes from settings with the fixed prefix "VALBERA-HOST
				// ". The default branch gives the same answer.
				case "\"APPLication\"":
					resultStr = "VALBERA-HOST " + Settings.VALBERAHost.AppVersion.ToString();
					break;
				case "\"BT:FIRMware\"":
					// For the Bluetooth and internal module branches, an empty version string is
					// reported as CustomError.Execution_Error instead of sending an empty reply.
					resultStr = BLEService.Instance.FirmwareVersion;
					if (resultStr == string.Empty)
					{
						AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
						return false;
					}
					break;
				case "\"EM:FIRMware\"":
					resultStr = Module.ElectricM.ElectricityM.Entity.SWVersion.Text;
					if (resultStr == string.Empty)
					{
						AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
						return false;
					}
					break;
				case "\"EM:HARDware\"":
					resultStr = Module.ElectricM.ElectricityM.Entity.HWVersion.Text;
					if (resultStr == string.Empty)
					{
						AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
						return false;
					}
					break;
				case "\"ES:FIRMware\"":
					resultStr = Module.ElectricS.ElectricityS.Entity.SWVersion.Text;
					if (resultStr == string.Empty)
					{
						AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
						return false;
					}
					break;
				case "\"ES:HARDware\"":
					resultStr = Module.ElectricS.ElectricityS.Entity.HWVersion.Text;
					if (resultStr == string.Empty)
					{
						AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
						return false;
					}
					break;
				case "\"TMS:FIRMware\"":
					resultStr = Module.Temperature.Temperature.Entity.SWVersion.Text;
					if (resultStr == string.Empty)
					{
						AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
						return false;
					}
					break;
				case "\"TMS:HARDware\"":
					resultStr = Module.Temperature.Temperature.Entity.HWVersion.Text;
					if (resultStr == string.Empty)
					{
						AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
						return false;
					}
					break;
				case "\"ACM:FIRMware\"":
					resultStr = Module.ADCurrent.ADCurrent.Entity.SWVersion.Text;
					if (resultStr == string.Empty)
					{
						AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
						return false;
					}
					break;
				case "\"ACM:HARDware\"":
					resultStr = Module.ADCurrent.ADCurrent.Entity.HWVersion.Text;
					if (resultStr == string.Empty)
					{
						AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
						return false;
					}
					break;
				case "\"OS:FIRMware\"":
					// Kernel and board versions are read from the Ident key under
					// HKEY_LOCAL_MACHINE. The "" default passed to GetValue makes a missing value
					// take the empty-string error path.
					resultStr = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Ident", "KernelVersion", "").ToString();
					if (resultStr == string.Empty)
					{
						AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
						return false;
					}
					break;
				case "\"OS:HARDware\"":
					resultStr = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Ident", "BoardVersion", "").ToString();
					if (resultStr == string.Empty)
					{
						AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
						return false;
					}
					break;
				// Unrecognised selectors fall back to the application version rather than raising
				// a parameter error.
				default:
					resultStr = "VALBERA-HOST " + Settings.VALBERAHost.AppVersion.ToString();
					break;
			}

			ScpiListener.Entity.WriteToOutBuffer(resultStr);
			return true;
		} 
		#endregion
		#region 系统时间

		//---------------------------------------
		//读取系统日期
		//SCPI命令:Date? ("Q")
		//输出缓冲区格式:"<year_value>,<month_value>,<day_value>",NL
		//---------------------------------------
		static bool GetSystemDate(CommandInfo commandInfo)
		{
			// Formats the current local date as year, month and day with zero padding, for example
			// "2024,03,07".
			ScpiListener.Entity.WriteToOutBuffer(DateTime.Now.ToString("yyyy,MM,dd"));
			return true;
		}
		//---------------------------------------
		//设置系统日期
		//SCPI命令:Date ("S")
		//命令:Date<separator><year_value>,<month value>,<day_value>
		//---------------------------------------
		static bool SetSystemDate(CommandInfo commandInfo)
		{
			// Parameters arrive as text, are parsed as float and converted to int by
			// ScpiListener.DecimalRound. Only the year is range-checked before the others are
			// parsed.
			int year = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[0].Value));
			// Years are limited to 2000 through 2099 inclusive. Anything outside queues
			// Data_out_of_range before month and day are read.
			if (year < 2000 || year > 2099)
			{
				AddMessageToErrorQueue(ExecutionError.Data_out_of_range, commandInfo);
				return false;
			}
			int month = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[1].Value));
			int day = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[2].Value));

			// Builds a "year-month-day time" string so that DateTime.Parse can validate the
			// combination, for example "2024-2-30 …" for an impossible day.
			string timeString = string.Format("{0}-{1}-{2} {3}",
				year, month, day, DateTime.Now.ToLongTimeString());
			DateTime setDate;
			try
			{
				// Parsing serves as the validity check for month and day. A failure such as month
				// 13 or 30 February queues Data_out_of_range, and the clock is left unchanged.
				setDate = DateTime.Parse(timeString);
			}
			catch
			{
				AddMessageToErrorQueue(ExecutionError.Data_out_of_range, commandInfo);
				return false;
			}

			DateTimeEx currDateTime = DateTimeEx.Now;
			// Sets the clock from the validated year, month and day while keeping the current
			// hour, minute and second. A false return from SystemClock becomes Execution_Error.
			if (!SystemClock.SetSystemTime(new DateTimeEx(year, month, day, currDateTime.Hour, currDateTime.Minute, currDateTime.Second)))
			{
				AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
				return false;
			}
				
			return true;
		}
		//---------------------------------------
		//读取系统时间
		//SCPI命令:Time? ("Q")
		//输出缓冲区格式:"<hour_value>,<minute_value>,<second_value>",NL
		//---------------------------------------
		static bool GetSystemTime(CommandInfo commandInfo)
		{
			// Replies with the 24-hour time, zero-padded, for example "09,05,30", whatever the
			// 12/24-hour display setting.
			ScpiListener.Entity.WriteToOutBuffer(DateTime.Now.ToString("HH,mm,ss"));
			return true;
		}
		//---------------------------------------
		//设置系统时间
		//SCPI命令:Time ("S")
		//命令:Time<separator><hour_value>,<minute_value>,<second_value>
		//---------------------------------------
		static bool SetSystemTime(CommandInfo commandInfo)
		{
			int hour = 0;
			int minute = 0;
			int second = 0;
			try
			{
				// All three values are parsed inside the try, so non-numeric or missing parameters
				// become Parameter_error rather than an unhandled exception.
				hour = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[0].Value));
				minute = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[1].Value));
				second = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[2].Value));
			}
			catch
			{
				AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
				return false;
			}

			// Combines today's short date with the requested time so that DateTime.Parse can
			// reject values such as 25:00:00 or 12:60:00.
			string timeString = string.Format("{0} {1}:{2}:{3}",DateTime.Now.ToShortDateString(),hour,minute,second);
			DateTime setDateTime;
			try
			{
				// A parse failure here means the numbers were readable but form no valid time, so
				// it is reported as Data_out_of_range instead of Parameter_error.
				setDateTime = DateTime.Parse(timeString);
			}
			catch
			{
				AddMessageToErrorQueue(ExecutionError.Data_out_of_range, commandInfo);
				return false;
			}

			DateTimeEx currDateTime = DateTimeEx.Now;
			// Keeps today's year, month and day and replaces only the time of day.
			if (!SystemClock.SetSystemTime(new DateTimeEx(currDateTime.Year, currDateTime.Month, currDateTime.Day, hour, minute, second)))
			{
				AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
				return false;
			}
			return true;
		}
		//---------------------------------------
		//读取系统时间格式
		//SCPI命令:Time_Format? ("Q")
		//输出缓冲区格式:"<time_format>,<time_zone>",NL
		//---------------------------------------
		static bool GetSystemTimeFormat(CommandInfo commandInfo)
		{
			// The first field is "1" for 24-hour format and "0" for 12-hour. The second is the
			// display name of the current time zone, which may itself contain commas.
			ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", DateTimeEx.Is24HourFormat ? "1" : "0", TimeZoneEx.SystemTimeZone.DisplayName));
			return true;
		}
		//---------------------------------------
		//设置系统时间格式
		//SCPI命令:Time_Format ("S")
		//命令:Time_Format<separator><time_format>,<time_zone>
		//---------------------------------------
		static bool SetSystemTimeFormat(CommandInfo commandInfo)
		{
			bool is24HourFormat = true;
			int timeZone = 0;
			try
			{
				// Only "1" or "ON" select 24-hour format; every other value selects 12-hour.
				is24HourFormat = (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON");
				// The second parameter is a time-zone index matched against iTimeZoneInfo.Index,
				// not a UTC offset.
				timeZone = int.Parse(commandInfo.ParamInfo[1].Value);
				// The hour format is applied before the zone lookup. If the index is then not
				// found, the format change stays in effect even though Parameter_error is
				// returned.
				DateTimeEx.Is24HourFormat = is24HourFormat;

				List<iTimeZoneInfo> TimeZoneInfoList = iTimeZoneInfo.TimeZoneInfoList;
				// Find returns the first entry with a matching Index, or null when no entry
				// matches.
				iTimeZoneInfo itemInfo = TimeZoneInfoList.Find(delegate(iTimeZoneInfo tzi) { return (tzi.Index == timeZone); });
				if (itemInfo != null)
				{
					TimeZoneEx.SystemTimeZone = itemInfo;
					return true;
				}
				else
				{
					// Throwing here sends an unknown zone index into the same catch as a parse
					// failure, so both report Parameter_error.
					throw new Exception("parameter error");
				}
				
			}
			catch
			{ 
				// Covers a missing second parameter, a non-integer index and an unknown index.
				AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
				return false;
			}
		} 
		#endregion
		#region 提示音

		//---------------------------------------
		//读取触摸提示音开关状态
		//SCPI命令:Touch_Beep? ("Q")
		//输出缓冲区格式:"1|0",NL
		//---------------------------------------
		static bool QueryTouchBeepState(CommandInfo commandInfo)
		{
			// Reports the touch-beep setting from SystemSettings as "1" or "0".
			ScpiListener.Entity.WriteToOutBuffer(Settings.SystemSettings.TouchBeepEnable ? "1" : "0");
			return true;
		}
		//---------------------------------------
		//设置触摸提示音开关状态
		//SCPI命令:Touch_Beep ("S")
		//命令:Touch_Beep<separator><ON|OFF>
		//---------------------------------------
		static bool SetTouchBeepState(CommandInfo commandInfo)
		{
			// Exact "1" or "ON" enables the touch beep. Any other text, including lowercase "on",
			// disables it, and the command still returns success.
			if(commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
				Settings.SystemSettings.TouchBeepEnable = true;
			else
				Settings.SystemSettings.TouchBeepEnable = false;
			return true;
		}
		//---------------------------------------
		//读取提示音开关状态
		//SCPI命令:Prompt_Beep? ("Q")
		//输出缓冲区格式:"1|0",NL
		//---------------------------------------
		static bool QueryPromptBeepState(CommandInfo commandInfo)
		{
			ScpiListener.Entity.WriteToOutBuffer(Settings.SystemSettings.PromptBeepEnable ? "1" : "0");
			return true;
		}
		//---------------------------------------
		//设置提示音开关状态
		//SCPI命令:Prompt_Beep ("S")
		//命令:Prompt_Beep<separator><ON|OFF>
		//---------------------------------------
		static bool SetPromptBeepState(CommandInfo commandInfo)
		{
			// Same rule as SetTouchBeepState, applied to the prompt beep setting: only "1" or "ON"
			// enable it.
			if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
				Settings.SystemSettings.PromptBeepEnable = true;
			else
				Settings.SystemSettings.PromptBeepEnable = false;
			return true;
		} 
		#endregion

	}
	#endregion
}

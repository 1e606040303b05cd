/*
 * Provides two firmware loaders for extension CC/CO boards, one on COM5 and one on COM6, each at
 * 9600 baud, no parity, 8 data bits and two stop bits. Both are created lazily on first access
 * under one shared lock and reused afterwards. Power control reports success without doing
 * anything, and version strings are pulled from a firmware file with CCP-EX patterns through
 * CstV2Loader.GetVersion.
 */
using System.IO.Ports;
using Log = Diagnostics.Log;

namespace App.Updater
{
	/// <summary>
    /// 两个Loader的类，扩展的CC和CO固件升级
	/// </summary>
    public class ExtCC_CSTLoader : CstV2Loader
	{
		#region 扩展Loader对象相关
		/// <summary>
		/// 虚拟COM5可以对应扩展模块CCA和COA
		/// </summary>
		internal static ExtCC_CSTLoader EntityA
		{
			get
			{
				if (entityA == null)
				{
					lock (syncObject)
					{
						// The second check inside the lock stops two threads that both saw null
						// from creating two loaders for the same port.
						if (entityA == null)
						{
                            entityA = new ExtCC_CSTLoader("COM5", 9600, Parity.None, 8, StopBits.Two);
						}
					}
				}
				return entityA;
			}
		}
		/// <summary>
		/// 虚拟COM6可以对应扩展模块CCB和COB
		/// </summary>
		internal static ExtCC_CSTLoader EntityB
		{
			get
			{
				if (entityB == null)
				{
					lock (syncObject)
					{
						if (entityB == null)
						{
                            entityB = new ExtCC_CSTLoader("COM6", 9600, Parity.None, 8, StopBits.Two);
						}
					}
				}
				return entityB;
			}
		}
		/// <summary>
		/// 扩展的CC和CO的外围板类型都一样，所以只要用一个串口即可，分别对应COM5和COM6
		/// </summary>
		private ExtCC_CSTLoader(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits)
		{
			this.LoaderRunningBaudRate = 9600;
		}
		#endregion

		#region 覆盖父类
		/// <summary>
		/// 扩展的CC和CO的外围板没有供电控制，认为一直都是上电的
		/// </summary>
		public override bool PowerOn()
		{
			return true;
		}
		/// <summary>
		/// 扩展的CC和CO的外围板没有供电控制,认为一直都是上电的
		/// </summary>
		public override bool PowerOff()
		{
			return true;
		}

		public static new string GetFWVersion(string fileName)
		{
            return CstV2Loader.GetVersion(fileName, @"CCP-EX\s+V\d{1,10}\.\d{1,10}\.\d{1,10}\.\d{1,10}");
		}
		public static new string GetHWVersion(string fileName)
		{
            // The negative lookahead rejects a four-part V number, so only a two-part version with
            // optional _n parts matches, e.g. CCP-EX V1.2_3 but not CCP-EX V1.2.3.4.
            return CstV2Loader.GetVersion(fileName, @"CCP-EX\s+(?!V\d{1,10}\.\d{1,10}\.\d{1,10}\.\d{1,10})V\d{1,3}\.\d{1,3}(_\d{1,3})*");
		}
		#endregion
		#region 变量
		/// <summary>
		/// LOCK对象
		/// </summary>
		private static object syncObject = new object();
		/// <summary>
		/// 扩展的CC和CO固件升级Loader对象A
		/// CC/CO (A)
		/// </summary>
		private static ExtCC_CSTLoader entityA = null;
		/// <summary>
		/// 扩展的CC和CO固件升级Loader对象B
		/// CC/CO (B)
		/// </summary>
		private static ExtCC_CSTLoader entityB = null;
		#endregion

	}
}

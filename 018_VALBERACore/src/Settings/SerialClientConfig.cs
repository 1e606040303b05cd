/*
 * Keeps the serial port settings in static fields and mirrors every change into the General
 * section of a profile file. Each property setter updates its field and then writes the value
 * through Profile, which is created on first use. The static constructor loads the stored values
 * by assigning them through those same setters, so loading also writes each value back to the
 * file.
 */
using System;
using System.IO.Ports;
using SelreFen.IO.Profile;
using SelreFen.OS;
using VALBERA.Core;

namespace VALBERA.Core.Settings
{
	public class SerialClientConfig
	{
		static iProfile _profile = null;
        static object syncObject = new object();
		public static iProfile Profile
		{
			get
			{
				// Double-checked lock: the outer test skips locking once the profile exists, and
				// the inner one stops two threads that both saw null from each creating an
				// iProfile.
				if (_profile == null)
				{
                    lock (syncObject)
                    {
                        if (_profile == null)
                        {
                            _profile = new iProfile(string.Format("{0}\\SerialClientConfig.config", FilePath.Profiles_Config));
                        }
                    }
				}
				return _profile;
			}
		}

		static readonly string GeneralSection = "General";

		static bool enable = false;
		public static bool Enable
		{
			get { return enable; }
			set { enable = value; Profile.SetValue(GeneralSection, "Enable", enable); }
		}

		static int baudRate = 9600;
		public static int BaudRate
		{
			get { return baudRate; }
			set { baudRate = value; Profile.SetValue(GeneralSection, "BaudRate", baudRate); }
		}

		static Parity parity = System.IO.Ports.Parity.None;
		public static Parity Parity
		{
			get { return parity; }
			// Parity and StopBits are saved as their integer values, matching the int parsing in
			// the static constructor, where "0" gives Parity.None and "1" gives StopBits.One.
			set { parity = value; Profile.SetValue(GeneralSection, "Parity", (int)parity); }
		}

		static int dataBits = 8;
		public static int DataBits
		{
			get { return dataBits; }
			set { dataBits = value; Profile.SetValue(GeneralSection, "DataBits", dataBits); }
		}

		static StopBits stopBits = System.IO.Ports.StopBits.One;
		public static StopBits StopBits
		{
			get { return stopBits; }
			set { stopBits = value; Profile.SetValue(GeneralSection, "StopBits", (int)stopBits); }
		}

		static bool isA3 = true;
		public static bool IsA
		{
			get { return isA3; }
			set { isA3 = value; Profile.SetValue(GeneralSection, "IsA", isA3); }
		}

		static SerialClientConfig()
		{
			// At design time nothing is read, so the fields keep their defaults. Because the
			// exception is swallowed, values assigned before a parse failure are kept, and the
			// rest keep their defaults.
			if (!Utility.IsDesignTime)
			{
                try
                {
                    Enable = bool.Parse(Profile.GetValue(GeneralSection, "Enable", "false"));
                    BaudRate = int.Parse(Profile.GetValue(GeneralSection, "BaudRate", "9600"));
                    Parity = (Parity)int.Parse(Profile.GetValue(GeneralSection, "Parity", "0"));
                    DataBits = int.Parse(Profile.GetValue(GeneralSection, "DataBits", "8"));
                    StopBits = (StopBits)int.Parse(Profile.GetValue(GeneralSection, "StopBits", "1"));
                    IsA = bool.Parse(Profile.GetValue(GeneralSection, "IsA", "true"));
                }
                catch (Exception) { }
			}
		}
	}
}

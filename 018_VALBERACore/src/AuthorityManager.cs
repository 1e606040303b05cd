/*
 * Gathers the device's permission settings: switches that turn password checks on or off for
 * several protected operations, a set of fixed passwords, and the data password. The switches and
 * DataPassword read and write Settings.SystemSettings directly, so this static class keeps no
 * state of its own. ComparePassword accepts input that equals any supplied plain password.
 * Otherwise it hashes the input with GetPasswordMD5 and compares the hex digest with a stored one.
 */
using System;
using System.Text;
using System.Security.Cryptography;
namespace VALBERA.Core
{
   public static class AuthorityManager
    {
        #region 启/停 数据密码验证
        /// <summary>
        /// All five switches pass straight through to Settings.SystemSettings, so a change made
        /// here or there is seen by both at once.
        /// </summary>
        public static bool EnabledTaskDataSecurity//开启/暂停：清除数据
        {
            get
            {
                return Settings.SystemSettings.EnabledTaskDataSecurity;
            }
            set
            {
                Settings.SystemSettings.EnabledTaskDataSecurity = value;
            }
        }
        public static bool EnabledSensorDataSecurity//开启/暂停：清除传感器配置
        {
            get
            {
                return Settings.SystemSettings.EnabledSensorDataSecurity;
            }
            set
            {
                Settings.SystemSettings.EnabledSensorDataSecurity = value;
            }
        }
        public static bool EnabledBlockDataSecurity//开启/暂停：清除模块配置
        {
            get
            {
                return Settings.SystemSettings.EnabledBlockDataSecurity;
            }
            set
            {
                Settings.SystemSettings.EnabledBlockDataSecurity = value;
            }
        }
        public static bool EnabledLeakTestSecurity//开启/暂停：气压气路检漏
        {
            get
            {
                return Settings.SystemSettings.EnabledLeakTestSecurity;
            }
            set
            {
                Settings.SystemSettings.EnabledLeakTestSecurity = value;
            }
        }
        public static bool EnabledPessureSafetyValveSecurity//开启/暂停：气压安全阀操作
        {
            get
            {
                return Settings.SystemSettings.EnabledPressureSafetyValveSecurity;
            }
            set
            {
                Settings.SystemSettings.EnabledPressureSafetyValveSecurity = value;
            }
        }
        #endregion

        #region 临时密码
        public readonly static string FacturerAdminPassword = "<FACTURER_ADMIN_PASSWORD>";
        public readonly static string UserAdminPassword = "<USER_ADMIN_PASSWORD>";
        public readonly static string EngineerPassword = "<ENGINEER_PASSWORD>";
        public readonly static string BootUpPassword = "<BOOT_UP_PASSWORD>";
        /// <summary>
        /// Static readonly fields are initialized in textual order, so the three passwords above
        /// are already set when this array is built; UserAdminPassword is not in it.
        /// </summary>
        public readonly static string[] ManagerPasswords = new string[] { FacturerAdminPassword, EngineerPassword, BootUpPassword };
        #endregion

        #region 数据密码操作
        public static string DataPassword
        {
            get
            {
                return Settings.SystemSettings.DataPassword;
            }
        }
        /// <summary>
        /// Stores the value exactly as given, with no hashing here; false is returned only when
        /// assigning the setting throws.
        /// </summary>
        public static bool SetAuthorityDataPassword(string userDataPassword)
        {
            try
            {
                Settings.SystemSettings.DataPassword = userDataPassword;
                return true;
            }
            catch
            {
                return false;
            }
        }

        // 为字符串计算 MD5 哈希
        public static string GetPasswordMD5(string password)
        {
            // 创建 MD5 哈希处理程序
            HashAlgorithm algorithm = new MD5CryptoServiceProvider();
            
            // 从字符串中获取 ASCII 码
            byte[] bytValue = System.Text.Encoding.ASCII.GetBytes(password);
            // Hashing the whole buffer in one TransformFinalBlock call fills algorithm.Hash;
            // Encoding.ASCII turns any non-ASCII character into '?' before hashing.
            algorithm.TransformFinalBlock(bytValue, 0, bytValue.Length);

            // 将哈希转换为十六进制字符串
            string resultString = BitConverter.ToString(algorithm.Hash).Replace("-", "");
            // BitConverter.ToString gives "AB-CD-..." for the 16 digest bytes, so removing the
            // dashes leaves 32 uppercase hex characters.
            return resultString;
        }
        // 匹配密码
        public static bool ComparePassword(string inputText, string dataPasswordInMD5,string[] passwords)
        {
            // Plain passwords are checked first, and an exact, case-sensitive match on any one of
            // them returns true without using the hash; a null or empty list goes straight to the
            // hash check.
            if (passwords != null && passwords.Length > 0)
            {
                foreach (string pw in passwords)
                {
                    if (inputText.Equals(pw))
                        return true;
                }
            }
            // Equals is ordinal and case-sensitive, so dataPasswordInMD5 must be in the same
            // uppercase hex form that GetPasswordMD5 produces.
            return GetPasswordMD5(inputText).Equals(dataPasswordInMD5);
        }
        #endregion
    }
}

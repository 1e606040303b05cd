/*
 * Looks up localized strings from the updater's resources using a culture read once from the host
 * profile.
 */
using System;
using System.Text;
using System.Globalization;
using VALBERA.Resources;
using Log = Diagnostics.Log;

namespace App.Updater
{
	public class StrResources
	{
		static private CultureInfo _Culture = null;


		#region 获取当前语言
		static private CultureInfo Culture
		{
			get
			{
				if (_Culture == null)
				{
					// CurrentLanguage is read from the General section; only en-US and zh-CN are
					// kept, compared ignoring case, so fr-FR or a missing key falls back to en-us.
					SelreFen.IO.Profile.iProfile profile = new SelreFen.IO.Profile.iProfile(@"FlashDisk\VALBERA\userdata\Profiles\VALBERA.Host");
					string language = profile.GetValue("General", "CurrentLanguage", "en-US");
					if (!language.Equals("en-us", StringComparison.OrdinalIgnoreCase) && !language.Equals("zh-CN", StringComparison.OrdinalIgnoreCase))
						language = "en-us";
					// If construction throws, _Culture stays null, so the profile is read again on
					// the next access and GetString uses the lookup without a culture.
					try
					{
						_Culture = new CultureInfo(language);
					}
					catch (Exception ex)
					{
						Log.WriteLine("Resources", string.Format("Get CultureInfo error:{0}", ex.Message));
					}
				}
				return _Culture;
			}
		}
		#endregion

		/// <summary>
		/// 获取字符串资源
		/// </summary>
        public static string GetString(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                string res = name;
                if (Culture != null)
                    res = Updater.Properties.Resources.ResourceManager.GetString(name, Culture);
                else
                    res = Updater.Properties.Resources.ResourceManager.GetString(name);
                return res;
            }
            else
                return string.Empty;
        }
    }
}

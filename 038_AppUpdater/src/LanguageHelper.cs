/*
 * Applies a language option in two independent steps, either of which may run alone. First it sets
 * the current-user MUI CurLang registry value to the chosen culture's LCID. Then it writes a
 * deduplicated, optionally reordered list of extra culture names into a profile under the user
 * data folder. Each step shows a splash message first. Every exception is caught and logged, so
 * the caller never sees a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Globalization;
using Microsoft.Win32;
using SelreFen;
using SelreFen.OS;
using SelreFen.IO.Profile;
using Diagnostics;

namespace App.Updater
{
    public class LanguageHelper
    {
        /// <summary>
        /// 更新系統語系及附加語系設定
        /// </summary>
        /// <param name="userdataPath">User data 路徑</param>
        public static void UpdateLanguage(LanguageOption languageOption, String userdataPath)
        {
            // A null option returns at once, with no log entry and no splash message.
            if (languageOption == null)
            {
                return;
            }
            try
            {
                string lanuage = languageOption.Language;
                if (!string.IsNullOrEmpty(lanuage))
                {
                    Log.WriteLine("Program", "Update Language...");

                    /// 顯示訊息
                    Splash.Entity.ShowMessage(StrResources.GetString("Update_Language"));

                    // A missing key makes OpenSubKey return null, and a non-integer CurLang makes
                    // the cast throw. An unknown culture name makes CultureInfo throw. The catch
                    // below handles all three cases.
                    RegistryKey rki = Registry.CurrentUser.OpenSubKey(@"\MUI", true);
                    int regLang = (int)rki.GetValue("CurLang");
                    // For example, "en-US" gives LCID 1033.
                    int newLang = new CultureInfo(lanuage).LCID;

                    // The registry is written only when the value would change, and only if
                    // CultureInfoHelper.IsSupport accepts the new id.
                    if (regLang != newLang)
                    {
                        if (CultureInfoHelper.IsSupport(newLang))
                        {
                            rki.SetValue("CurLang", newLang);
                            Registry.CurrentUser.Flush();
                            // After flushing, the thread blocks for half a second.
                            Thread.Sleep(500);
                        }
                        else
                        {
                            Log.WriteLine("Program", "CultureInfo Not Support Language!");
                        }
                    }

                    // This is logged even when nothing was written.
                    Log.WriteLine("Program", "Update Language Complete !");
                }

                if (!string.IsNullOrEmpty(languageOption.LanguageAppend))
                {
                    Log.WriteLine("Program", "Append New Languages...");

                    /// 顯示訊息
                    Splash.Entity.ShowMessage(StrResources.GetString("Update_Language"));

                    var languages = new List<string>();

                    iProfile profile = new iProfile(
                        string.Format(@"{0}\{1}", userdataPath, FilePathHelper.AppHostProfile));

                    // Entries are split on commas and trimmed: "en-US, zh-TW,,fr" gives "en-US",
                    // "zh-TW", "" and "fr".
                    languages.AddRange(languageOption.LanguageAppend.Split(new[] { ',' })
                        .Select(x => x.Trim()));

                    // The pattern is unanchored, so it keeps any entry containing
                    // word-hyphen-word. The empty entry and "fr" are dropped, while "a-b-c" is
                    // kept.
                    languages.RemoveAll(lan => !Regex.IsMatch(lan, @"\w+-\w+"));

                    // If no entry survives, the profile value is not written.
                    if (languages.Count > 0)
                    {
                        var mergedLanguages = new List<string>();

                        // Case-insensitive duplicates are dropped, keeping the first spelling and
                        // position: "en-US,EN-us" gives "en-US".
                        for (int index = 0; index < languages.Count; index++)
                        {
                            if (!mergedLanguages.Exists(x => x.Equals(languages[index], StringComparison.OrdinalIgnoreCase)))
                                mergedLanguages.Add(languages[index]);
                        }

                        // 語系排序
                        if (!string.IsNullOrEmpty(languageOption.LanguageOrder) && mergedLanguages.Count > 1)
                        {
                            var languageOrder = languageOption.LanguageOrder.Split(new[] { ',' })
                            .Select(x => x.Trim()).ToList();

                            // OrderBy is stable. Names found in the order list sort by their index
                            // there, and unlisted names get int.MaxValue, so they keep their order
                            // at the end. For example, "fr-FR,en-US,zh-TW" with the order
                            // "zh-TW,en-US" gives "zh-TW,en-US,fr-FR".
                            mergedLanguages = mergedLanguages.OrderBy(delegate(string lan)
                            {
                                var order = languageOrder.FindIndex(x => x.Equals(lan, StringComparison.OrdinalIgnoreCase));

                                return (order < 0) ? int.MaxValue : order;

                            }).ToList();

                            Log.WriteLine("Program", "Set Languages In Order !");
                        }

                        // 寫入設定檔
                        profile.SetValue("General", "Language", string.Join(",", mergedLanguages.ToArray()));

                        Log.WriteLine("Program", string.Join(",", mergedLanguages.ToArray()));
                    }

                    Log.WriteLine("Program", "Append Languages Complete !");
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, and the method returns normally.
                Log.WriteLine("Program", "Update Language: " + ex.Message);
            }
        }
    }
}

/*
 * Scans a service folder for an application build and per-module firmware packages, and fills one
 * ServiceVersionInfo with versions, package paths and update flags. GetVersions visits fixed
 * subfolders in this order: Application, CDP, EM, ES, TMS, ACM, ExtCC and ExtCO. For each module
 * it either compares package versions, parsed as iVersion, against the installed versions in
 * ServiceVersionInfo's static Local fields, or takes a lone package, or lets the user pick one in
 * a FirmwareSelect dialog. GetFirmwareMatch is the replacement rule used by the CDP loop. ExtCO
 * runs last and can clear ExtCC flags, so the section order matters.
 */
using System;
using SelreFen.Application.Core;
using System.IO;
using SelreFen.OS;
using App.Updater.Ware.ExtCO;
using Diagnostics;

namespace App.Updater
{
    /// <summary>
    /// 取得版本文件資訊
    /// </summary>
    public class VersionHelper
    {
        /// <summary>
        /// 取得服務資源下檔案版本
        /// </summary>
        /// <param name="servicePath">服務資源下檔案路徑</param>
        /// <param name="matchFirmware">是否進行韌體比較過濾，如果開啟則回傳服務資源檔案中版本最高且相容的韌體版本</param>
        /// <returns>服務資源檔案版本資訊</returns>
        public static ServiceVersionInfo GetVersions(string servicePath, bool matchFirmware, bool matchHardware)
        {
            // Any field that the steps below do not reach keeps its default, null for strings and
            // false for flags. A caller can therefore read a null path as a module with nothing to
            // install. Each module section is independent, and a missing or empty subfolder leaves
            // that module untouched.
            ServiceVersionInfo serviceVersionInfo = new ServiceVersionInfo();
            serviceVersionInfo.ServicePath = servicePath;
            // Either option sends every module into its comparison branch. With only matchHardware
            // set, the loops still require a hardware match but take the first matching package
            // and stop, because each firmware test starts with !matchFirmware. With neither option
            // set, no installed version is consulted and the user may be prompted.
            bool matchVersion = matchFirmware || matchHardware;

            #region 檢查DPC+2 Application版本
            //檢查DPC+2 Application資料夾是否存在
            string appPath = string.Format(@"{0}\Application", servicePath);
            // IsAppUpdate depends only on the Application folder existing, even when VALBERA.exe is
            // missing or its version cannot be read.
            if (Directory.Exists(appPath))
            {
                string appFile = string.Format(@"{0}\VALBERA.exe", appPath);
                if (File.Exists(appFile))
                {
                    try
                    {
                        // An exception while reading the product version is swallowed and recorded
                        // as an empty AppVersion, so the rest of the scan still runs.
                        Version version = Native.GetProductVersionCe(appFile);
                        serviceVersionInfo.AppVersion = version.ToString();
                    }
                    catch
                    {
                        // app version 沒有, 這理論上不會成立
                        serviceVersionInfo.AppVersion = string.Empty;
                    }

                }
                else
                {
                    // "N/A" separates a missing executable from an unreadable one, which yields an
                    // empty string instead.
                    serviceVersionInfo.AppVersion = "N/A";
                }

                serviceVersionInfo.IsAppUpdate = true;
            }
            else
            {
                serviceVersionInfo.IsAppUpdate = false;
            }

            #endregion

            #region 檢查CDP SensorBoard版本
            //檢查CDP SensorBoard resource 資料夾是否存在，並比較版本差異
            string cdpPath = string.Format(@"{0}\CDP\", servicePath);
            // Only the top level of the CDP folder is listed, and every file found there is
            // treated as a package whatever its extension.
            if (Directory.Exists(cdpPath))
            {
                // The loops below keep the first qualifying file on ties, because their tests are
                // strictly greater. The order that Directory.GetFiles returns, which is not sorted
                // here, therefore decides between packages of equal version.
                string[] cdpFileArray = Directory.GetFiles(cdpPath);
                if (cdpFileArray.Length > 0)
                {
                    if (matchVersion)//如果需要和Local進行比對韌體
                    {

                        serviceVersionInfo.CDPAModuleFWVersion = string.Empty;
                        serviceVersionInfo.CDPBModuleFilePath = string.Empty;
                        serviceVersionInfo.CDPAModuleFWVersion = string.Empty;
                        serviceVersionInfo.CDPBModuleFilePath = string.Empty;

                        // Each side starts from its own installed version, so a package must beat
                        // the installed version to be chosen. An empty or unparsable installed
                        // text has no tokens, and iVersion's > then rejects every package.
                        iVersion localCDPAVer = new iVersion(ServiceVersionInfo.LocalCDPAModuleVersion);
                        iVersion localCDPBVer = new iVersion(ServiceVersionInfo.LocalCDPBModuleVersion);
                        string cdpFilePathA = string.Empty;
                        string cdpFilePathB = string.Empty;
                        iVersion hisCDPAVer = localCDPAVer;
                        iVersion hisCDPBVer = localCDPBVer;
                        // These defaults survive when no package wins: the path stays the first
                        // listed file and the version stays the installed one. The update test
                        // below then fails because the version did not rise.
                        cdpFilePathA = cdpFileArray[0];
                        cdpFilePathB = cdpFileArray[0];
                        for (int i = 0; i < cdpFileArray.Length; i++)
                        {
                            // A and B are judged separately against their own running best, so the
                            // two sides can end on different files. Example for A with installed
                            // "CDP V2.1" and packages "CDP V2.3", "CDP V3.0", "CDP V2.5": 2.3 wins
                            // (same major, higher), 3.0 is skipped for its different major, then
                            // 2.5 beats 2.3, so A ends on 2.5.
                            iVersion tmpCDPVer = new iVersion(CDP_CSTLoader.GetServicePackVersion(cdpFileArray[i]));
                            if (!matchFirmware || GetFirmwareMatch(tmpCDPVer, hisCDPAVer))
                            {
                                hisCDPAVer = tmpCDPVer;
                                cdpFilePathA = cdpFileArray[i];
                            }

                            if (!matchFirmware || GetFirmwareMatch(tmpCDPVer, hisCDPBVer))
                            {
                                hisCDPBVer = tmpCDPVer;
                                cdpFilePathB = cdpFileArray[i];

                            }

                            // Without firmware matching, the first listed file is taken for both
                            // sides and no version is checked.
                            if (!matchFirmware)
                                break;
                        }

                        serviceVersionInfo.CDPAModuleFWVersion = hisCDPAVer.Text;
                        serviceVersionInfo.CDPAModuleFilePath = cdpFilePathA;

                        serviceVersionInfo.CDPBModuleFWVersion = hisCDPBVer.Text;
                        serviceVersionInfo.CDPBModuleFilePath = cdpFilePathB;




                        // The flag needs a strictly higher version in the installed category. In
                        // the example above, 2.5 > 2.1 sets IsCDPAModuleUpdate. Without firmware
                        // matching both flags are set unconditionally. When the test fails,
                        // nothing sets the flag to false explicitly, and it keeps its default.
                        if (!matchFirmware || (hisCDPAVer.Category == localCDPAVer.Category && hisCDPAVer > localCDPAVer) == true)
                            serviceVersionInfo.IsCDPAModuleUpdate = true;
                        if (!matchFirmware || (hisCDPBVer.Category == localCDPBVer.Category && hisCDPBVer > localCDPBVer) == true)
                            serviceVersionInfo.IsCDPBModuleUpdate = true;

                    }
                    else
                    {
                        // Without comparison, a single package is assigned to both sides with no
                        // prompt, and both flags are set.
                        if (cdpFileArray.Length == 1)
                        {
                            serviceVersionInfo.CDPAModuleFWVersion = CDP_CSTLoader.GetServicePackVersion(cdpFileArray[0]);
                            serviceVersionInfo.CDPAModuleFilePath = cdpFileArray[0];
                            serviceVersionInfo.IsCDPAModuleUpdate = true;

                            serviceVersionInfo.CDPBModuleFWVersion = CDP_CSTLoader.GetServicePackVersion(cdpFileArray[0]);
                            serviceVersionInfo.CDPBModuleFilePath = cdpFileArray[0];
                            serviceVersionInfo.IsCDPBModuleUpdate = true;

                        }
                        else
                        {
                            // With several packages the user is asked twice, first for side A and
                            // then for side B, and each dialog is titled from a resource string.
                            // An empty SelectedItem leaves that side's fields unset, so A and B
                            // can end up with different files or one side empty.
                            using (FirmwareSelect dlg = new FirmwareSelect(cdpFileArray))
                            {
                                dlg.setTitle(StrResources.GetString("AppUpdate_CDPModuleA"));
                                dlg.TopMost = true;
                                dlg.ShowDialog();
                                if (!string.IsNullOrEmpty(dlg.SelectedItem))
                                {
                                    serviceVersionInfo.CDPAModuleFWVersion = CDP_CSTLoader.GetServicePackVersion(dlg.SelectedItem);
                                    serviceVersionInfo.CDPAModuleFilePath = dlg.SelectedItem;
                                    serviceVersionInfo.IsCDPAModuleUpdate = true;
                                }
                            }
                            using (FirmwareSelect dlg = new FirmwareSelect(cdpFileArray))
                            {
                                dlg.setTitle(StrResources.GetString("AppUpdate_CDPModuleB"));
                                dlg.TopMost = true;
                                dlg.ShowDialog();
                                if (!string.IsNullOrEmpty(dlg.SelectedItem))
                                {
                                    serviceVersionInfo.CDPBModuleFWVersion = CDP_CSTLoader.GetServicePackVersion(dlg.SelectedItem);
                                    serviceVersionInfo.CDPBModuleFilePath = dlg.SelectedItem;
                                    serviceVersionInfo.IsCDPBModuleUpdate = true;
                                }
                            }
                        }
                    }
                    // Both paths are logged under the same label, A first and then B. Either can
                    // be null when a dialog selection was empty.
                    Log.WriteLine("UpdateHelper", "CDPMouleFilePath: " + serviceVersionInfo.CDPAModuleFilePath);
                    Log.WriteLine("UpdateHelper", "CDPMouleFilePath: " + serviceVersionInfo.CDPBModuleFilePath);

                }


            }
            #endregion


            #region 取得EM, ES, TMS, ACM, ExtCC, ExtCO CST Package
            //檢查EM EECS 資料夾是否存在，並比較版本差異
            string emCSTPath = string.Format(@"{0}\EM\", servicePath);
            iVersion localEMHWVer;
            //檢查 EM  Firmware 版本
            if (Directory.Exists(emCSTPath))
            {
                // The installed EM hardware text is parsed only when the EM folder exists. The
                // string check inside the comparison branch decides whether comparison can
                // proceed.
                localEMHWVer = new iVersion(ServiceVersionInfo.LocalEMModuleHWVersion);
                string[] emCSTArray = Directory.GetFiles(emCSTPath);
                if (emCSTArray.Length > 0)
                {
                    if ((localEMHWVer != null) && matchVersion)//如果需要和Local進行比對韌體
                    {
                        // With comparison requested but no installed EM hardware version, the EM
                        // section ends here. No dialog is shown and IsEMModuleUpdate stays false.
                        if (!string.IsNullOrEmpty(ServiceVersionInfo.LocalEMModuleHWVersion))
                        {
                            serviceVersionInfo.EMModuleFWVersion = string.Empty;
                            serviceVersionInfo.EMModuleHWVersion = string.Empty;
                            serviceVersionInfo.EMModuleFilePath = string.Empty;

                            // The running best starts at the installed firmware, so only a package
                            // above it can be chosen. An empty or unparsable installed firmware
                            // text has an empty token array, so > is false against every package
                            // and nothing is chosen while matchFirmware is set.
                            iVersion localEMFWVer = new iVersion(ServiceVersionInfo.LocalEMModuleFWVersion);
                            var emFilePath = string.Empty;
                            for (var i = 0; i < emCSTArray.Length; i++)
                            {
                                iVersion srvEMHWVer = new iVersion(EM_CSTLoader.GetHWVersion(emCSTArray[i]));
                                // == compares category and all four numeric parts, so the package
                                // must be for exactly the installed hardware. The texts may be
                                // written differently: "EM V1.0" equals "EM V01.00".
                                if (srvEMHWVer == localEMHWVer)
                                {
                                    iVersion srvEMFWVer = new iVersion(EM_CSTLoader.GetFWVersion(emCSTArray[i]));
                                    // Example: installed firmware "EM V1.2" and matching-hardware
                                    // packages "EM V1.5" then "EM V1.3". 1.5 beats 1.2 and becomes
                                    // the best, then 1.3 fails against 1.5, so the V1.5 file is
                                    // kept.
                                    if (!matchFirmware || (srvEMFWVer > localEMFWVer))
                                    {
                                        localEMFWVer = srvEMFWVer;
                                        emFilePath = emCSTArray[i];
                                    }

                                    // Without firmware matching, the first hardware-matching
                                    // package is taken even if a later file carries newer
                                    // firmware.
                                    if (!matchFirmware)
                                        break;
                                }
                            }

                            // An empty path means no package qualified. The cleared fields then
                            // stay empty and the flag stays false.
                            if (!string.IsNullOrEmpty(emFilePath))
                            {
                                serviceVersionInfo.EMModuleFWVersion = localEMFWVer.Text;
                                // The reported hardware text is the installed one. It equals the
                                // chosen package's hardware under == but may be spelled
                                // differently.
                                serviceVersionInfo.EMModuleHWVersion = localEMHWVer.ToString();
                                serviceVersionInfo.EMModuleFilePath = emFilePath;
                                serviceVersionInfo.IsEMModuleUpdate = true;
                            }
                        }
                    }
                    else
                    {
                        // Reached when no comparison is requested. A lone package is taken as it
                        // is, with both versions read straight from the file and no installed
                        // version checked.
                        if (emCSTArray.Length == 1)
                        {
                            serviceVersionInfo.EMModuleFWVersion = EM_CSTLoader.GetFWVersion(emCSTArray[0]);
                            serviceVersionInfo.EMModuleHWVersion = EM_CSTLoader.GetHWVersion(emCSTArray[0]);
                            serviceVersionInfo.EMModuleFilePath = emCSTArray[0];
                            serviceVersionInfo.IsEMModuleUpdate = true;
                        }
                        else
                        {
                            // Unlike the CDP dialogs, this one gets no title. An empty
                            // SelectedItem leaves every EM field unset and the flag false.
                            using (FirmwareSelect dlg = new FirmwareSelect(emCSTArray))
                            {
                                dlg.TopMost = true;
                                dlg.ShowDialog();
                                if (!string.IsNullOrEmpty(dlg.SelectedItem))
                                {
                                    serviceVersionInfo.EMModuleFWVersion = EM_CSTLoader.GetFWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.EMModuleHWVersion = EM_CSTLoader.GetHWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.EMModuleFilePath = dlg.SelectedItem;
                                    serviceVersionInfo.IsEMModuleUpdate = true;
                                }
                            }
                        }
                    }
                }
            }


            // 檢查ES UECS 資料夾是否存在，並比較版本差異
            string esCSTPath = string.Format(@"{0}\ES\", servicePath);
            // ES follows the same steps as EM, against the ES folder and the installed ES
            // versions.
            if (Directory.Exists(esCSTPath))
            {
                iVersion localESHWVer = new iVersion(ServiceVersionInfo.LocalESModuleHWVersion);
                string[] esCSTArray = Directory.GetFiles(esCSTPath);
                if (esCSTArray.Length > 0)
                {
                    if ((localESHWVer != null) && matchVersion)//如果需要和Local進行比對韌體
                    {
                        // An empty installed ES hardware version skips ES entirely when comparison
                        // is on. No package is chosen and no prompt is shown.
                        if (!string.IsNullOrEmpty(ServiceVersionInfo.LocalESModuleHWVersion))
                        {
                            serviceVersionInfo.ESModuleFWVersion = string.Empty;
                            serviceVersionInfo.ESModuleHWVersion = string.Empty;
                            serviceVersionInfo.ESModuleFilePath = string.Empty;

                            iVersion localESFWVer = new iVersion(ServiceVersionInfo.LocalESModuleFWVersion);
                            var esFilePath = string.Empty;
                            for (var i = 0; i < esCSTArray.Length; i++)
                            {
                                // Each file's hardware version is read first, and its firmware is
                                // read only when that hardware equals the installed one.
                                iVersion srvESHWVer = new iVersion(ES_CSTLoader.GetHWVersion(esCSTArray[i]));
                                if (srvESHWVer == localESHWVer)
                                {
                                    iVersion srvESFWVer = new iVersion(ES_CSTLoader.GetFWVersion(esCSTArray[i]));
                                    // The test is strictly greater, so a package equal to the
                                    // installed firmware is never chosen and an up-to-date ES
                                    // module yields no update.
                                    if (!matchFirmware || (srvESFWVer > localESFWVer))
                                    {
                                        localESFWVer = srvESFWVer;
                                        esFilePath = esCSTArray[i];
                                    }

                                    // Without firmware matching, the scan stops at the first ES
                                    // package with matching hardware.
                                    if (!matchFirmware)
                                        break;
                                }
                            }


                            if (!string.IsNullOrEmpty(esFilePath))
                            {
                                serviceVersionInfo.ESModuleFWVersion = localESFWVer.Text;
                                // As for EM, this is the installed hardware text, not the one read
                                // from the chosen package.
                                serviceVersionInfo.ESModuleHWVersion = localESHWVer.ToString();
                                serviceVersionInfo.ESModuleFilePath = esFilePath;
                                serviceVersionInfo.IsESModuleUpdate = true;
                            }
                        }
                    }
                    else
                    {
                        // A lone ES package is accepted without any comparison against installed
                        // versions.
                        if (esCSTArray.Length == 1)
                        {
                            serviceVersionInfo.ESModuleFWVersion = ES_CSTLoader.GetFWVersion(esCSTArray[0]);
                            serviceVersionInfo.ESModuleHWVersion = ES_CSTLoader.GetHWVersion(esCSTArray[0]);
                            serviceVersionInfo.ESModuleFilePath = esCSTArray[0];
                            serviceVersionInfo.IsESModuleUpdate = true;
                        }
                        else
                        {
                            // Several ES packages lead to an untitled picker. An empty
                            // SelectedItem leaves ES unset.
                            using (FirmwareSelect dlg = new FirmwareSelect(esCSTArray))
                            {
                                dlg.TopMost = true;
                                dlg.ShowDialog();
                                if (!string.IsNullOrEmpty(dlg.SelectedItem))
                                {
                                    serviceVersionInfo.ESModuleFWVersion = ES_CSTLoader.GetFWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.ESModuleHWVersion = ES_CSTLoader.GetHWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.ESModuleFilePath = dlg.SelectedItem;
                                    serviceVersionInfo.IsESModuleUpdate = true;
                                }
                            }
                        }
                    }
                }
            }

            //檢查TMS UECS 資料夾是否存在，並比較版本差異
            string tmsCSTPath = string.Format(@"{0}\TMS\", servicePath);
            iVersion localTMSHWVer;
            // 檢查TMS Firmware 版本是否匹配
            if (Directory.Exists(tmsCSTPath))
            {
                // This parse runs even when comparison is off. Its tokens are indexed only inside
                // the comparison branch.
                localTMSHWVer = new iVersion(ServiceVersionInfo.LocalTMSModuleHWVersion);
                string[] tmsCSTArray = Directory.GetFiles(tmsCSTPath);
                if (tmsCSTArray.Length > 0)
                {
                    if ((localTMSHWVer != null) && matchVersion)//如果需要和Local進行比對韌體
                    {
                        // An empty installed TMS hardware version ends the TMS section when
                        // comparison is on, with no prompt.
                        if (!string.IsNullOrEmpty(ServiceVersionInfo.LocalTMSModuleHWVersion))
                        {
                            string tmsFilePath = string.Empty;

                            iVersion localTMSFWVer = new iVersion(ServiceVersionInfo.LocalTMSModuleFWVersion);
                            // The whole comparison sits inside a try block. An exception from the
                            // loaders, or from indexing Token[0] or Token[1] of a version that did
                            // not parse and so has an empty token array, lands in the catch. The
                            // flag is then false and the fields are left as they stood at that
                            // moment, usually empty.
                            try
                            {
                                serviceVersionInfo.TMSModuleFWVersion = string.Empty;
                                serviceVersionInfo.TMSModuleHWVersion = string.Empty;
                                serviceVersionInfo.TMSModuleFilePath = string.Empty;

                                for (var i = 0; i < tmsCSTArray.Length; i++)
                                {
                                    iVersion srvTMSHWVer = new iVersion(TMS_CSTLoader.GetHWVersion(tmsCSTArray[i]));
                                    // This hardware test is looser than the exact == used for the
                                    // other modules. When the installed major is above zero, only
                                    // the majors must agree, and category and minor are ignored:
                                    // installed V2.1 accepts package V2.7. When the installed
                                    // major is zero, an exact match qualifies, as does any package
                                    // whose minor is above 4, whatever its major. So installed
                                    // V0.3 accepts V0.5, V3.5 or V0.3, but not V0.4.
                                    if (((localTMSHWVer.Token[0] > 0) && (localTMSHWVer.Token[0] == srvTMSHWVer.Token[0])) || ((localTMSHWVer.Token[0] == 0) && ((srvTMSHWVer.Token[1] > 4) || (srvTMSHWVer == localTMSHWVer))))
                                    {
                                        iVersion srvTMSFWVer = new iVersion(TMS_CSTLoader.GetFWVersion(tmsCSTArray[i]));
                                        // The rising-firmware rule is the same as for the other
                                        // modules, starting from the installed TMS firmware.
                                        if (!matchFirmware || (srvTMSFWVer > localTMSFWVer))
                                        {
                                            localTMSFWVer = srvTMSFWVer;
                                            tmsFilePath = tmsCSTArray[i];
                                        }

                                        if (!matchFirmware)
                                            break;
                                    }
                                }
                                if (!string.IsNullOrEmpty(tmsFilePath))
                                {
                                    serviceVersionInfo.TMSModuleFWVersion = localTMSFWVer.Text;
                                    // This records the installed hardware text even when the
                                    // accepted package's hardware differs from it under the looser
                                    // test above.
                                    serviceVersionInfo.TMSModuleHWVersion = localTMSHWVer.ToString();
                                    serviceVersionInfo.TMSModuleFilePath = tmsFilePath;
                                    serviceVersionInfo.IsTMSModuleUpdate = true;
                                }
                            }
                            catch (Exception)
                            {
                                serviceVersionInfo.IsTMSModuleUpdate = false;
                            }
                        }
                    }
                    else
                    {
                        // A lone TMS package is taken without comparison. Reading it sits outside
                        // the try block, so a loader exception here is not caught in this method.
                        if (tmsCSTArray.Length == 1)
                        {
                            serviceVersionInfo.TMSModuleFWVersion = TMS_CSTLoader.GetFWVersion(tmsCSTArray[0]);
                            serviceVersionInfo.TMSModuleHWVersion = TMS_CSTLoader.GetHWVersion(tmsCSTArray[0]);
                            serviceVersionInfo.TMSModuleFilePath = tmsCSTArray[0];
                            serviceVersionInfo.IsTMSModuleUpdate = true;
                        }
                        else
                        {
                            // Several TMS packages lead to an untitled picker. An empty
                            // SelectedItem leaves TMS unset.
                            using (FirmwareSelect dlg = new FirmwareSelect(tmsCSTArray))
                            {
                                dlg.TopMost = true;
                                dlg.ShowDialog();
                                if (!string.IsNullOrEmpty(dlg.SelectedItem))
                                {
                                    serviceVersionInfo.TMSModuleFWVersion = TMS_CSTLoader.GetFWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.TMSModuleHWVersion = TMS_CSTLoader.GetHWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.TMSModuleFilePath = dlg.SelectedItem;
                                    serviceVersionInfo.IsTMSModuleUpdate = true;
                                }
                            }
                        }
                    }
                }
            }

            //檢查ACM UECS 資料夾是否存在，並比較版本差異
            string acmCSTPath = string.Format(@"{0}\ACM\", servicePath);
            if (Directory.Exists(acmCSTPath))
            {
                iVersion localACMHWVer = new iVersion(ServiceVersionInfo.LocalACMModuleHWVersion);
                string[] acmCSTArray = Directory.GetFiles(acmCSTPath);
                if (acmCSTArray.Length > 0)
                {
                    if ((localACMHWVer != null) && matchVersion)//如果需要和Local進行比對韌體
                    {
                        // An empty installed ACM hardware version ends the ACM section when
                        // comparison is on.
                        if (!string.IsNullOrEmpty(ServiceVersionInfo.LocalACMModuleHWVersion))
                        {
                            serviceVersionInfo.ACMModuleFWVersion = string.Empty;
                            serviceVersionInfo.ACMModuleHWVersion = string.Empty;
                            serviceVersionInfo.ACMModuleFilePath = string.Empty;

                            var acmFilePath = string.Empty;
                            // The best firmware starts at the installed ACM firmware, so only a
                            // strictly newer package with matching hardware can be chosen.
                            iVersion localACMFWVer = new iVersion(ServiceVersionInfo.LocalACMModuleFWVersion);
                            for (var i = 0; i < acmCSTArray.Length; i++)
                            {
                                iVersion srvACMHWVer = new iVersion(ACM_CSTLoader.GetHWVersion(acmCSTArray[i]));
                                // Hardware must match exactly, category included, as for EM and ES
                                // rather than the looser TMS rule.
                                if (srvACMHWVer == localACMHWVer)
                                {
                                    iVersion srvACMFWVer = new iVersion(ACM_CSTLoader.GetFWVersion(acmCSTArray[i]));
                                    if (!matchFirmware || (srvACMFWVer > localACMFWVer))
                                    {
                                        localACMFWVer = srvACMFWVer;
                                        acmFilePath = acmCSTArray[i];
                                    }

                                    // Without firmware matching, the first ACM package with
                                    // matching hardware is kept.
                                    if (!matchFirmware)
                                        break;
                                }
                            }

                            if (!string.IsNullOrEmpty(acmFilePath))
                            {
                                serviceVersionInfo.ACMModuleFWVersion = localACMFWVer.Text;
                                // The installed hardware text is stored, consistent with EM and
                                // ES.
                                serviceVersionInfo.ACMModuleHWVersion = localACMHWVer.ToString();
                                serviceVersionInfo.ACMModuleFilePath = acmFilePath;
                                serviceVersionInfo.IsACMModuleUpdate = true;
                            }
                        }
                    }
                    else
                    {
                        // A lone ACM package is taken as it is when no comparison is requested.
                        if (acmCSTArray.Length == 1)
                        {
                            serviceVersionInfo.ACMModuleFWVersion = ACM_CSTLoader.GetFWVersion(acmCSTArray[0]);
                            serviceVersionInfo.ACMModuleHWVersion = ACM_CSTLoader.GetHWVersion(acmCSTArray[0]);
                            serviceVersionInfo.ACMModuleFilePath = acmCSTArray[0];
                            serviceVersionInfo.IsACMModuleUpdate = true;
                        }
                        else
                        {
                            // Several ACM packages lead to an untitled picker. An empty
                            // SelectedItem leaves ACM unset.
                            using (FirmwareSelect dlg = new FirmwareSelect(acmCSTArray))
                            {
                                dlg.TopMost = true;
                                dlg.ShowDialog();
                                if (!string.IsNullOrEmpty(dlg.SelectedItem))
                                {
                                    serviceVersionInfo.ACMModuleFWVersion = ACM_CSTLoader.GetFWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.ACMModuleHWVersion = ACM_CSTLoader.GetHWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.ACMModuleFilePath = dlg.SelectedItem;
                                    serviceVersionInfo.IsACMModuleUpdate = true;
                                }
                            }
                        }

                    }
                }
            }

            //檢查ExtCC UECS 資料夾是否存在，並比較版本差異
            string extccCSTPath = string.Format(@"{0}\ExtCC\", servicePath);
            if (Directory.Exists(extccCSTPath))
            {
                // Unlike the earlier modules, an empty installed hardware string becomes null
                // here. This lets the comparison branch test each side for presence, and it sends
                // the scan to the prompt branch when neither side is installed.
                iVersion localExtCCAHWVer = string.IsNullOrEmpty(ServiceVersionInfo.LocalExtCCAModuleHWVersion) ? null : new iVersion(ServiceVersionInfo.LocalExtCCAModuleHWVersion);
                iVersion localExtCCBHWVer = string.IsNullOrEmpty(ServiceVersionInfo.LocalExtCCBModuleHWVersion) ? null : new iVersion(ServiceVersionInfo.LocalExtCCBModuleHWVersion);
                string[] extccCSTArray = Directory.GetFiles(extccCSTPath);
                if (extccCSTArray.Length > 0)
                {
                    // Comparison runs when at least one side has installed hardware. When both are
                    // absent, the single-file or dialog path runs instead, even if matching was
                    // requested.
                    if ((localExtCCAHWVer != null || localExtCCBHWVer != null) && matchVersion)//如果需要和Local進行比對韌體
                    {
                        serviceVersionInfo.ExtCCAModuleFWVersion = string.Empty;
                        serviceVersionInfo.ExtCCAModuleHWVersion = string.Empty;
                        serviceVersionInfo.ExtCCBModuleFWVersion = string.Empty;
                        serviceVersionInfo.ExtCCBModuleHWVersion = string.Empty;
                        serviceVersionInfo.ExtCCModuleFilePath = string.Empty;

                        // Each side starts from its own installed firmware, but only one path
                        // variable is kept. Whichever side last found a better package decides the
                        // shared file.
                        iVersion localExtCCAFWVer = new iVersion(ServiceVersionInfo.LocalExtCCAModuleFWVersion);
                        iVersion localExtCCBFWVer = new iVersion(ServiceVersionInfo.LocalExtCCBModuleFWVersion);
                        var extccFilePath = string.Empty;
                        for (var i = 0; i < extccCSTArray.Length; i++)
                        {
                            // Each package's hardware is read once and tested against A, then
                            // against B. The same file can win for both sides when they share
                            // hardware.
                            iVersion srvExtCCHWVer = new iVersion(ExtCC_CSTLoader.GetHWVersion(extccCSTArray[i]));
                            if (localExtCCAHWVer != null && srvExtCCHWVer == localExtCCAHWVer)
                            {
                                iVersion srvExtCCFWVer = new iVersion(ExtCC_CSTLoader.GetFWVersion(extccCSTArray[i]));
                                if (!matchFirmware || (srvExtCCFWVer > localExtCCAFWVer))
                                {
                                    localExtCCAFWVer = srvExtCCFWVer;
                                    extccFilePath = extccCSTArray[i];
                                }

                                // Without firmware matching, the first hardware match on side A
                                // ends the loop before side B is tested against that file. A first
                                // match on B ends it in the same way.
                                if (!matchFirmware)
                                    break;

                            }
                            if (localExtCCBHWVer != null && srvExtCCHWVer == localExtCCBHWVer)
                            {
                                iVersion srvExtCCFWVer = new iVersion(ExtCC_CSTLoader.GetFWVersion(extccCSTArray[i]));
                                if (!matchFirmware || (srvExtCCFWVer > localExtCCBFWVer))
                                {
                                    localExtCCBFWVer = srvExtCCFWVer;
                                    extccFilePath = extccCSTArray[i];
                                }

                                if (!matchFirmware)
                                    break;
                            }
                        }

                        // Once any file was chosen, every side with installed hardware is flagged.
                        // A side whose loop found nothing reports its installed firmware text.
                        // Example: A installed V1.0 with a matching V1.4 package, and B installed
                        // with no matching package. The path becomes the V1.4 file and both flags
                        // are set, with B showing its own firmware.
                        if (!string.IsNullOrEmpty(extccFilePath))
                        {
                            if (localExtCCAHWVer != null)
                            {
                                serviceVersionInfo.ExtCCAModuleFWVersion = localExtCCAFWVer.Text;
                                serviceVersionInfo.ExtCCAModuleHWVersion = localExtCCAHWVer.ToString();
                                serviceVersionInfo.IsExtCCAModuleUpdate = true;
                            }
                            if (localExtCCBHWVer != null)
                            {
                                serviceVersionInfo.ExtCCBModuleFWVersion = localExtCCBFWVer.Text;
                                serviceVersionInfo.ExtCCBModuleHWVersion = localExtCCBHWVer.ToString();
                                serviceVersionInfo.IsExtCCBModuleUpdate = true;
                            }
                            serviceVersionInfo.ExtCCModuleFilePath = extccFilePath;
                        }
                    }
                    else
                    {
                        // Without comparison, a lone package fills both sides' version texts and
                        // the shared path, but both ExtCC flags are set false.
                        if (extccCSTArray.Length == 1)
                        {
                            serviceVersionInfo.ExtCCAModuleFWVersion = ExtCC_CSTLoader.GetFWVersion(extccCSTArray[0]);
                            serviceVersionInfo.ExtCCAModuleHWVersion = ExtCC_CSTLoader.GetHWVersion(extccCSTArray[0]);
                            serviceVersionInfo.IsExtCCAModuleUpdate = false;

                            serviceVersionInfo.ExtCCBModuleFWVersion = ExtCC_CSTLoader.GetFWVersion(extccCSTArray[0]);
                            serviceVersionInfo.ExtCCBModuleHWVersion = ExtCC_CSTLoader.GetHWVersion(extccCSTArray[0]);
                            serviceVersionInfo.IsExtCCBModuleUpdate = false;

                            serviceVersionInfo.ExtCCModuleFilePath = extccCSTArray[0];
                        }
                        else
                        {
                            // A dialog choice is recorded the same way, with both flags false. An
                            // empty SelectedItem leaves every ExtCC field unset.
                            using (FirmwareSelect dlg = new FirmwareSelect(extccCSTArray))
                            {
                                dlg.TopMost = true;
                                dlg.ShowDialog();
                                if (!string.IsNullOrEmpty(dlg.SelectedItem))
                                {
                                    serviceVersionInfo.ExtCCAModuleFWVersion = ExtCC_CSTLoader.GetFWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.ExtCCAModuleHWVersion = ExtCC_CSTLoader.GetHWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.IsExtCCAModuleUpdate = false;

                                    serviceVersionInfo.ExtCCBModuleFWVersion = ExtCC_CSTLoader.GetFWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.ExtCCBModuleHWVersion = ExtCC_CSTLoader.GetHWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.IsExtCCBModuleUpdate = false;

                                    serviceVersionInfo.ExtCCModuleFilePath = dlg.SelectedItem;
                                }
                            }
                        }

                    }
                }
            }

            //檢查ExtCO UECS 資料夾是否存在，並比較版本差異
            string extcoCSTPath = string.Format(@"{0}\ExtCO\", servicePath);
            // ExtCO runs after ExtCC, and wherever it flags an ExtCO side it clears that side's
            // ExtCC flag. Moving this section before ExtCC would let ExtCC's flags survive
            // alongside ExtCO's.
            if (Directory.Exists(extcoCSTPath))
            {
                // As for ExtCC, an empty installed hardware string becomes null so each side can
                // be tested for presence.
                iVersion localExtCOAHWVer = string.IsNullOrEmpty(ServiceVersionInfo.LocalExtCOAModuleHWVersion) ? null : new iVersion(ServiceVersionInfo.LocalExtCOAModuleHWVersion);
                iVersion localExtCOBHWVer = string.IsNullOrEmpty(ServiceVersionInfo.LocalExtCOBModuleHWVersion) ? null : new iVersion(ServiceVersionInfo.LocalExtCOBModuleHWVersion);
                string[] extcoCSTArray = Directory.GetFiles(extcoCSTPath);
                if (extcoCSTArray.Length > 0)
                {
                    // At least one installed ExtCO side is needed for comparison. Otherwise the
                    // lone-package or dialog path runs.
                    if ((localExtCOAHWVer != null || localExtCOBHWVer != null) && matchVersion)//如果需要和Local進行比對韌體
                    {
                        serviceVersionInfo.ExtCOAModuleFWVersion = string.Empty;
                        serviceVersionInfo.ExtCOAModuleHWVersion = string.Empty;
                        serviceVersionInfo.ExtCOBModuleFWVersion = string.Empty;
                        serviceVersionInfo.ExtCOBModuleHWVersion = string.Empty;
                        serviceVersionInfo.ExtCOModuleFilePath = string.Empty;

                        // This mirrors the ExtCC loop with one shared path. The last side to find
                        // a strictly newer package with matching hardware sets it.
                        iVersion localExtCOAFWVer = new iVersion(ServiceVersionInfo.LocalExtCOAModuleFWVersion);
                        iVersion localExtCOBFWVer = new iVersion(ServiceVersionInfo.LocalExtCOBModuleFWVersion);
                        var extcoFilePath = string.Empty;
                        for (var i = 0; i < extcoCSTArray.Length; i++)
                        {
                            iVersion srvExtCOHWVer = new iVersion(ExtCO_CSTLoader.GetHWVersion(extcoCSTArray[i]));
                            // Side A needs an exact hardware match with its installed ExtCO
                            // hardware before its firmware is read.
                            if (localExtCOAHWVer != null && srvExtCOHWVer == localExtCOAHWVer)
                            {
                                iVersion srvExtCOFWVer = new iVersion(ExtCO_CSTLoader.GetFWVersion(extcoCSTArray[i]));
                                if (!matchFirmware || (srvExtCOFWVer > localExtCOAFWVer))
                                {
                                    localExtCOAFWVer = srvExtCOFWVer;
                                    extcoFilePath = extcoCSTArray[i];
                                }

                                // Without firmware matching, the first side-A match ends the scan
                                // before side B is checked against that file.
                                if (!matchFirmware)
                                    break;

                            }
                            // Side B is tested independently of A. The same file may be chosen for
                            // both.
                            if (localExtCOBHWVer != null && srvExtCOHWVer == localExtCOBHWVer)
                            {
                                iVersion srvExtCOFWVer = new iVersion(ExtCO_CSTLoader.GetFWVersion(extcoCSTArray[i]));
                                if (!matchFirmware || (srvExtCOFWVer > localExtCOBFWVer))
                                {
                                    localExtCOBFWVer = srvExtCOFWVer;
                                    extcoFilePath = extcoCSTArray[i];
                                }

                                if (!matchFirmware)
                                    break;
                            }
                        }

                        if (!string.IsNullOrEmpty(extcoFilePath))
                        {
                            // The B flag is set only when a B hardware version is installed.
                            serviceVersionInfo.IsExtCOBModuleUpdate = localExtCOBHWVer != null;

                            if (localExtCOAHWVer != null)
                            {
                                serviceVersionInfo.ExtCOAModuleFWVersion = localExtCOAFWVer.Text;
                                serviceVersionInfo.ExtCOAModuleHWVersion = localExtCOAHWVer.ToString();
                                serviceVersionInfo.IsExtCOAModuleUpdate = true;
                                // This clears the ExtCC A flag that the ExtCC section may have
                                // set, so side A is flagged for ExtCO only.
                                serviceVersionInfo.IsExtCCAModuleUpdate = false;
                            }
                            if (localExtCOBHWVer != null)
                            {
                                serviceVersionInfo.ExtCOBModuleFWVersion = localExtCOBFWVer.Text;
                                serviceVersionInfo.ExtCOBModuleHWVersion = localExtCOBHWVer.ToString();
                                serviceVersionInfo.IsExtCOBModuleUpdate = true;
                                // Side B gets the same treatment, so ExtCO displaces any ExtCC
                                // result on that side.
                                serviceVersionInfo.IsExtCCBModuleUpdate = false;
                            }
                            serviceVersionInfo.ExtCOModuleFilePath = extcoFilePath;
                        }
                    }
                    else
                    {
                        if (extcoCSTArray.Length == 1)
                        {
                            // Without comparison the ExtCO package fills the ExtCO version
                            // fields and path, while flagging ExtCO for both sides.
                            serviceVersionInfo.ExtCOAModuleFWVersion = ExtCO_CSTLoader.GetFWVersion(extcoCSTArray[0]);
                            serviceVersionInfo.ExtCOAModuleHWVersion = ExtCO_CSTLoader.GetHWVersion(extcoCSTArray[0]);
                            // Both ExtCC flags are cleared in this branch, even when the ExtCC
                            // section set them earlier.
                            serviceVersionInfo.IsExtCCAModuleUpdate = false;
                            serviceVersionInfo.IsExtCOAModuleUpdate = true;

                            serviceVersionInfo.ExtCOBModuleFWVersion = ExtCO_CSTLoader.GetFWVersion(extcoCSTArray[0]);
                            serviceVersionInfo.ExtCOBModuleHWVersion = ExtCO_CSTLoader.GetHWVersion(extcoCSTArray[0]);
                            serviceVersionInfo.ExtCOModuleFilePath = extcoCSTArray[0];
                            serviceVersionInfo.IsExtCCBModuleUpdate = false;
                            serviceVersionInfo.IsExtCOBModuleUpdate = true;
                        }
                        else
                        {
                            // A dialog choice is applied like a lone package. An empty
                            // SelectedItem leaves the ExtCO fields and any ExtCC flags as they
                            // were.
                            using (FirmwareSelect dlg = new FirmwareSelect(extcoCSTArray))
                            {
                                dlg.TopMost = true;
                                dlg.ShowDialog();
                                if (!string.IsNullOrEmpty(dlg.SelectedItem))
                                {
                                    serviceVersionInfo.ExtCOAModuleFWVersion = ExtCO_CSTLoader.GetFWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.ExtCOAModuleHWVersion = ExtCO_CSTLoader.GetHWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.IsExtCCAModuleUpdate = false;
                                    serviceVersionInfo.IsExtCOAModuleUpdate = true;

                                    serviceVersionInfo.ExtCOBModuleFWVersion = ExtCO_CSTLoader.GetFWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.ExtCOBModuleHWVersion = ExtCO_CSTLoader.GetHWVersion(dlg.SelectedItem);
                                    serviceVersionInfo.ExtCOModuleFilePath = dlg.SelectedItem;
                                    serviceVersionInfo.IsExtCCBModuleUpdate = false;
                                    serviceVersionInfo.IsExtCOBModuleUpdate = true;
                                }
                            }
                        }

                    }
                }
            }
            #endregion

            // The object is returned even when every section found nothing. The flags and paths
            // tell the caller which modules have a package to apply.
            return serviceVersionInfo;
        }

        /// <summary>
        /// Decides whether candidate a replaces the running best b in the CDP loop. Both rules need
        /// the same category and a strictly higher version. A CDP-category candidate must also keep
        /// the same major, so a CDP package never crosses to another major. Example: a "CDP V2.5"
        /// against b "CDP V2.3" is true, while a "CDP V3.0" against b "CDP V2.3" is false.
        /// </summary>
        private static bool GetFirmwareMatch(iVersion a, iVersion b)
        {
            bool ret = false;

            // The branch is keyed on the candidate's category, not the running best's.
            if (a.Category == "CDP")
            {
                ret = ((a.Category == b.Category) && (a.Token[0] == b.Token[0]) && (a > b)) == true;
            }
            else
            {
                ret = ((a.Category == b.Category) && (a > b)) == true;
            }

            return ret;
        }
    }
}

/*
 * Exports a device menu tree to an XML file. GenerateDeviceData creates a Device root element,
 * walks the top-level DrawList, and hands each entry to GenerateSubNode. GenerateSubNode recurses
 * by DisplayType: container styles become DIRECTORY elements, and value styles become ITEM
 * elements with a Value attribute and, when there is one, a Units attribute. Every element is
 * built and appended by AddXmlSubNode. DDTableToXmlFile then writes the finished document as UTF-8
 * without a byte-order mark. Errors while creating an element or writing the file are logged, not
 * thrown, and the boolean result reports only whether the file was written.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Collections.Generic;
using SDCModule.SDCDrawClass;
using SelreFen.IO.Log;

namespace SDCModule
{
    /// <summary>
    /// Keeps no fields, so calls share no state: each GenerateDeviceData call builds its own
    /// XmlDocument and passes it down the recursion.
    /// </summary>
    public static class SDCDeviceUploader
    {
        /// <summary>
        /// 增加节点
        /// </summary>
        /// <param name="xmlDoc">Xml</param>
        /// <param name="parentNode">父节点，为Null则是Root节点</param>
        /// <param name="nodeData">[0]:节点标识（必需）[1]:节点值(可选)[2]:单位(可选)</param>
        /// <returns>生成的Xml节点</returns>
        private static XmlElement AddXmlSubNode(XmlDocument xmlDoc, XmlNode parentNode,
            string[] nodeData)
        {
            // Starts as null, so the guard exit and the catch path both return null;
            // GenerateSubNode checks for null before it adds children to a directory.
            XmlElement retVal = null;
            // A null document, parent or array, or an empty array, creates nothing and returns
            // null.
            if (xmlDoc == null || parentNode == null || nodeData == null || nodeData.Length < 1)
                return retVal;

            if (nodeData.Length >= 1)
            {
                try
                {
                    // A single entry marks a directory; for example, { "Setup" } gives <DIRECTORY
                    // Item="Setup"/>.
                    if (nodeData.Length == 1) //只有描述没有值和单位表示是目录
                    {
                        retVal = xmlDoc.CreateElement("DIRECTORY");
                        retVal.SetAttribute("Item", nodeData[0]);
                    }
                    else
                    {
                        // Two or more entries always give ITEM, even when the value is empty; {
                        // "Tag", "" } gives an ITEM with only an Item attribute.
                        retVal = xmlDoc.CreateElement("ITEM");
                        retVal.SetAttribute("Item", nodeData[0]);
                    }
                    // Null or empty values are left out rather than written as empty attributes; {
                    // "PV", "12.5", "mA" } gives Item, Value and Units.
                    if (nodeData.Length >= 2 && !String.IsNullOrEmpty(nodeData[1]))
                        retVal.SetAttribute("Value", nodeData[1]);
                    if (nodeData.Length >= 3 && !String.IsNullOrEmpty(nodeData[2]))
                        retVal.SetAttribute("Units", nodeData[2]);

                    // The element is attached only after all its attributes are set.
                    parentNode.AppendChild(retVal);
                }
                catch (Exception)
                {
                    // Logs only the node label; the caller gets null on this path only if
                    // CreateElement itself failed.
                    LogHelper.WriteError(typeof(SDCDeviceUploader), string.Format("Generate xmlNode {0} error", nodeData[0]));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Write xmldoc to xmlfile
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="xmlFilePath"></param>
        /// <returns></returns>
        private static bool DDTableToXmlFile(XmlDocument xmlDoc, string xmlFilePath)
        {
            // A null document or an empty path returns false without touching the disk.
            if (xmlDoc == null)
                return false;
            if (String.IsNullOrEmpty(xmlFilePath))
                return false;

            //防止根目录不存在的bug
            if (!Directory.Exists(Directory.GetDirectoryRoot(xmlFilePath)))
            {
                LogHelper.WriteError(typeof(SDCDeviceUploader), "root not exist " + Directory.GetDirectoryRoot(xmlFilePath));
                return false;
            }

            var retVal = false;

            StreamWriter indexStream = null;
            try
            {
                // The false argument overwrites any existing file, and UTF8Encoding(false) writes
                // no byte-order mark.
                indexStream = new StreamWriter(xmlFilePath, false, new UTF8Encoding(false));
                xmlDoc.Save(indexStream);
                retVal = true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(typeof(SDCDeviceUploader), "write xml file failed： " + ex.ToString());
            }
            finally
            {
                // Closing in finally releases the file handle even when Save throws; a partly
                // written file may stay on disk.
                if (indexStream != null)
                    indexStream.Close();
            }

            return retVal;
        }

        /// <summary>
        /// generate device data to xml
        /// </summary>
        /// <param name="rootMenu">root menu</param>
        /// <param name="xmlPath">save path</param>
        /// <returns></returns>
        public static bool GenerateDeviceData(SDCDrawMainTable rootMenu, string xmlPath)
        {
            var retVal = false;
            // A fresh document per call; Device is its only document element, and all generated
            // nodes go beneath it.
            XmlDocument doc = new XmlDocument();
            var parentNode = doc.CreateElement("Device");
            doc.AppendChild(parentNode);
            // A null rootMenu still produces a file holding an empty Device element.
            if (rootMenu != null)
            {
                foreach (var subData in rootMenu.DrawList)
                {
                    GenerateSubNode(doc, parentNode, subData);
                }
            }
            // The result depends only on the file write; nodes that failed to build do not make it
            // false.
            retVal = DDTableToXmlFile(doc, xmlPath);


            return retVal;
        }

        /// <summary>
        /// generate sundata
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="parentNode"></param>
        /// <param name="subData"></param>
        private static void GenerateSubNode(XmlDocument doc,
            XmlElement parentNode, SDCDrawBase subData)
        {
            XmlElement curNode;
            // Grid, image and any style not listed fall through without adding an element.
            switch (subData.DisplayType)
            {
                case menuItemDrawingStyles.mds_window:
                case menuItemDrawingStyles.mds_dialog:
                case menuItemDrawingStyles.mds_page:
                case menuItemDrawingStyles.mds_group:
                case menuItemDrawingStyles.mds_menu:
                case menuItemDrawingStyles.mds_table:
                case menuItemDrawingStyles.mds_tab:
                case menuItemDrawingStyles.mds_parent:
                    // Containers become a DIRECTORY named by their label, and their children are
                    // nested inside it.
                    curNode = AddXmlSubNode(doc, parentNode, new string[] { subData.GetLabel() });
                    if (curNode != null)
                    {
                        SDCDrawLayout parentNodeData = subData as SDCDrawLayout;
                        // Called with the node's SymbolID before its DrawList is enumerated, and
                        // paired with Destroy on the same SymbolID after the children are written;
                        // the pair runs only when the directory element was created.
                        parentNodeData.FillSelfForTable(subData.SymbolID, new menuHist() { parentStyle = menuItemDrawingStyles.mds_do_not_use });

                        // Recursion depth follows the nesting of the menu tree.
                        foreach (var data in subData.DrawList)
                        {
                            GenerateSubNode(doc, curNode, data);
                        }
                        subData.Destroy(subData.SymbolID);
                    }
                    break;

                case menuItemDrawingStyles.mds_bitenum:
                    {
                        // The value is the labels of the set bits, joined by "|". It comes from
                        // child SDCDrawBit entries when there are any, or else from the underlying
                        // variable.
                        string labelStr = subData.GetLabel();
                        SDCDrawBitEnum curDrawBitEnum = subData as SDCDrawBitEnum;
                        string valueStr = String.Empty;
                        if (curDrawBitEnum.DrawList != null && curDrawBitEnum.DrawList.Count > 0)
                        {
                            //标志位
                            foreach (var bitDrawData in curDrawBitEnum.DrawList)
                            {
                                // Children that are not SDCDrawBit are skipped.
                                var curDbit = bitDrawData as SDCDrawBit;
                                if (curDbit != null)
                                {
                                    if (curDbit.ReadValue())
                                    {
                                        // For example, bits A and C set and B clear build "A|C|".
                                        valueStr += curDbit.GetLabel() + "|";
                                    }
                                }
                            }

                            if (!String.IsNullOrEmpty(valueStr))
                            {
                                // Drops the trailing separator, so "A|C|" becomes "A|C"; with no
                                // bits set the string stays empty and no Value attribute is
                                // written.
                                valueStr = valueStr.Substring(0, valueStr.Length - 1);
                            }
                        }
                        else
                        {
                            // A zero handle means there is no variable to read, and the value
                            // stays empty.
                            var bitVar = curDrawBitEnum.GetItem();
                            if (bitVar != IntPtr.Zero)
                            {
                                var sdcVar = new SDCVariable(bitVar);
                                // InitialVariable must succeed before EditControlType and the
                                // value getters are used.
                                if (sdcVar != null && sdcVar.InitialVariable() == RETURNCODE.SUCCESS)
                                {
                                    switch (sdcVar.EditControlType)
                                    {
                                        case VariableEditControlType.chkComboType:
                                            List<EnumData> enumList = null;
                                            uint selectedValue;
                                            if (sdcVar.GetCheckBoxValue(out enumList, out selectedValue) == RETURNCODE.SUCCESS)
                                            {
                                                if (enumList != null && enumList.Count > 0)
                                                {
                                                    foreach (var edata in enumList)
                                                    {
                                                        // An entry counts as selected when any of its bits
                                                        // overlaps selectedValue; with selectedValue 0x5 and
                                                        // entries 0x1, 0x2 and 0x4, the first and third
                                                        // descriptions are joined.
                                                        if ((selectedValue & edata.EnumValue) != 0)
                                                        {
                                                            valueStr += edata.DescriptionString + "|";
                                                        }
                                                    }
                                                    if (!String.IsNullOrEmpty(valueStr))
                                                        valueStr = valueStr.Substring(0, valueStr.Length - 1);
                                                }
                                            }
                                            break;

                                        case VariableEditControlType.comboBoxType:
                                            {
                                                List<EnumData> comboList;
                                                // The combo's text is written straight into valueStr
                                                // through the out parameter. Other control types
                                                // leave valueStr empty.
                                                sdcVar.GetComboBoxValue(out comboList, out valueStr);
                                            }
                                            break;
                                    }
                                }
                            }
                        }

                        // Always a two-entry array, so a bit enum becomes an ITEM even when its
                        // value is empty.
                        AddXmlSubNode(doc, parentNode, new string[] { labelStr, valueStr });
                    }
                    break;
                case menuItemDrawingStyles.mds_var:
                    {
                        var spData = subData as SDCDrawVariable;
                        // SDCDrawVariable supplies the value and its unit separately; any other
                        // object gives label and display value with no Units attribute.
                        if (spData != null)
                        {
                            AddXmlSubNode(doc, parentNode, 
                                new string[] { subData.GetLabel(), spData.GetDisplayValueWithoutUnit(), spData.GetUnit() });
                        }
                        else
                        {
                            AddXmlSubNode(doc, parentNode, new string[] { subData.GetLabel(), subData.GetDisplayValue() });
                        }
                    }
                    break;
                case menuItemDrawingStyles.mds_bit:
                    var brValue = subData as SDCDrawBit;
                    if (brValue != null)
                    {
                        // A bit is written as "1" when ReadValue is true and "0" otherwise.
                        AddXmlSubNode(doc, parentNode, new string[] { brValue.GetLabel(), brValue.ReadValue() ? "1" : "0" });
                    }
                    break;
                case menuItemDrawingStyles.mds_edDisp:
                    // Becomes a DIRECTORY whose ITEM children are the display-list variables
                    // followed by the edit-list variables; varList is reused for both out calls.
                    curNode = AddXmlSubNode(doc, parentNode, new string[] { subData.GetLabel() });
                    if (curNode != null)
                    {
                        var curEnums = subData as SDCDrawEditDisplay;
                        if (curEnums != null)
                        {
                            List<IntPtr> varList;
                            if (curEnums.GetDisplayList(out varList) == RETURNCODE.SUCCESS)
                            {
                                SDCVariable curVar = null;
                                foreach (var var in varList)
                                {
                                    curVar = new SDCVariable(var);
                                    // Variables whose InitialVariable fails are skipped, not
                                    // logged.
                                    if (curVar.InitialVariable() == RETURNCODE.SUCCESS)
                                    {
                                        AddXmlSubNode(doc, curNode, new string[] { curVar.Label, curVar.GetDisplayValue() });
                                    }
                                }
                            }

                            if (curEnums.GetEditList(out varList) == RETURNCODE.SUCCESS)
                            {
                                SDCVariable curVar = null;
                                foreach (var var in varList)
                                {
                                    curVar = new SDCVariable(var);
                                    if (curVar.InitialVariable() == RETURNCODE.SUCCESS)
                                    {
                                        AddXmlSubNode(doc, curNode, new string[] { curVar.Label, curVar.GetDisplayValue() });
                                    }
                                }
                            }
                        }
                    }
                    break;

                case menuItemDrawingStyles.mds_index:
                case menuItemDrawingStyles.mds_enum:
                    // Index and enum entries are written like plain variables: label and display
                    // value, no unit.
                    AddXmlSubNode(doc, parentNode, new string[] { subData.GetLabel(), subData.GetDisplayValue() });
                    break;
                case menuItemDrawingStyles.mds_grid:
                    break;
                case menuItemDrawingStyles.mds_image:
                    break;
                default:
                    break;
            }
        }
    }
}

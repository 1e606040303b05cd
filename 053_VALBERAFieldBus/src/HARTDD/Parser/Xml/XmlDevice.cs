using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using VALBERA.FieldBus.HART.Common;
using VALBERA.FieldBus.HARTDD.Parser.Common;

namespace VALBERA.FieldBus.HARTDD.Parser.Xml
{
    /// <summary>
    /// The XML device descriptions (DD) of the store: the folder "Devices" beside the program
    /// (where the DD library updater copies them), one file a device as
    /// Devices\MMMMMM\TTTT\RR.xml (manufacturer, device type and device revision in hex); the
    /// generic descriptions stand at manufacturer and type 0, by the DeviceTypes slot.
    /// A DD file reads:
    /// <code>
    /// &lt;DEVICE class="Name" manufacturer="0x26" manufacturerName="Name"&gt;
    ///   &lt;PARAM name="PVUnit" label="PV unit" size="1" type="Enum" store="Dynamic"&gt;
    ///     &lt;ENUM value="32" text="degC"/&gt;
    ///   &lt;/PARAM&gt;
    ///   &lt;COMMAND number="1" name="Read PV" operation="Read" kind="Frame" universal="5"&gt;
    ///     &lt;REQUEST param="..."/&gt;
    ///     &lt;REPLY param="PVUnit"/&gt;
    ///     &lt;RC code="6" class="Error" text="..."/&gt;
    ///   &lt;/COMMAND&gt;
    ///   &lt;MENU name="Root" label="..."&gt;&lt;MENU name="..."&gt;&lt;ITEM param="PVUnit"/&gt;&lt;/MENU&gt;&lt;/MENU&gt;
    ///   &lt;RC code="16" command="6" class="Error" text="..."/&gt;
    /// &lt;/DEVICE&gt;
    /// </code>
    /// PARAM: size in bytes; type Unsigned (default), Integer, Float (a SingleParam at 4 bytes, a
    /// DoubleParam at 8), Ascii, PackedAscii, Date, Enum (an EnumParam, codes and texts in ENUM)
    /// or Null (no data); store as StoreType (default Dynamic); kind="Property" for a value a
    /// property of the device object holds (a PropertyParam). COMMAND: operation as
    /// OperationTypes (default Read); kind Frame (default, a HART frame whose REQUEST and REPLY
    /// parameters stand in that order in its data), Property (the device object's property named
    /// by the command's param attribute) or Method (the device object's method named like the
    /// command); universal, when given, is the lowest universal revision the command is taken
    /// for; RC the codes it may return. The single RC elements under DEVICE are the device-wide
    /// codes, each of one command. Numbers are decimal or 0x hex.
    /// </summary>
    public static class XmlDevice
    {
        /// <summary>The folder of the DD store.</summary>
        public static string DeviceFolder
        {
            get { return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Devices"); }
        }

        /// <summary>The DD file of that device in the store, or null when it has none.</summary>
        public static string GetXMLDeviceDescriptionPath(int manufacturer, ushort deviceType, byte deviceRevision)
        {
            string path = Path.Combine(Path.Combine(Path.Combine(DeviceFolder, manufacturer.ToString("X6")), deviceType.ToString("X4")), deviceRevision.ToString("X2") + ".xml");
            return File.Exists(path) ? path : null;
        }

        /// <summary>The DD of that device, or null when the store has none or it is no XML.</summary>
        public static XmlDocument GetXMLDeviceDescription(int manufacturer, ushort deviceType, byte deviceRevision)
        {
            string path = GetXMLDeviceDescriptionPath(manufacturer, deviceType, deviceRevision);
            if (path == null)
                return null;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                return doc;
            }
            catch (XmlException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a DD: its parameters, the commands a device of that universal revision takes,
        /// the menu tree and the device-wide response codes. False when it is no DD (no DEVICE
        /// root with a class) or an element names no known parameter or carries a bad value.
        /// </summary>
        public static bool Parse(XmlDocument doc, byte universalRevision, out List<Param> paramList, out List<HARTCommand> commandList, out HartMenu menu, out List<ResponseCode> responseCodeList)
        {
            paramList = new List<Param>();
            commandList = new List<HARTCommand>();
            menu = null;
            responseCodeList = new List<ResponseCode>();
            XmlElement root = doc == null ? null : doc.DocumentElement;
            if (root == null || root.Name != "DEVICE" || root.GetAttribute("class").Trim().Length == 0)
                return false;
            try
            {
                if (root.HasAttribute("manufacturer"))
                    HManufacturer.Register((ushort)Number(root, "manufacturer", 0), root.GetAttribute("manufacturerName"));
                foreach (XmlElement e in root.SelectNodes("PARAM"))
                    paramList.Add(ParseParam(e));
                foreach (XmlElement e in root.SelectNodes("COMMAND"))
                {
                    if (e.HasAttribute("universal") && Number(e, "universal", 0) > universalRevision)
                        continue;
                    commandList.Add(ParseCommand(e, paramList));
                }
                XmlElement menuElement = root.SelectSingleNode("MENU") as XmlElement;
                if (menuElement != null)
                    menu = ParseMenu(menuElement, paramList);
                foreach (XmlElement e in root.SelectNodes("RC"))
                    responseCodeList.Add(ParseResponseCode(e, (byte)Number(e, "command", 0)));
                return true;
            }
            catch (FormatException) { return false; }
            catch (OverflowException) { return false; }
            catch (ArgumentException) { return false; }
            catch (KeyNotFoundException) { return false; }
        }

        private static Param ParseParam(XmlElement e)
        {
            string name = e.GetAttribute("name").Trim();
            string label = e.GetAttribute("label");
            ushort size = (ushort)Number(e, "size", 1);
            StoreType store = Enumerated(e, "store", StoreType.Dynamic);
            string type = e.GetAttribute("type");
            if (type == "Null")
                return new NullParam(name, label, size, store);
            ParamDataType dataType = Enumerated(e, "type", ParamDataType.Unsigned);
            Param param;
            if (e.GetAttribute("kind") == "Property")
                param = new PropertyParam(name, label, size, store, dataType);
            else if (dataType == ParamDataType.Enum)
                param = new EnumParam(name, label, size, store);
            else if (dataType == ParamDataType.Float && size == 4)
                param = new SingleParam(name, label, store);
            else if (dataType == ParamDataType.Float && size == 8)
                param = new DoubleParam(name, label, store);
            else
                param = new Param(name, label, size, store, dataType);
            if (param.DataType == ParamDataType.Enum)
            {
                param.Tables = new Dictionary<uint, string>();
                foreach (XmlElement item in e.SelectNodes("ENUM"))
                    param.Tables[Number(item, "value", 0)] = item.GetAttribute("text");
            }
            return param;
        }

        private static HARTCommand ParseCommand(XmlElement e, List<Param> paramList)
        {
            string name = e.GetAttribute("name");
            ushort number = (ushort)Number(e, "number", 0);
            OperationTypes operation = Enumerated(e, "operation", OperationTypes.Read);
            HARTCommand command;
            switch (e.GetAttribute("kind"))
            {
                case "Property":
                    command = new HARTPropertyCommand(name, number, operation, FindParam(paramList, e.GetAttribute("param")));
                    break;
                case "Method":
                    command = new HARTSpecialLogicCommand(name, number, operation);
                    break;
                default:
                    command = new HARTCommand(name, number, operation, LogicTypes.Common);
                    break;
            }
            foreach (XmlElement item in e.SelectNodes("REQUEST"))
            {
                Param param = FindParam(paramList, item.GetAttribute("param"));
                command.Request.Add(new DataItem(param));
                if ((operation & OperationTypes.Write) != 0 && param.WriteCommand == null)
                    param.WriteCommand = command;
            }
            foreach (XmlElement item in e.SelectNodes("REPLY"))
            {
                Param param = FindParam(paramList, item.GetAttribute("param"));
                command.Reply.Add(new DataItem(param));
                if ((operation & OperationTypes.Read) != 0 && param.ReadCommand == null)
                    param.ReadCommand = command;
            }
            foreach (XmlElement item in e.SelectNodes("RC"))
                command.ResponseCodes.Add(ParseResponseCode(item, (byte)number));
            return command;
        }

        private static HartMenu ParseMenu(XmlElement e, List<Param> paramList)
        {
            HartMenu menu = new HartMenu(e.GetAttribute("name"), e.GetAttribute("label"), MenuType.Menu, null);
            foreach (XmlNode node in e.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null)
                    continue;
                if (child.Name == "MENU")
                    menu.Children.Add(ParseMenu(child, paramList));
                else if (child.Name == "ITEM")
                {
                    Param param = FindParam(paramList, child.GetAttribute("param"));
                    menu.Children.Add(new HartMenu(param.Name, param.Label, MenuType.Param, param));
                }
            }
            return menu;
        }

        private static ResponseCode ParseResponseCode(XmlElement e, byte command)
        {
            return new ResponseCode((byte)Number(e, "code", 0), Enumerated(e, "class", ResponseCodeClass.Error), e.GetAttribute("text"), command);
        }

        private static Param FindParam(List<Param> paramList, string name)
        {
            Param param = Param.Find(paramList, name.Trim());
            if (param == null)
                throw new KeyNotFoundException(name);
            return param;
        }

        private static uint Number(XmlElement e, string attribute, uint defaultValue)
        {
            string text = e.GetAttribute(attribute).Trim();
            if (text.Length == 0)
                return defaultValue;
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return uint.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return uint.Parse(text, CultureInfo.InvariantCulture);
        }

        private static T Enumerated<T>(XmlElement e, string attribute, T defaultValue)
        {
            string text = e.GetAttribute(attribute).Trim();
            return text.Length == 0 ? defaultValue : (T)Enum.Parse(typeof(T), text, true);
        }
    }
}

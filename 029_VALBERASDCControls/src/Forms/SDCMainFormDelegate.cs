/*
 * Declares a callback type that takes a list of variable handles, and a struct pairing an unsigned
 * MessageID with a DDID.
 */
using System;
using System.Collections.Generic;
using SelreFen.IO.Log;

namespace VALBERA.SDCControls.Forms
{
    using SDCModule;
    /// <summary>
    /// 过时的变量在命令列表中显示方法
    /// </summary>
    public delegate void StaleVariableMethodInvoker(List<IntPtr> toOperateVariableList);

    public struct MessageInfo
    {
        public uint MessageID;
        public uint DDID;
    }
}

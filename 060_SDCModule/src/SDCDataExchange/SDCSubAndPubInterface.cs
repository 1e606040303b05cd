/*
 * Declares the SDCDll.dll entry points that create a native publish/subscribe object, registering
 * a managed publish callback with it, and that destroy that object by its handle.
 */
using System;
using System.Runtime.InteropServices;
using SDCModule.SDCDrawClass;

namespace SDCModule.SDCDataExchange
{
    public class SDCSubAndPubInterface
    {
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDCSubAndPubConstruct([MarshalAs(UnmanagedType.FunctionPtr)]PublishTransferSyncEventHandler publishTransferSyncEvent);
        //此处的參数必须改为IntPtr，否则在C#调用完这个析构函数之后再调用其他方法引起主程序崩溃
        [DllImport("SDCDll.dll")]
        public static extern void SDCSubAndPubDestruct(IntPtr SDCSubAndPubPtr);
    }
}

/*
 * Exposes a native input-method library to managed code through static wrappers, each forwarding
 * to a private extern entry point with the same name plus a leading underscore. Only the
 * root-directory setter and context creation catch exceptions, and a failed creation yields
 * IntPtr.Zero. Every wrapper that takes a context first compares it with IntPtr.Zero and, for a
 * zero handle, returns a fixed default without entering native code, so a failed creation quietly
 * turns later context calls into no-ops. Text results come back as raw IntPtr addresses that the
 * caller must read itself, while loading and freeing the word library take no context and have no
 * guard.
 */
using System;
using System.Runtime.InteropServices;

namespace VALBERA.Windows.Forms.Keyboard
{
    /// <summary>
    ///  输入法API类（中文简繁体转换，字典词库管理）
    /// </summary>
    public static class IMECore
    {
        /// <summary>
        /// 设置DLL路径
        /// </summary>
        private const string IMEDll = @"FlashDisk\VALBERA\system\IME\ImeCore.dll";

        /// <summary>
        /// 设置输入法词库文件Xml格式配置文件所在的根目录路径
        /// </summary>
        [DllImport(IMEDll, EntryPoint = "ImeSetWordLibraryRootDirectory")]
        static extern void _ImeSetWordLibraryRootDirectory(String rootDirectory);

        /// <summary>
        /// 创建输入法对话上下文对象
        /// </summary>
        [DllImport(IMEDll, EntryPoint = "ImeCreateContext")]
        static extern IntPtr _ImeCreateContext();

        /// <summary>
        /// 重置输入法对话上下文
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        [DllImport(IMEDll, EntryPoint = "ImeResetContext")]
        static extern void _ImeResetContext(IntPtr imeContext);

        /// <summary>
        /// 提交键盘输入事件
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <param name="key_flag">按键信息（仅对STDKBD.dll提供的键盘驱动有效）</param>
        /// <param name="virtual_key">虚拟键代码</param>
        /// <param name="ch">字符编码</param>
        [DllImport(IMEDll, EntryPoint = "ImeProcessKeyEx")]
        static extern void _ImeProcessKeyEx(IntPtr imeContext, Int32 key_flag, Int32 virtual_key, Char ch);

        /// <summary>
        /// 获取输入法对话中文编码串的长度
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <returns>输入法对话中文编码串的长度</returns>
        [DllImport(IMEDll, EntryPoint = "ImeGetInputStringLength")]
        static extern Int32 _ImeGetInputStringLength(IntPtr imeContext);

        /// <summary>
        /// 获取输入法对话中文编码，用于屏幕显示等
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <returns>对话中文编码字符串内存地址</returns>
        [DllImport(IMEDll, EntryPoint = "ImeGetInputString", CharSet = CharSet.Unicode)]
        static extern IntPtr _ImeGetInputString(IntPtr imeContext);

        /// <summary>
        /// 获取输入法对话候选词总数
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <returns>输入法对话候选词总数</returns>
        [DllImport(IMEDll, EntryPoint = "ImeGetCandidateCount")]
        static extern Int32 _ImeGetCandidateCount(IntPtr imeContext);

        /// <summary>
        /// 根据索引获取输入法对话候选词，用于屏幕显示等
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <param name="index">索引值</param>
        /// <param name="buffer">字符缓冲数组</param>
        /// <param name="length">字符缓冲区容量</param>
        /// <returns>结果字符串长度</returns>
        [DllImport(IMEDll, EntryPoint = "ImeGetCandidateString")]
        static extern Int32 _ImeGetCandidateString(IntPtr imeContext, Int32 index, Char[] buffer, Int32 length);

        /// <summary>
        /// 将索引值所对应的输入法对话候选词设置为输入法对话词组
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <param name="index">要选择的候选词索引值</param>
        /// <param name="candidatePageCount">候选词总数</param>
        [DllImport(IMEDll, EntryPoint = "ImeSelectCandidate")]
        static extern Boolean _ImeSelectCandidate(IntPtr imeContext, Int32 index, Int32 candidatePageCount);

        /// <summary>
        /// 获取输入法对话词组
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <returns>对话词组内存地址</returns>
        [DllImport(IMEDll, EntryPoint = "ImeGetComposeString", CharSet = CharSet.Unicode)]
        static extern IntPtr _ImeGetComposeString(IntPtr imeContext);

        /// <summary>
        /// 获取输入法对话输出中文汉字词组
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <returns>输入法对话输出中文汉字</returns>
        [DllImport(IMEDll, EntryPoint = "ImeGetResultString", CharSet = CharSet.Unicode)]
        static extern IntPtr _ImeGetResultString(IntPtr imeContext);

        /// <summary>
        /// 装载输入法对话词库
        /// </summary>
        /// <param name="bForceLoad">是否强制加载词库</param>
        [DllImport(IMEDll, EntryPoint = "ImeLoadResources", CharSet = CharSet.Unicode)]
        static extern void _ImeLoadResources(Boolean bForceLoad);

        /// <summary>
        /// 释放输入法对话词库
        /// </summary>
        [DllImport(IMEDll, EntryPoint = "ImeFreeResources", CharSet = CharSet.Unicode)]
        static extern void _ImeFreeResources();

        /// <summary>
        /// 保存输入法对话词库修正信息到用户个人词组词库
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <returns>螅作保存结果</returns>
        [DllImport(IMEDll, EntryPoint = "ImeSaveResources", CharSet = CharSet.Unicode)]
        static extern Int32 _ImeSaveResources(IntPtr imeContext);

        /// <summary>
        /// 设置输入法词库文件Xml格式配置文件所在的根目录路径
        /// </summary>
        public static void ImeSetWordLibraryRootDirectory(String rootDirectory)
        {
            // Any exception from the native call, including failure to find or bind the library,
            // is swallowed, so the caller gets no sign that the directory was not set.
            try
            {
                // The import declares no CharSet, so this string is marshaled with the DllImport
                // default character set.
                _ImeSetWordLibraryRootDirectory(rootDirectory);
            }
            catch { }
        }

        /// <summary>
        /// 创建输入法对话上下文对象
        /// </summary>
        public static IntPtr ImeCreateContext()
        {
            // A binding or native exception becomes IntPtr.Zero, the same value every other
            // wrapper treats as having no context.
            try
            {
                return _ImeCreateContext();
            }
            catch { return IntPtr.Zero; }
        }

        /// <summary>
        /// 重置输入法对话上下文
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        public static void ImeResetContext(IntPtr imeContext)
        {
            // Only the zero handle is filtered; a zero context, such as the one returned after a
            // failed creation, makes this a silent no-op, and any other value goes straight to
            // native code.
            if (imeContext != IntPtr.Zero)
                _ImeResetContext(imeContext);
        }

        /// <summary>
        /// 提交键盘输入事件
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <param name="key_flag">按键信息（仅对STDKBD.dll提供的键盘驱动有效）</param>
        /// <param name="virtual_key">虚拟键代码</param>
        /// <param name="ch">字符编码</param>
        public static void ImeProcessKeyEx(IntPtr imeContext, Int32 key_flag, Int32 virtual_key, Char ch)
        {
            // Key events for a zero context are dropped without notice; key_flag, virtual_key and
            // ch otherwise pass through unchanged.
            if (imeContext != IntPtr.Zero)
                _ImeProcessKeyEx(imeContext, key_flag, virtual_key, ch);
        }

        /// <summary>
        /// 获取输入法对话中文编码串的长度
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <returns>输入法对话中文编码串的长度</returns>
        public static Int32 ImeGetInputStringLength(IntPtr imeContext)
        {
            // Zero is both the result for a missing context and a possible real length, so the
            // return value alone cannot tell the two apart.
            Int32 result = 0;
            if (imeContext != IntPtr.Zero)
                result = _ImeGetInputStringLength(imeContext);
            return result;
        }

        /// <summary>
        /// 获取输入法对话中文编码，用于屏幕显示等
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <returns>对话中文编码字符串内存地址</returns>
        public static IntPtr ImeGetInputString(IntPtr imeContext)
        {
            // A missing context gives IntPtr.Zero; a non-zero result is an address in native
            // memory that the caller has to convert to a string itself.
            IntPtr result = IntPtr.Zero;
            if (imeContext != IntPtr.Zero)
                result = _ImeGetInputString(imeContext);
            return result;
        }

        /// <summary>
        /// 获取输入法对话候选词总数
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <returns>输入法对话候选词总数</returns>
        public static Int32 ImeGetCandidateCount(IntPtr imeContext)
        {
            // A missing context reports zero candidates, so a loop from 0 to this count runs no
            // iterations.
            Int32 result = 0;
            if (imeContext != IntPtr.Zero)
                result = _ImeGetCandidateCount(imeContext);
            return result;
        }

        /// <summary>
        /// 根据索引获取输入法对话候选词，用于屏幕显示等
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <param name="index">索引值</param>
        /// <param name="buffer">字符缓冲数组</param>
        /// <param name="length">字符缓冲区容量</param>
        /// <returns>结果字符串长度</returns>
        public static Int32 ImeGetCandidateString(IntPtr imeContext, Int32 index, Char[] buffer, Int32 length)
        {
            // The caller supplies both the buffer and its capacity; this wrapper passes them and
            // index through as given, and for a zero context it returns 0 without touching buffer.
            Int32 result = 0;
            if (imeContext != IntPtr.Zero)
                result = _ImeGetCandidateString(imeContext, index, buffer, length);
            return result;
        }

        /// <summary>
        /// 将索引值所对应的输入法对话候选词设置为输入法对话词组
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <param name="index">要选择的候选词索引值</param>
        /// <param name="candidatePageCount">候选词总数</param>
        public static Boolean ImeSelectCandidate(IntPtr imeContext, Int32 index, Int32 candidatePageCount)
        {
            // false is returned for a missing context, the same value as a native call that does
            // not select the candidate.
            Boolean result = false;
            if (imeContext != IntPtr.Zero)
                result = _ImeSelectCandidate(imeContext, index, candidatePageCount);
            return result;
        }

        /// <summary>
        /// 获取输入法对话词组
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <returns>对话词组内存地址</returns>
        public static IntPtr ImeGetComposeString(IntPtr imeContext)
        {
            // As with the other string getters, a zero handle gives IntPtr.Zero instead of an
            // address.
            IntPtr result = IntPtr.Zero;
            if (imeContext != IntPtr.Zero)
                result = _ImeGetComposeString(imeContext);
            return result;
        }

        /// <summary>
        /// 获取输入法对话输出中文汉字词组
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <returns>输入法对话输出中文汉字</returns>
        public static IntPtr ImeGetResultString(IntPtr imeContext)
        {
            // The caller should test for IntPtr.Zero before reading the result text, since that is
            // what a missing context produces.
            IntPtr result = IntPtr.Zero;
            if (imeContext != IntPtr.Zero)
                result = _ImeGetResultString(imeContext);
            return result;
        }

        /// <summary>
        /// 装载输入法对话词库
        /// </summary>
        public static void ImeLoadResources()
        {
            // bForceLoad is always false here, so this wrapper cannot request a forced load; there
            // is no try/catch, so a library that cannot be bound throws to the caller.
            _ImeLoadResources(false);
        }

        /// <summary>
        /// 释放输入法对话词库
        /// </summary>
        public static void ImeFreeResources()
        {
            // Takes no context and has no exception handling, so any failure in the native call
            // propagates.
            _ImeFreeResources();
        }

        /// <summary>
        /// 保存输入法对话词库修正信息到用户个人词组词库
        /// </summary>
        /// <param name="imeContext">输入法对话上下文</param>
        /// <returns>螅作保存结果</returns>
        public static Int32 ImeSaveResources(IntPtr imeContext)
        {
            // -1 is returned whenever no native call is made because the context is zero.
            Int32 result = -1;
            if (imeContext != IntPtr.Zero)
                result = _ImeSaveResources(imeContext);
            return result;
        }
    }
}

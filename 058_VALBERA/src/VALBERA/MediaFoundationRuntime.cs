using System;
using System.Runtime.InteropServices;

namespace Valbera;

/// <summary>
/// Reference-counted startup of Media Foundation, plus the raw (<c>nint</c>) interop shims its
/// activation objects need.
/// </summary>
internal static class MediaFoundationRuntime
{
    /// <summary>
    /// Gate serializes every change to refCount, so MFStartup runs only for the first holder and
    /// MFShutdown only for the last.
    /// </summary>
    private static readonly object Gate = new();
    private static int refCount;

    private const uint MfVersion = 0x20070; // MF_VERSION = (MF_SDK_VERSION << 16) | MF_API_VERSION

    private const uint MfStartupLite = 1;
    internal const uint ClsCtxInprocServer = 1;

    // ole32!CoInitializeEx returns S_FALSE when the thread is already initialized in a compatible mode.
    private const uint CoInitMultithreaded = 0;

    // A thread that never initialized COM gets CO_E_NOTINITIALIZED (-2147221008) from CoCreateInstance
    // and MFTEnumEx. Initialize the calling thread once, then retry; an existing STA from WinUI is
    // preserved (RPC_E_CHANGED_MODE).
    private const int CoENotInitialized = unchecked((int)0x800401F0);

    /// <summary><c>MFStartup(MF_VERSION, MFSTARTUP_LITE)</c>.</summary>
    /// <returns><c>false</c> if Media Foundation can't start.</returns>
    public static bool Acquire()
    {
        // Off Windows, Acquire always fails and Release does nothing, so refCount only ever moves
        // on Windows.
        if (!OperatingSystem.IsWindows())
        {
            return false;
        }

        lock (Gate)
        {
            // Startup happens only when refCount goes from 0 to 1. A failed start leaves refCount
            // at 0, so the next Acquire tries again. Example: three Acquire calls start once and
            // need three Release calls before shutdown.
            if (refCount == 0 && MFStartup(MfVersion, MfStartupLite) < 0)
            {
                return false;
            }

            refCount++;
            return true;
        }
    }

    /// <summary><c>MFShutdown</c> when the last holder releases.</summary>
    public static void Release()
    {
        if (!OperatingSystem.IsWindows())
        {
            return;
        }

        lock (Gate)
        {
            // A Release with no holder is ignored, so refCount never goes negative and MFShutdown
            // never runs without a matching startup.
            if (refCount <= 0)
            {
                return;
            }

            refCount--;
            if (refCount == 0)
            {
                MFShutdown();
            }
        }
    }

    // ---- raw interop shims (enough for the Media Foundation activation calls; returns are HRESULTs) ----

    [DllImport("mfplat.dll")]
    private static extern int MFStartup(uint version, uint dwFlags);

    [DllImport("mfplat.dll")]
    private static extern int MFShutdown();

    [DllImport("mfplat.dll")]
    internal static extern int MFCreateMediaType(out nint ppMFType);

    [DllImport("mfplat.dll")]
    internal static extern int MFCreateSample(out nint ppIMFSample);

    [DllImport("mfplat.dll")]
    internal static extern int MFCreateMemoryBuffer(uint cbMaxLength, out nint ppBuffer);

    // MFTEnumEx is the "find the codec whose FourCC this is" call: give it the subtype you want to accept
    // as input or produce as output and it yields activates for every MFT that advertises that subtype.
    [DllImport("mfplat.dll")]
    private static extern unsafe int MFTEnumEx(
        Guid guidCategory,
        uint flags,
        MediaFoundationCom.MftRegisterTypeInfo* pInputType,
        MediaFoundationCom.MftRegisterTypeInfo* pOutputType,
        out nint pppMFTActivate,
        out uint pnumMFTActivate);

    [DllImport("ole32.dll")]
    private static extern int CoCreateInstance(ref Guid rclsid, nint pUnkOuter, uint dwClsContext, ref Guid riid, out nint ppv);

    [DllImport("ole32.dll")]
    private static extern int CoInitializeEx(nint pvReserved, uint dwCoInit);

    /// <summary><c>CoCreateInstance</c> that establishes MTA once and retries only for a not-initialized result.</summary>
    public static int CreateComObject(Guid clsid, Guid iid, out nint instance)
    {
        // CoCreateInstance takes the GUIDs by ref, so copies are passed rather than the
        // parameters.
        var c = clsid;
        var i = iid;
        var hr = CoCreateInstance(ref c, nint.Zero, ClsCtxInprocServer, ref i, out instance);
        if (hr == CoENotInitialized)
        {
            // The HRESULT here is ignored and the retry's result decides. Any failure other than
            // not-initialized is returned without a retry.
            CoInitializeEx(nint.Zero, CoInitMultithreaded);
            c = clsid;
            i = iid;
            hr = CoCreateInstance(ref c, nint.Zero, ClsCtxInprocServer, ref i, out instance);
        }

        return hr;
    }

    /// <summary><c>MFTEnumEx</c> with ole32 initialization/retry for a thread without COM.</summary>
    public static unsafe int EnumMfts(
        Guid category,
        uint flags,
        MediaFoundationCom.MftRegisterTypeInfo* inputType,
        MediaFoundationCom.MftRegisterTypeInfo* outputType,
        out nint activates,
        out uint count)
    {
        var hr = MFTEnumEx(category, flags, inputType, outputType, out activates, out count);
        if (hr == CoENotInitialized)
        {
            CoInitializeEx(nint.Zero, CoInitMultithreaded);
            hr = MFTEnumEx(category, flags, inputType, outputType, out activates, out count);
        }

        // After any failure, callers see a zero pointer and a zero count.
        if (hr < 0)
        {
            activates = nint.Zero;
            count = 0;
        }

        return hr;
    }
}

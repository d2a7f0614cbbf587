using System.Runtime.InteropServices;
using System.Text;

namespace SideTranslate;

/// <summary>
/// Win32 imports for the low-level mouse hook, the layered popup window, key injection and MCI
/// audio playback.
/// </summary>
internal static class NativeMethods
{
    /// <summary>
    /// With AC_SRC_ALPHA, UpdateLayeredWindow blends by the bitmap's own per-pixel alpha, which it
    /// expects premultiplied.
    /// </summary>
    public const byte AC_SRC_OVER = 0x00;
    public const byte AC_SRC_ALPHA = 0x01;
    /// <summary>
    /// Tells UpdateLayeredWindow to use the BlendFunction passed to it.
    /// </summary>
    public const int ULW_ALPHA = 0x02;
    public const int WH_MOUSE_LL = 14;
    public const byte VK_CONTROL = 0x11;
    public const uint KEYEVENTF_KEYUP = 0x0002;

    /// <summary>
    /// Whoever installs the hook must keep this delegate referenced for as long as the hook stays
    /// installed. Native code holds no reference the garbage collector can see.
    /// </summary>
    public delegate IntPtr LowLevelMouseProc(int nCode, IntPtr wParam, IntPtr lParam);

    [StructLayout(LayoutKind.Sequential)]
    public struct PointStruct
    {
        public int X;
        public int Y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SizeStruct
    {
        public int Cx;
        public int Cy;
    }

    /// <summary>
    /// Four single bytes in the order of the native BLENDFUNCTION, passed by ref.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BlendFunction
    {
        public byte BlendOp;
        public byte BlendFlags;
        public byte SourceConstantAlpha;
        public byte AlphaFormat;
    }

    // MSLLHOOKSTRUCT, the lParam of a WH_MOUSE_LL callback.
    [StructLayout(LayoutKind.Sequential)]
    public struct MouseHookStruct
    {
        public PointStruct Point;
        public uint MouseData;
        public uint Flags;
        public uint Time;
        /// <summary>
        /// IntPtr keeps the struct layout right for both 32- and 64-bit processes.
        /// </summary>
        public IntPtr ExtraInfo;
    }

    // Undocumented export of uxtheme (ordinal 135); 1 = AllowDark, so menus follow the system theme.
    [DllImport("uxtheme.dll", EntryPoint = "#135")]
    public static extern int SetPreferredAppMode(int mode);

    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    public static extern IntPtr SetWindowsHookEx(int idHook, LowLevelMouseProc lpfn, IntPtr hMod, uint dwThreadId);

    [DllImport("user32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool UnhookWindowsHookEx(IntPtr hhk);

    [DllImport("user32.dll")]
    public static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// A null name gives the handle of the running executable.
    /// </summary>
    [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr GetModuleHandle(string? lpModuleName);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool ReleaseCapture();

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

    [DllImport("user32.dll")]
    public static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

    [DllImport("user32.dll")]
    public static extern IntPtr GetDC(IntPtr hWnd);

    [DllImport("user32.dll")]
    public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

    [DllImport("user32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool UpdateLayeredWindow(
        IntPtr hwnd,
        IntPtr hdcDst,
        ref PointStruct pptDst,
        ref SizeStruct psize,
        IntPtr hdcSrc,
        ref PointStruct pptSrc,
        int crKey,
        ref BlendFunction pblend,
        int dwFlags);

    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

    [DllImport("gdi32.dll")]
    public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

    [DllImport("gdi32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool DeleteObject(IntPtr hObject);

    [DllImport("gdi32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool DeleteDC(IntPtr hDC);

    /// <summary>
    /// Returns zero on success. The reply buffer may be null when the command returns no text.
    /// </summary>
    [DllImport("winmm.dll", CharSet = CharSet.Auto)]
    public static extern int mciSendString(string command, StringBuilder? returnString, int returnLength, IntPtr callback);
}

/*
 * Declares the Win32 functions, constants and struct layouts the program calls through P/Invoke,
 * grouped by task: hotkey registration, keyboard layouts, the foreground process and its token
 * elevation, input injection and clipboard access. The structs mirror native memory layout, so
 * their field order and types must match the native definitions for SendInput to accept them.
 * Imports marked SetLastError let callers read the Win32 error code with Marshal.GetLastWin32Error
 * after a failure.
 */
using System;
using System.Runtime.InteropServices;

namespace Gibberish.Interop;

/// <summary>
/// Windows P/Invoke bindings used by Gibberish.
/// </summary>
internal static class NativeMethods
{
    // --- Hotkey Registration ---

    public const int WM_HOTKEY = 0x0312;

    /// <summary>
    /// These are bit flags ORed together for RegisterHotKey's fsModifiers, e.g. Ctrl+Alt is 0x0002
    /// | 0x0001 = 0x0003.
    /// </summary>
    public const uint MOD_ALT = 0x0001;
    public const uint MOD_CONTROL = 0x0002;
    public const uint MOD_SHIFT = 0x0004;
    public const uint MOD_WIN = 0x0008;
    /// <summary>
    /// MOD_NOREPEAT stops a held hotkey from generating repeated WM_HOTKEY messages.
    /// </summary>
    public const uint MOD_NOREPEAT = 0x4000;

    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool RegisterHotKey(nint hWnd, int id, uint fsModifiers, uint vk);

    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool UnregisterHotKey(nint hWnd, int id);

    // --- Keyboard Layout Management ---

    [DllImport("user32.dll")]
    public static extern int GetKeyboardLayoutList(int nBuff, [Out] nint[] lpList);

    [DllImport("user32.dll")]
    public static extern nint GetKeyboardLayout(uint idThread);

    [DllImport("user32.dll")]
    public static extern nint ActivateKeyboardLayout(nint hkl, uint flags);

    // --- Process / Foreground Window ---

    [DllImport("user32.dll")]
    public static extern nint GetForegroundWindow();

    [DllImport("user32.dll")]
    public static extern uint GetWindowThreadProcessId(nint hWnd, out uint lpdwProcessId);

    [DllImport("kernel32.dll", SetLastError = true)]
    public static extern nint OpenProcess(uint dwDesiredAccess, bool bInheritHandle, uint dwProcessId);

    /// <summary>
    /// Lowest access right that still lets OpenProcessToken query the process's token.
    /// </summary>
    public const uint PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;

    [DllImport("advapi32.dll", SetLastError = true)]
    public static extern bool OpenProcessToken(nint processHandle, uint desiredAccess, out nint tokenHandle);

    public const uint TOKEN_QUERY = 0x0008;

    [DllImport("advapi32.dll", SetLastError = true)]
    public static extern bool GetTokenInformation(nint tokenHandle, int tokenInformationClass,
        nint tokenInformation, int tokenInformationLength, out int returnLength);

    /// <summary>
    /// TokenElevation class index for GetTokenInformation; the buffer it fills holds one 32-bit
    /// value that is nonzero when the token is elevated.
    /// </summary>
    public const int TOKEN_ELEVATION = 20;

    /// <summary>
    /// Process and token handles opened by the functions above must each be released with
    /// CloseHandle.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    public static extern bool CloseHandle(nint hObject);

    // --- Keyboard Input Simulation ---

    public const uint INPUT_KEYBOARD = 1;
    /// <summary>
    /// These flags combine by OR; an event without KEYEVENTF_KEYUP is a key press.
    /// </summary>
    public const uint KEYEVENTF_KEYUP = 0x0002;
    public const uint KEYEVENTF_EXTENDEDKEY = 0x0001;

    public const ushort VK_CONTROL = 0x11;
    public const ushort VK_SHIFT = 0x10;
    public const ushort VK_MENU = 0x12; // Alt
    public const ushort VK_SPACE = 0x20;
    public const ushort VK_C = 0x43;

    [DllImport("user32.dll", SetLastError = true)]
    public static extern uint SendInput(uint nInputs, INPUT[] pInputs, int cbSize);

    [DllImport("user32.dll")]
    public static extern nint GetMessageExtraInfo();

    // --- Direct Clipboard Access ---

    [DllImport("user32.dll")]
    public static extern bool OpenClipboard(nint hWndNewOwner);

    [DllImport("user32.dll")]
    public static extern bool CloseClipboard();

    [DllImport("user32.dll")]
    public static extern bool EmptyClipboard();

    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool PostMessage(nint hWnd, int Msg, nint wParam, nint lParam);

    /// <summary>
    /// Posted to a window to ask it to switch its input language; the window may decline the
    /// request.
    /// </summary>
    public const int WM_INPUTLANGCHANGEREQUEST = 0x0050;

    [StructLayout(LayoutKind.Sequential)]
    public struct INPUT
    {
        public uint type;
        public INPUTUNION U;
    }

    /// <summary>
    /// Both members start at offset 0, so the union is as large as MOUSEINPUT, its biggest member;
    /// that gives INPUT the native size SendInput checks through cbSize, even when only ki is
    /// filled.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct INPUTUNION
    {
        [FieldOffset(0)] public KEYBDINPUT ki;
        [FieldOffset(0)] public MOUSEINPUT mi;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct KEYBDINPUT
    {
        public ushort wVk;
        public ushort wScan;
        public uint dwFlags;
        public uint time;
        /// <summary>
        /// nint keeps this field pointer-sized, so the layout holds for both 32-bit and 64-bit
        /// processes.
        /// </summary>
        public nint dwExtraInfo;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MOUSEINPUT
    {
        public int dx;
        public int dy;
        public uint mouseData;
        public uint dwFlags;
        public uint time;
        public nint dwExtraInfo;
    }

    // Virtual key codes
    public const ushort VK_A = 0x41;
    public const ushort VK_V = 0x56;
    public const ushort VK_LEFT = 0x25;
    public const ushort VK_HOME = 0x24;
}

using System.Collections.Generic;

namespace Gibberish.Interop;

/// <summary>
/// Translates macOS kVK_* keyboard key codes to Windows Virtual Key codes,
/// keeping each key's (Normal, Shift) character mapping.
/// </summary>
internal static class KeyCodeMap
{
    /// <summary>
    /// Re-keys a key map indexed by macOS key codes to Windows Virtual Key codes.
    /// Keys without a known Windows counterpart are dropped.
    /// </summary>
    public static Dictionary<ushort, (string Normal, string Shift)> TranslateKeyMap(
        Dictionary<ushort, (string Normal, string Shift)> macKeyMap)
    {
        // Codes absent from MacToWindows, including gaps in its sequence, are dropped, so their
        // characters get no Windows key. An empty input, or one with no known codes, yields an
        // empty map.
        var result = new Dictionary<ushort, (string Normal, string Shift)>();
        // macOS codes follow key position rather than the alphabet: 0x16 is 6 and 0x17 is 5.
        // Windows letter and digit codes equal the ASCII code of the uppercase character, e.g. 'A'
        // is 0x41 and '0' is 0x30.
        foreach (var (macCode, chars) in macKeyMap)
        {
            // The targets in MacToWindows are all distinct, so each Windows code gets at most one
            // entry. A duplicate target would make the result depend on iteration order.
            if (MacToWindows.TryGetValue(macCode, out var vkCode))
                result[vkCode] = chars;
        }
        return result;
    }

    /// <summary>
    /// Maps macOS kVK_* key codes to Windows Virtual Key codes.
    /// </summary>
    public static readonly Dictionary<ushort, ushort> MacToWindows = new()
    {
        // Letter keys — A-Z (A=65, S=83, D=68, ..., Z=90)
        { 0x00, 0x41 }, // kVK_ANSI_A        → VK_A
        { 0x01, 0x53 }, // kVK_ANSI_S        → VK_S
        { 0x02, 0x44 }, // kVK_ANSI_D        → VK_D
        { 0x03, 0x46 }, // kVK_ANSI_F        → VK_F
        { 0x04, 0x48 }, // kVK_ANSI_H        → VK_H
        { 0x05, 0x47 }, // kVK_ANSI_G        → VK_G
        { 0x06, 0x5A }, // kVK_ANSI_Z        → VK_Z
        { 0x07, 0x58 }, // kVK_ANSI_X        → VK_X
        { 0x08, 0x43 }, // kVK_ANSI_C        → VK_C
        { 0x09, 0x56 }, // kVK_ANSI_V        → VK_V
        { 0x0B, 0x42 }, // kVK_ANSI_B        → VK_B
        { 0x0C, 0x51 }, // kVK_ANSI_Q        → VK_Q
        { 0x0D, 0x57 }, // kVK_ANSI_W        → VK_W
        { 0x0E, 0x45 }, // kVK_ANSI_E        → VK_E
        { 0x0F, 0x52 }, // kVK_ANSI_R        → VK_R
        { 0x10, 0x59 }, // kVK_ANSI_Y        → VK_Y
        { 0x11, 0x54 }, // kVK_ANSI_T        → VK_T

        // Number keys — top row (1-9,0)
        { 0x12, 0x31 }, // kVK_ANSI_1        → VK_1
        { 0x13, 0x32 }, // kVK_ANSI_2        → VK_2
        { 0x14, 0x33 }, // kVK_ANSI_3        → VK_3
        { 0x15, 0x34 }, // kVK_ANSI_4        → VK_4
        { 0x16, 0x36 }, // kVK_ANSI_6        → VK_6
        { 0x17, 0x35 }, // kVK_ANSI_5        → VK_5
        { 0x18, 0xBB }, // kVK_ANSI_Equal    → VK_OEM_PLUS
        { 0x19, 0x39 }, // kVK_ANSI_9        → VK_9
        { 0x1A, 0x37 }, // kVK_ANSI_7        → VK_7
        { 0x1B, 0xBD }, // kVK_ANSI_Minus    → VK_OEM_MINUS
        { 0x1C, 0x38 }, // kVK_ANSI_8        → VK_8
        { 0x1D, 0x30 }, // kVK_ANSI_0        → VK_0

        // OEM punctuation keys and remaining letters
        { 0x1E, 0xDD }, // kVK_ANSI_RightBracket → VK_OEM_6
        { 0x1F, 0x4F }, // kVK_ANSI_O            → VK_O
        { 0x20, 0x55 }, // kVK_ANSI_U            → VK_U
        { 0x21, 0xDB }, // kVK_ANSI_LeftBracket  → VK_OEM_4
        { 0x22, 0x49 }, // kVK_ANSI_I            → VK_I
        { 0x23, 0x50 }, // kVK_ANSI_P            → VK_P
        { 0x25, 0x4C }, // kVK_ANSI_L            → VK_L
        { 0x26, 0x4A }, // kVK_ANSI_J            → VK_J
        { 0x27, 0xDE }, // kVK_ANSI_Quote        → VK_OEM_7
        { 0x28, 0x4B }, // kVK_ANSI_K            → VK_K
        { 0x29, 0xBA }, // kVK_ANSI_Semicolon    → VK_OEM_1
        { 0x2A, 0xDC }, // kVK_ANSI_Backslash    → VK_OEM_5
        { 0x2B, 0xBC }, // kVK_ANSI_Comma        → VK_OEM_COMMA
        { 0x2C, 0xBF }, // kVK_ANSI_Slash        → VK_OEM_2
        { 0x2D, 0x4E }, // kVK_ANSI_N            → VK_N
        { 0x2E, 0x4D }, // kVK_ANSI_M            → VK_M
        { 0x2F, 0xBE }, // kVK_ANSI_Period       → VK_OEM_PERIOD

        // Special keys
        { 0x32, 0xC0 }, // kVK_ANSI_Grave        → VK_OEM_3  (~`)
    };
}

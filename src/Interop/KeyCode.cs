namespace Gibberish.Interop;

/// <summary>
/// Physical keys named after the US layout, valued as the macOS kVK_* codes that
/// KeyCodeMap.MacToWindows translates from.
/// </summary>
internal enum KeyCode : ushort
{
    A = 0x00, S = 0x01, D = 0x02, F = 0x03, H = 0x04, G = 0x05, Z = 0x06, X = 0x07,
    C = 0x08, V = 0x09, B = 0x0B, Q = 0x0C, W = 0x0D, E = 0x0E, R = 0x0F, Y = 0x10, T = 0x11,
    Digit1 = 0x12, Digit2 = 0x13, Digit3 = 0x14, Digit4 = 0x15, Digit6 = 0x16, Digit5 = 0x17,
    Equal = 0x18, Digit9 = 0x19, Digit7 = 0x1A, Minus = 0x1B, Digit8 = 0x1C, Digit0 = 0x1D,
    BracketRight = 0x1E, O = 0x1F, U = 0x20, BracketLeft = 0x21, I = 0x22, P = 0x23,
    L = 0x25, J = 0x26, Quote = 0x27, K = 0x28, Semicolon = 0x29, Backslash = 0x2A,
    Comma = 0x2B, Slash = 0x2C, N = 0x2D, M = 0x2E, Period = 0x2F,
    // The ISO key between left Shift and Z, kVK_ISO_Section; KeyCodeMap maps it to the grave key.
    IsoBackslash = 0x32,
}

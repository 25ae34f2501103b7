/*
 * Builds eight built-in keyboard mappings for Latin-script layouts. Each private static factory
 * returns a new KeyboardMapping from an id, a display name, an unnamed string array of hex-like
 * tokens and lowercase names, isRTL false, isCaseSensitive true, and a key map. The key map comes
 * from a Dictionary of ushort key codes to (unshifted, shifted) string pairs, which is passed
 * whole to KeyCodeMap.TranslateKeyMap before the constructor runs. Every call allocates its own
 * dictionary and mapping, so the factories share no state and can be called in any order.
 */
using System.Collections.Generic;
using Gibberish.Interop;
using Gibberish.Models;

namespace Gibberish.Services;

/// <summary>
/// All built-in keyboard mappings available in Gibberish.
/// </summary>
public partial class KeyboardMappingRegistry
{
    /// <summary>
    /// Croatian mapping. Its alias array is the only one here with three names besides the hex
    /// token. Its key table differs from the Nordic ones in this file mainly in the letter rows: Y
    /// and Z produce each other's letters, and Semicolon, Quote, both brackets and Backslash carry
    /// the layout's accented letters instead of punctuation.
    /// </summary>
    private static KeyboardMapping CreateCroatian() => new(
        id: "croatian",
        displayName: "Croatian",
        new[] { "041a", "croatian", "bosnian", "serbian-latin" },
        isRTL: false,
        isCaseSensitive: true,
        keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
        {
            // Each KeyCode member is cast to ushort because the dictionary is keyed by ushort, not
            // by the enum. The indexer form of the initializer means a repeated key silently
            // replaces the earlier pair instead of throwing, so adding a line for a key already
            // listed changes that key's output. Every table in this file has 47 entries covering
            // the same keys: ten digits, Minus, Equal, 26 letters, Semicolon, Quote, Comma,
            // Period, Slash, both brackets, Backslash and IsoBackslash. For example, Shift with
            // Digit2 yields a double quote here, not the at sign that the Romanian table gives.
            [(ushort)KeyCode.Digit1] = ("1", "!"),
            [(ushort)KeyCode.Digit2] = ("2", "\""),
            [(ushort)KeyCode.Digit3] = ("3", "#"),
            [(ushort)KeyCode.Digit4] = ("4", "$"),
            [(ushort)KeyCode.Digit5] = ("5", "%"),
            [(ushort)KeyCode.Digit6] = ("6", "&"),
            [(ushort)KeyCode.Digit7] = ("7", "/"),
            [(ushort)KeyCode.Digit8] = ("8", "("),
            [(ushort)KeyCode.Digit9] = ("9", ")"),
            [(ushort)KeyCode.Digit0] = ("0", "="),
            [(ushort)KeyCode.Minus] = ("'", "?"),
            [(ushort)KeyCode.Equal] = ("+", "*"),
            [(ushort)KeyCode.Q] = ("q", "Q"),
            [(ushort)KeyCode.W] = ("w", "W"),
            [(ushort)KeyCode.E] = ("e", "E"),
            [(ushort)KeyCode.R] = ("r", "R"),
            [(ushort)KeyCode.T] = ("t", "T"),
            [(ushort)KeyCode.Y] = ("z", "Z"),
            [(ushort)KeyCode.U] = ("u", "U"),
            [(ushort)KeyCode.I] = ("i", "I"),
            [(ushort)KeyCode.O] = ("o", "O"),
            [(ushort)KeyCode.P] = ("p", "P"),
            [(ushort)KeyCode.A] = ("a", "A"),
            [(ushort)KeyCode.S] = ("s", "S"),
            [(ushort)KeyCode.D] = ("d", "D"),
            [(ushort)KeyCode.F] = ("f", "F"),
            [(ushort)KeyCode.G] = ("g", "G"),
            [(ushort)KeyCode.H] = ("h", "H"),
            [(ushort)KeyCode.J] = ("j", "J"),
            [(ushort)KeyCode.K] = ("k", "K"),
            [(ushort)KeyCode.L] = ("l", "L"),
            [(ushort)KeyCode.Semicolon] = ("č", "Č"),
            [(ushort)KeyCode.Quote] = ("ć", "Ć"),
            [(ushort)KeyCode.Z] = ("y", "Y"),
            [(ushort)KeyCode.X] = ("x", "X"),
            [(ushort)KeyCode.C] = ("c", "C"),
            [(ushort)KeyCode.V] = ("v", "V"),
            [(ushort)KeyCode.B] = ("b", "B"),
            [(ushort)KeyCode.N] = ("n", "N"),
            [(ushort)KeyCode.M] = ("m", "M"),
            [(ushort)KeyCode.Comma] = (",", ";"),
            [(ushort)KeyCode.Period] = (".", ":"),
            [(ushort)KeyCode.Slash] = ("-", "_"),
            [(ushort)KeyCode.BracketLeft] = ("š", "Š"),
            [(ushort)KeyCode.BracketRight] = ("đ", "Đ"),
            [(ushort)KeyCode.Backslash] = ("ž", "Ž"),
            [(ushort)KeyCode.IsoBackslash] = ("<", ">")
        }));

    /// <summary>
    /// Romanian mapping. Its digit row, Minus, Equal, Comma, Period and Slash give the same pairs
    /// as the Lithuanian table's matching keys. Semicolon, Quote, both brackets and Backslash
    /// produce the layout's accented letters. IsoBackslash, rather than Backslash, carries the
    /// backslash and pipe pair.
    /// </summary>
    private static KeyboardMapping CreateRomanian() => new(
        id: "romanian",
        displayName: "Romanian",
        new[] { "0418", "romanian" },
        isRTL: false,
        isCaseSensitive: true,
        keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
        {
            // The first item of each pair is the character typed without Shift and the second is
            // the one typed with Shift, as the letter entries show: Q gives "q" and "Q". Digit6
            // with Shift gives a caret and Digit7 with Shift an ampersand, one position later than
            // in the Nordic tables of this file.
            [(ushort)KeyCode.Digit1] = ("1", "!"),
            [(ushort)KeyCode.Digit2] = ("2", "@"),
            [(ushort)KeyCode.Digit3] = ("3", "#"),
            [(ushort)KeyCode.Digit4] = ("4", "$"),
            [(ushort)KeyCode.Digit5] = ("5", "%"),
            [(ushort)KeyCode.Digit6] = ("6", "^"),
            [(ushort)KeyCode.Digit7] = ("7", "&"),
            [(ushort)KeyCode.Digit8] = ("8", "*"),
            [(ushort)KeyCode.Digit9] = ("9", "("),
            [(ushort)KeyCode.Digit0] = ("0", ")"),
            [(ushort)KeyCode.Minus] = ("-", "_"),
            [(ushort)KeyCode.Equal] = ("=", "+"),
            [(ushort)KeyCode.Q] = ("q", "Q"),
            [(ushort)KeyCode.W] = ("w", "W"),
            [(ushort)KeyCode.E] = ("e", "E"),
            [(ushort)KeyCode.R] = ("r", "R"),
            [(ushort)KeyCode.T] = ("t", "T"),
            [(ushort)KeyCode.Y] = ("y", "Y"),
            [(ushort)KeyCode.U] = ("u", "U"),
            [(ushort)KeyCode.I] = ("i", "I"),
            [(ushort)KeyCode.O] = ("o", "O"),
            [(ushort)KeyCode.P] = ("p", "P"),
            [(ushort)KeyCode.A] = ("a", "A"),
            [(ushort)KeyCode.S] = ("s", "S"),
            [(ushort)KeyCode.D] = ("d", "D"),
            [(ushort)KeyCode.F] = ("f", "F"),
            [(ushort)KeyCode.G] = ("g", "G"),
            [(ushort)KeyCode.H] = ("h", "H"),
            [(ushort)KeyCode.J] = ("j", "J"),
            [(ushort)KeyCode.K] = ("k", "K"),
            [(ushort)KeyCode.L] = ("l", "L"),
            [(ushort)KeyCode.Semicolon] = ("ș", "Ș"),
            [(ushort)KeyCode.Quote] = ("ț", "Ț"),
            [(ushort)KeyCode.Z] = ("z", "Z"),
            [(ushort)KeyCode.X] = ("x", "X"),
            [(ushort)KeyCode.C] = ("c", "C"),
            [(ushort)KeyCode.V] = ("v", "V"),
            [(ushort)KeyCode.B] = ("b", "B"),
            [(ushort)KeyCode.N] = ("n", "N"),
            [(ushort)KeyCode.M] = ("m", "M"),
            [(ushort)KeyCode.Comma] = (",", "<"),
            [(ushort)KeyCode.Period] = (".", ">"),
            [(ushort)KeyCode.Slash] = ("/", "?"),
            [(ushort)KeyCode.BracketLeft] = ("ă", "Ă"),
            [(ushort)KeyCode.BracketRight] = ("î", "Î"),
            [(ushort)KeyCode.Backslash] = ("â", "Â"),
            [(ushort)KeyCode.IsoBackslash] = ("\\", "|")
        }));

    /// <summary>
    /// Swedish mapping, listing two hex tokens in its alias array. Its key table has the same 47
    /// pairs as the Finnish one, line for line, so a change to one that should hold for both has to
    /// be made twice. Danish differs from it only in the Semicolon and Quote entries.
    /// </summary>
    private static KeyboardMapping CreateSwedish() => new(
        id: "swedish",
        displayName: "Swedish",
        new[] { "041d", "081d", "swedish" },
        isRTL: false,
        isCaseSensitive: true,
        keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
        {
            // Non-ASCII characters in this table are written as Unicode escapes, while the
            // Croatian and Romanian tables use literal characters. Both forms compile to the same
            // strings, so either style is fine when editing. Digit7 with Shift gives a slash and
            // Digit0 with Shift an equals sign. This frees Slash to produce the minus and
            // underscore pair.
            [(ushort)KeyCode.Digit1] = ("1", "!"),
            [(ushort)KeyCode.Digit2] = ("2", "\""),
            [(ushort)KeyCode.Digit3] = ("3", "#"),
            [(ushort)KeyCode.Digit4] = ("4", "$"),
            [(ushort)KeyCode.Digit5] = ("5", "%"),
            [(ushort)KeyCode.Digit6] = ("6", "&"),
            [(ushort)KeyCode.Digit7] = ("7", "/"),
            [(ushort)KeyCode.Digit8] = ("8", "("),
            [(ushort)KeyCode.Digit9] = ("9", ")"),
            [(ushort)KeyCode.Digit0] = ("0", "="),
            [(ushort)KeyCode.Minus] = ("+", "?"),
            [(ushort)KeyCode.Equal] = ("\u00b4", "`"),
            [(ushort)KeyCode.Q] = ("q", "Q"),
            [(ushort)KeyCode.W] = ("w", "W"),
            [(ushort)KeyCode.E] = ("e", "E"),
            [(ushort)KeyCode.R] = ("r", "R"),
            [(ushort)KeyCode.T] = ("t", "T"),
            [(ushort)KeyCode.Y] = ("y", "Y"),
            [(ushort)KeyCode.U] = ("u", "U"),
            [(ushort)KeyCode.I] = ("i", "I"),
            [(ushort)KeyCode.O] = ("o", "O"),
            [(ushort)KeyCode.P] = ("p", "P"),
            [(ushort)KeyCode.A] = ("a", "A"),
            [(ushort)KeyCode.S] = ("s", "S"),
            [(ushort)KeyCode.D] = ("d", "D"),
            [(ushort)KeyCode.F] = ("f", "F"),
            [(ushort)KeyCode.G] = ("g", "G"),
            [(ushort)KeyCode.H] = ("h", "H"),
            [(ushort)KeyCode.J] = ("j", "J"),
            [(ushort)KeyCode.K] = ("k", "K"),
            [(ushort)KeyCode.L] = ("l", "L"),
            [(ushort)KeyCode.Semicolon] = ("\u00f6", "\u00d6"),
            [(ushort)KeyCode.Quote] = ("\u00e4", "\u00c4"),
            [(ushort)KeyCode.Z] = ("z", "Z"),
            [(ushort)KeyCode.X] = ("x", "X"),
            [(ushort)KeyCode.C] = ("c", "C"),
            [(ushort)KeyCode.V] = ("v", "V"),
            [(ushort)KeyCode.B] = ("b", "B"),
            [(ushort)KeyCode.N] = ("n", "N"),
            [(ushort)KeyCode.M] = ("m", "M"),
            [(ushort)KeyCode.Comma] = (",", ";"),
            [(ushort)KeyCode.Period] = (".", ":"),
            [(ushort)KeyCode.Slash] = ("-", "_"),
            [(ushort)KeyCode.BracketLeft] = ("\u00e5", "\u00c5"),
            [(ushort)KeyCode.BracketRight] = ("\u00a8", "^"),
            [(ushort)KeyCode.Backslash] = ("'", "*"),
            [(ushort)KeyCode.IsoBackslash] = ("<", ">")
        }));

    /// <summary>
    /// Danish mapping. Every key except Semicolon and Quote maps to the same pair as in the Swedish
    /// and Finnish tables. Norwegian swaps the Danish Semicolon and Quote pairs and also differs at
    /// Equal and Backslash.
    /// </summary>
    private static KeyboardMapping CreateDanish() => new(
        id: "danish",
        displayName: "Danish",
        new[] { "0406", "danish" },
        isRTL: false,
        isCaseSensitive: true,
        keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
        {
            // The shifted digit row matches the Swedish, Norwegian, Finnish, Icelandic and
            // Croatian tables: a double quote on 2, an ampersand on 6, a slash on 7, and
            // parentheses on 8 and 9. Minus gives plus and question mark, and Equal gives an
            // escaped character with a backtick on Shift.
            [(ushort)KeyCode.Digit1] = ("1", "!"),
            [(ushort)KeyCode.Digit2] = ("2", "\""),
            [(ushort)KeyCode.Digit3] = ("3", "#"),
            [(ushort)KeyCode.Digit4] = ("4", "$"),
            [(ushort)KeyCode.Digit5] = ("5", "%"),
            [(ushort)KeyCode.Digit6] = ("6", "&"),
            [(ushort)KeyCode.Digit7] = ("7", "/"),
            [(ushort)KeyCode.Digit8] = ("8", "("),
            [(ushort)KeyCode.Digit9] = ("9", ")"),
            [(ushort)KeyCode.Digit0] = ("0", "="),
            [(ushort)KeyCode.Minus] = ("+", "?"),
            [(ushort)KeyCode.Equal] = ("\u00b4", "`"),
            [(ushort)KeyCode.Q] = ("q", "Q"),
            [(ushort)KeyCode.W] = ("w", "W"),
            [(ushort)KeyCode.E] = ("e", "E"),
            [(ushort)KeyCode.R] = ("r", "R"),
            [(ushort)KeyCode.T] = ("t", "T"),
            [(ushort)KeyCode.Y] = ("y", "Y"),
            [(ushort)KeyCode.U] = ("u", "U"),
            [(ushort)KeyCode.I] = ("i", "I"),
            [(ushort)KeyCode.O] = ("o", "O"),
            [(ushort)KeyCode.P] = ("p", "P"),
            [(ushort)KeyCode.A] = ("a", "A"),
            [(ushort)KeyCode.S] = ("s", "S"),
            [(ushort)KeyCode.D] = ("d", "D"),
            [(ushort)KeyCode.F] = ("f", "F"),
            [(ushort)KeyCode.G] = ("g", "G"),
            [(ushort)KeyCode.H] = ("h", "H"),
            [(ushort)KeyCode.J] = ("j", "J"),
            [(ushort)KeyCode.K] = ("k", "K"),
            [(ushort)KeyCode.L] = ("l", "L"),
            [(ushort)KeyCode.Semicolon] = ("\u00e6", "\u00c6"),
            [(ushort)KeyCode.Quote] = ("\u00f8", "\u00d8"),
            [(ushort)KeyCode.Z] = ("z", "Z"),
            [(ushort)KeyCode.X] = ("x", "X"),
            [(ushort)KeyCode.C] = ("c", "C"),
            [(ushort)KeyCode.V] = ("v", "V"),
            [(ushort)KeyCode.B] = ("b", "B"),
            [(ushort)KeyCode.N] = ("n", "N"),
            [(ushort)KeyCode.M] = ("m", "M"),
            [(ushort)KeyCode.Comma] = (",", ";"),
            [(ushort)KeyCode.Period] = (".", ":"),
            [(ushort)KeyCode.Slash] = ("-", "_"),
            [(ushort)KeyCode.BracketLeft] = ("\u00e5", "\u00c5"),
            [(ushort)KeyCode.BracketRight] = ("\u00a8", "^"),
            [(ushort)KeyCode.Backslash] = ("'", "*"),
            [(ushort)KeyCode.IsoBackslash] = ("<", ">")
        }));

    /// <summary>
    /// Norwegian mapping, with two hex tokens and both "norwegian" and "sami" in its alias array.
    /// Its table matches the Danish one except at three keys. The Semicolon and Quote pairs appear
    /// in reverse order, Equal gives a backslash unshifted, and Backslash gives an at sign
    /// unshifted.
    /// </summary>
    private static KeyboardMapping CreateNorwegian() => new(
        id: "norwegian",
        displayName: "Norwegian",
        new[] { "0414", "0814", "norwegian", "sami" },
        isRTL: false,
        isCaseSensitive: true,
        keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
        {
            // The Equal entry writes the backslash as "\\", an escaped single character, so the
            // unshifted output is one character, not two. Backslash with Shift still gives an
            // asterisk, as in the Danish, Swedish and Finnish tables.
            [(ushort)KeyCode.Digit1] = ("1", "!"),
            [(ushort)KeyCode.Digit2] = ("2", "\""),
            [(ushort)KeyCode.Digit3] = ("3", "#"),
            [(ushort)KeyCode.Digit4] = ("4", "$"),
            [(ushort)KeyCode.Digit5] = ("5", "%"),
            [(ushort)KeyCode.Digit6] = ("6", "&"),
            [(ushort)KeyCode.Digit7] = ("7", "/"),
            [(ushort)KeyCode.Digit8] = ("8", "("),
            [(ushort)KeyCode.Digit9] = ("9", ")"),
            [(ushort)KeyCode.Digit0] = ("0", "="),
            [(ushort)KeyCode.Minus] = ("+", "?"),
            [(ushort)KeyCode.Equal] = ("\\", "`"),
            [(ushort)KeyCode.Q] = ("q", "Q"),
            [(ushort)KeyCode.W] = ("w", "W"),
            [(ushort)KeyCode.E] = ("e", "E"),
            [(ushort)KeyCode.R] = ("r", "R"),
            [(ushort)KeyCode.T] = ("t", "T"),
            [(ushort)KeyCode.Y] = ("y", "Y"),
            [(ushort)KeyCode.U] = ("u", "U"),
            [(ushort)KeyCode.I] = ("i", "I"),
            [(ushort)KeyCode.O] = ("o", "O"),
            [(ushort)KeyCode.P] = ("p", "P"),
            [(ushort)KeyCode.A] = ("a", "A"),
            [(ushort)KeyCode.S] = ("s", "S"),
            [(ushort)KeyCode.D] = ("d", "D"),
            [(ushort)KeyCode.F] = ("f", "F"),
            [(ushort)KeyCode.G] = ("g", "G"),
            [(ushort)KeyCode.H] = ("h", "H"),
            [(ushort)KeyCode.J] = ("j", "J"),
            [(ushort)KeyCode.K] = ("k", "K"),
            [(ushort)KeyCode.L] = ("l", "L"),
            [(ushort)KeyCode.Semicolon] = ("\u00f8", "\u00d8"),
            [(ushort)KeyCode.Quote] = ("\u00e6", "\u00c6"),
            [(ushort)KeyCode.Z] = ("z", "Z"),
            [(ushort)KeyCode.X] = ("x", "X"),
            [(ushort)KeyCode.C] = ("c", "C"),
            [(ushort)KeyCode.V] = ("v", "V"),
            [(ushort)KeyCode.B] = ("b", "B"),
            [(ushort)KeyCode.N] = ("n", "N"),
            [(ushort)KeyCode.M] = ("m", "M"),
            [(ushort)KeyCode.Comma] = (",", ";"),
            [(ushort)KeyCode.Period] = (".", ":"),
            [(ushort)KeyCode.Slash] = ("-", "_"),
            [(ushort)KeyCode.BracketLeft] = ("\u00e5", "\u00c5"),
            [(ushort)KeyCode.BracketRight] = ("\u00a8", "^"),
            [(ushort)KeyCode.Backslash] = ("@", "*"),
            [(ushort)KeyCode.IsoBackslash] = ("<", ">")
        }));

    /// <summary>
    /// Finnish mapping. Its key table has the same 47 pairs as the Swedish one. The two mappings
    /// differ only in id, display name and alias array.
    /// </summary>
    private static KeyboardMapping CreateFinnish() => new(
        id: "finnish",
        displayName: "Finnish",
        new[] { "040b", "finnish" },
        isRTL: false,
        isCaseSensitive: true,
        keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
        {
            // Semicolon and Quote give the same escaped pairs as in Swedish. BracketRight gives an
            // escaped character unshifted and a caret with Shift. Backslash gives an apostrophe
            // and an asterisk. IsoBackslash gives the angle brackets.
            [(ushort)KeyCode.Digit1] = ("1", "!"),
            [(ushort)KeyCode.Digit2] = ("2", "\""),
            [(ushort)KeyCode.Digit3] = ("3", "#"),
            [(ushort)KeyCode.Digit4] = ("4", "$"),
            [(ushort)KeyCode.Digit5] = ("5", "%"),
            [(ushort)KeyCode.Digit6] = ("6", "&"),
            [(ushort)KeyCode.Digit7] = ("7", "/"),
            [(ushort)KeyCode.Digit8] = ("8", "("),
            [(ushort)KeyCode.Digit9] = ("9", ")"),
            [(ushort)KeyCode.Digit0] = ("0", "="),
            [(ushort)KeyCode.Minus] = ("+", "?"),
            [(ushort)KeyCode.Equal] = ("\u00b4", "`"),
            [(ushort)KeyCode.Q] = ("q", "Q"),
            [(ushort)KeyCode.W] = ("w", "W"),
            [(ushort)KeyCode.E] = ("e", "E"),
            [(ushort)KeyCode.R] = ("r", "R"),
            [(ushort)KeyCode.T] = ("t", "T"),
            [(ushort)KeyCode.Y] = ("y", "Y"),
            [(ushort)KeyCode.U] = ("u", "U"),
            [(ushort)KeyCode.I] = ("i", "I"),
            [(ushort)KeyCode.O] = ("o", "O"),
            [(ushort)KeyCode.P] = ("p", "P"),
            [(ushort)KeyCode.A] = ("a", "A"),
            [(ushort)KeyCode.S] = ("s", "S"),
            [(ushort)KeyCode.D] = ("d", "D"),
            [(ushort)KeyCode.F] = ("f", "F"),
            [(ushort)KeyCode.G] = ("g", "G"),
            [(ushort)KeyCode.H] = ("h", "H"),
            [(ushort)KeyCode.J] = ("j", "J"),
            [(ushort)KeyCode.K] = ("k", "K"),
            [(ushort)KeyCode.L] = ("l", "L"),
            [(ushort)KeyCode.Semicolon] = ("\u00f6", "\u00d6"),
            [(ushort)KeyCode.Quote] = ("\u00e4", "\u00c4"),
            [(ushort)KeyCode.Z] = ("z", "Z"),
            [(ushort)KeyCode.X] = ("x", "X"),
            [(ushort)KeyCode.C] = ("c", "C"),
            [(ushort)KeyCode.V] = ("v", "V"),
            [(ushort)KeyCode.B] = ("b", "B"),
            [(ushort)KeyCode.N] = ("n", "N"),
            [(ushort)KeyCode.M] = ("m", "M"),
            [(ushort)KeyCode.Comma] = (",", ";"),
            [(ushort)KeyCode.Period] = (".", ":"),
            [(ushort)KeyCode.Slash] = ("-", "_"),
            [(ushort)KeyCode.BracketLeft] = ("\u00e5", "\u00c5"),
            [(ushort)KeyCode.BracketRight] = ("\u00a8", "^"),
            [(ushort)KeyCode.Backslash] = ("'", "*"),
            [(ushort)KeyCode.IsoBackslash] = ("<", ">")
        }));

    /// <summary>
    /// Icelandic mapping. Its punctuation placement departs furthest from the other Nordic tables.
    /// Minus carries an escaped letter pair and Equal carries minus and underscore. Slash and
    /// BracketLeft also carry escaped letter pairs, and Backslash gives plus and asterisk.
    /// </summary>
    private static KeyboardMapping CreateIcelandic() => new(
        id: "icelandic",
        displayName: "Icelandic",
        new[] { "040f", "icelandic" },
        isRTL: false,
        isCaseSensitive: true,
        keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
        {
            // The apostrophe comes from two entries here: Quote with Shift and BracketRight
            // without it. Any code that looks up a key from a character in this table can
            // therefore match more than one key. BracketRight with Shift gives the question mark
            // that Minus gives in the other Nordic tables.
            [(ushort)KeyCode.Digit1] = ("1", "!"),
            [(ushort)KeyCode.Digit2] = ("2", "\""),
            [(ushort)KeyCode.Digit3] = ("3", "#"),
            [(ushort)KeyCode.Digit4] = ("4", "$"),
            [(ushort)KeyCode.Digit5] = ("5", "%"),
            [(ushort)KeyCode.Digit6] = ("6", "&"),
            [(ushort)KeyCode.Digit7] = ("7", "/"),
            [(ushort)KeyCode.Digit8] = ("8", "("),
            [(ushort)KeyCode.Digit9] = ("9", ")"),
            [(ushort)KeyCode.Digit0] = ("0", "="),
            [(ushort)KeyCode.Minus] = ("\u00f6", "\u00d6"),
            [(ushort)KeyCode.Equal] = ("-", "_"),
            [(ushort)KeyCode.Q] = ("q", "Q"),
            [(ushort)KeyCode.W] = ("w", "W"),
            [(ushort)KeyCode.E] = ("e", "E"),
            [(ushort)KeyCode.R] = ("r", "R"),
            [(ushort)KeyCode.T] = ("t", "T"),
            [(ushort)KeyCode.Y] = ("y", "Y"),
            [(ushort)KeyCode.U] = ("u", "U"),
            [(ushort)KeyCode.I] = ("i", "I"),
            [(ushort)KeyCode.O] = ("o", "O"),
            [(ushort)KeyCode.P] = ("p", "P"),
            [(ushort)KeyCode.A] = ("a", "A"),
            [(ushort)KeyCode.S] = ("s", "S"),
            [(ushort)KeyCode.D] = ("d", "D"),
            [(ushort)KeyCode.F] = ("f", "F"),
            [(ushort)KeyCode.G] = ("g", "G"),
            [(ushort)KeyCode.H] = ("h", "H"),
            [(ushort)KeyCode.J] = ("j", "J"),
            [(ushort)KeyCode.K] = ("k", "K"),
            [(ushort)KeyCode.L] = ("l", "L"),
            [(ushort)KeyCode.Semicolon] = ("\u00e6", "\u00c6"),
            [(ushort)KeyCode.Quote] = ("\u00b4", "'"),
            [(ushort)KeyCode.Z] = ("z", "Z"),
            [(ushort)KeyCode.X] = ("x", "X"),
            [(ushort)KeyCode.C] = ("c", "C"),
            [(ushort)KeyCode.V] = ("v", "V"),
            [(ushort)KeyCode.B] = ("b", "B"),
            [(ushort)KeyCode.N] = ("n", "N"),
            [(ushort)KeyCode.M] = ("m", "M"),
            [(ushort)KeyCode.Comma] = (",", ";"),
            [(ushort)KeyCode.Period] = (".", ":"),
            [(ushort)KeyCode.Slash] = ("\u00fe", "\u00de"),
            [(ushort)KeyCode.BracketLeft] = ("\u00f0", "\u00d0"),
            [(ushort)KeyCode.BracketRight] = ("'", "?"),
            [(ushort)KeyCode.Backslash] = ("+", "*"),
            [(ushort)KeyCode.IsoBackslash] = ("<", ">")
        }));

    /// <summary>
    /// Lithuanian mapping. Its punctuation keys follow the Romanian and US-style pairs: Semicolon
    /// gives semicolon and colon, Quote gives apostrophe and double quote, and the brackets give
    /// square and curly brackets. IsoBackslash gives backtick and tilde.
    /// </summary>
    private static KeyboardMapping CreateLithuanian() => new(
        id: "lithuanian",
        displayName: "Lithuanian",
        new[] { "0427", "lithuanian" },
        isRTL: false,
        isCaseSensitive: true,
        keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
        {
            // Digit1 through Digit8 produce escaped characters on both Shift states, and no entry
            // in this table outputs the digits 1 to 8. Only Digit9 and Digit0 still give their
            // numerals, with parentheses on Shift. Equal also carries an escaped pair rather than
            // punctuation, leaving Minus as the only key here that gives minus and underscore.
            [(ushort)KeyCode.Digit1] = ("\u0105", "\u0104"),
            [(ushort)KeyCode.Digit2] = ("\u010d", "\u010c"),
            [(ushort)KeyCode.Digit3] = ("\u0119", "\u0118"),
            [(ushort)KeyCode.Digit4] = ("\u0117", "\u0116"),
            [(ushort)KeyCode.Digit5] = ("\u012f", "\u012e"),
            [(ushort)KeyCode.Digit6] = ("\u0161", "\u0160"),
            [(ushort)KeyCode.Digit7] = ("\u0173", "\u0172"),
            [(ushort)KeyCode.Digit8] = ("\u016b", "\u016a"),
            [(ushort)KeyCode.Digit9] = ("9", "("),
            [(ushort)KeyCode.Digit0] = ("0", ")"),
            [(ushort)KeyCode.Minus] = ("-", "_"),
            [(ushort)KeyCode.Equal] = ("\u017e", "\u017d"),
            [(ushort)KeyCode.Q] = ("q", "Q"),
            [(ushort)KeyCode.W] = ("w", "W"),
            [(ushort)KeyCode.E] = ("e", "E"),
            [(ushort)KeyCode.R] = ("r", "R"),
            [(ushort)KeyCode.T] = ("t", "T"),
            [(ushort)KeyCode.Y] = ("y", "Y"),
            [(ushort)KeyCode.U] = ("u", "U"),
            [(ushort)KeyCode.I] = ("i", "I"),
            [(ushort)KeyCode.O] = ("o", "O"),
            [(ushort)KeyCode.P] = ("p", "P"),
            [(ushort)KeyCode.A] = ("a", "A"),
            [(ushort)KeyCode.S] = ("s", "S"),
            [(ushort)KeyCode.D] = ("d", "D"),
            [(ushort)KeyCode.F] = ("f", "F"),
            [(ushort)KeyCode.G] = ("g", "G"),
            [(ushort)KeyCode.H] = ("h", "H"),
            [(ushort)KeyCode.J] = ("j", "J"),
            [(ushort)KeyCode.K] = ("k", "K"),
            [(ushort)KeyCode.L] = ("l", "L"),
            [(ushort)KeyCode.Semicolon] = (";", ":"),
            [(ushort)KeyCode.Quote] = ("'", "\""),
            [(ushort)KeyCode.Z] = ("z", "Z"),
            [(ushort)KeyCode.X] = ("x", "X"),
            [(ushort)KeyCode.C] = ("c", "C"),
            [(ushort)KeyCode.V] = ("v", "V"),
            [(ushort)KeyCode.B] = ("b", "B"),
            [(ushort)KeyCode.N] = ("n", "N"),
            [(ushort)KeyCode.M] = ("m", "M"),
            [(ushort)KeyCode.Comma] = (",", "<"),
            [(ushort)KeyCode.Period] = (".", ">"),
            [(ushort)KeyCode.Slash] = ("/", "?"),
            [(ushort)KeyCode.BracketLeft] = ("[", "{"),
            [(ushort)KeyCode.BracketRight] = ("]", "}"),
            [(ushort)KeyCode.Backslash] = ("\\", "|"),
            [(ushort)KeyCode.IsoBackslash] = ("`", "~")
        }));
}

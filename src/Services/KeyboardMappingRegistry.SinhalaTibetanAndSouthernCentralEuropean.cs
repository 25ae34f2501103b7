/*
 * Builds eight keyboard layouts as KeyboardMapping values, one per private static factory:
 * Sinhala, Tibetan and six Latin-script European layouts. Each factory passes an identifier, a
 * display name, an alias list, isRTL and isCaseSensitive flags, and a key map. The key map comes
 * from handing KeyCodeMap.TranslateKeyMap a dictionary from ushort key code to a (lowerChar,
 * upperChar) pair. The factories read no fields and share no state, so they can run in any order,
 * and each call allocates a new mapping and a new dictionary. Every table lists the same 47 key
 * codes in the same order, so one key's entries line up across all eight layouts.
 */
using System.Collections.Generic;
using Gibberish.Interop;
using Gibberish.Models;

namespace Gibberish.Services;

public partial class KeyboardMappingRegistry
{
    /// <summary>
    /// Sets isCaseSensitive to false, as Tibetan does, while the six Latin layouts below set it to
    /// true. The pair still holds two different characters for many keys, such as key 17 giving ත
    /// or ථ. The alias list mixes the hex-like code 045b with name forms, including si- and .si
    /// with their punctuation, and passes them to the KeyboardMapping constructor unchanged.
    /// </summary>
    private static KeyboardMapping CreateSinhala() =>
        new(
            "sinhala",
            "Sinhala",
            ["045b", "sinhala", "si-", ".si"],
            isRTL: false,
            isCaseSensitive: false,
            keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string lowerChar, string upperChar)>
            {
                // Entries use indexer assignment, so a key code written twice keeps only the later
                // pair instead of throwing as Add would; check for duplicates when editing a
                // table. The digit row keeps ASCII characters here. Where a key has no second
                // character, as with key 15 and ර, the same string fills both slots, so either
                // slot returns it.
                [18] = ("1", "!"),
                [19] = ("2", "@"),
                [20] = ("3", "#"),
                [21] = ("4", "$"),
                [23] = ("5", "%"),
                [22] = ("6", "^"),
                [26] = ("7", "&"),
                [28] = ("8", "*"),
                [25] = ("9", "("),
                [29] = ("0", ")"),
                [27] = ("-", "_"),
                [24] = ("=", "+"),
                [12] = ("ැ", "ෑ"),
                [13] = ("අ", "ආ"),
                [14] = ("ෙ", "ඒ"),
                [15] = ("ර", "ර"),
                [17] = ("ත", "ථ"),
                [16] = ("ය", "ය"),
                [32] = ("ු", "ූ"),
                [34] = ("ි", "ී"),
                [31] = ("ො", "ෝ"),
                [35] = ("ප", "ඵ"),
                [0] = ("ා", "ා"),
                [1] = ("ස", "ශ"),
                [2] = ("ද", "ධ"),
                [3] = ("ෆ", "ෆ"),
                [5] = ("ග", "ඝ"),
                [4] = ("හ", "ඟ"),
                [38] = ("ජ", "ඣ"),
                [40] = ("ක", "ඛ"),
                [37] = ("ල", "ළ"),
                [41] = ("ඩ", "ඪ"),
                [39] = ("ට", "ඨ"),
                [6] = ("්", "්"),
                [7] = ("ේ", "ේ"),
                [8] = ("ච", "ඡ"),
                [9] = ("ව", "ව"),
                [11] = ("බ", "ඹ"),
                [45] = ("න", "ණ"),
                [46] = ("ම", "ම"),
                [43] = ("ඞ", "ඞ"),
                [47] = ("ඤ", "ඤ"),
                [44] = (".", "/"),
                [33] = ("ෝ", "ෝ"),
                [30] = ("ෘ", "ෘ"),
                [42] = ("ෟ", "|"),
                [50] = ("ෑ", "ෑ"),
            })
        );

    /// <summary>
    /// Has the same shape as the Sinhala factory, with two aliases and isCaseSensitive set to
    /// false. Script characters sit in the first slot even on the digit row, and the second slot
    /// there holds the ASCII shifted symbols. For example, key 18 yields ༡ in the first slot and !
    /// in the second.
    /// </summary>
    private static KeyboardMapping CreateTibetan() =>
        new(
            "tibetan",
            "Tibetan",
            ["0451", "tibetan"],
            isRTL: false,
            isCaseSensitive: false,
            keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string lowerChar, string upperChar)>
            {
                // Keys 3 and 41 carry the same character in both slots, so the table is not
                // one-to-one from character back to key code. Key 42 pairs a Tibetan sign with the
                // ASCII | in its second slot.
                [18] = ("༡", "!"),
                [19] = ("༢", "@"),
                [20] = ("༣", "#"),
                [21] = ("༤", "$"),
                [23] = ("༥", "%"),
                [22] = ("༦", "^"),
                [26] = ("༧", "&"),
                [28] = ("༨", "*"),
                [25] = ("༩", "("),
                [29] = ("༠", ")"),
                [27] = ("༷", "_"),
                [24] = ("༄", "+"),
                [12] = ("ཨ", "ཨ"),
                [13] = ("ཝ", "ཝ"),
                [14] = ("ེ", "ེ"),
                [15] = ("ར", "ར"),
                [17] = ("ཏ", "ཐ"),
                [16] = ("ཡ", "ཡ"),
                [32] = ("ུ", "ུ"),
                [34] = ("ི", "ི"),
                [31] = ("ོ", "ོ"),
                [35] = ("པ", "ཕ"),
                [0] = ("འ", "འ"),
                [1] = ("ས", "ས"),
                [2] = ("ད", "ད"),
                [3] = ("྄", "྄"),
                [5] = ("ག", "ག"),
                [4] = ("ཧ", "ཧ"),
                [38] = ("ཇ", "ཇ"),
                [40] = ("ཀ", "ཁ"),
                [37] = ("ལ", "ལ"),
                [41] = ("྄", "྄"),
                [39] = (" ", " "),
                [6] = ("ཟ", "ཟ"),
                [7] = ("ཛ", "ཛ"),
                [8] = ("ཅ", "ཆ"),
                [9] = ("ཙ", "ཚ"),
                [11] = ("བ", "བ"),
                [45] = ("ན", "ན"),
                [46] = ("མ", "མ"),
                [43] = ("ང", "ང"),
                [47] = ("ཉ", "ཉ"),
                [44] = ("།", "།"),
                [33] = ("༼", "༼"),
                [30] = ("༽", "༽"),
                [42] = ("྾", "|"),
                [50] = ("ྈ", "ྈ"),
            })
        );

    /// <summary>
    /// The alias list holds twenty hex-like codes and the names spanish and espanol. The codes all
    /// end in 0a and rise by 4 in their leading hex digits, from 040a to 500a, so adding an alias
    /// needs only another string here. isCaseSensitive is true, and most letter keys carry the
    /// uppercase form of the first slot in the second.
    /// </summary>
    private static KeyboardMapping CreateSpanish() =>
        new(
            "spanish",
            "Spanish",
            [
                "040a",
                "080a",
                "0c0a",
                "100a",
                "140a",
                "180a",
                "1c0a",
                "200a",
                "240a",
                "280a",
                "2c0a",
                "300a",
                "340a",
                "380a",
                "3c0a",
                "400a",
                "440a",
                "480a",
                "4c0a",
                "500a",
                "spanish",
                "espanol",
            ],
            isRTL: false,
            isCaseSensitive: true,
            keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string lowerChar, string upperChar)>
            {
                // Entries follow the character rows rather than numeric key codes. The digits come
                // first, so 23 (5) precedes 22 (6). Then come the q-to-p row on codes 12 to 35,
                // the home row and the bottom row, with codes 33, 30, 42 and 50 last. Lookups by
                // key code in a dictionary do not depend on this order. Accent marks such as ´ and
                // ¨ on key 39 are stored as plain one-character strings, and the double quote on
                // key 19 needs the \" escape.
                [18] = ("1", "!"),
                [19] = ("2", "\""),
                [20] = ("3", "·"),
                [21] = ("4", "$"),
                [23] = ("5", "%"),
                [22] = ("6", "&"),
                [26] = ("7", "/"),
                [28] = ("8", "("),
                [25] = ("9", ")"),
                [29] = ("0", "="),
                [27] = ("'", "?"),
                [24] = ("¡", "¿"),
                [12] = ("q", "Q"),
                [13] = ("w", "W"),
                [14] = ("e", "E"),
                [15] = ("r", "R"),
                [17] = ("t", "T"),
                [16] = ("y", "Y"),
                [32] = ("u", "U"),
                [34] = ("i", "I"),
                [31] = ("o", "O"),
                [35] = ("p", "P"),
                [0] = ("a", "A"),
                [1] = ("s", "S"),
                [2] = ("d", "D"),
                [3] = ("f", "F"),
                [5] = ("g", "G"),
                [4] = ("h", "H"),
                [38] = ("j", "J"),
                [40] = ("k", "K"),
                [37] = ("l", "L"),
                [41] = ("ñ", "Ñ"),
                [39] = ("´", "¨"),
                [6] = ("z", "Z"),
                [7] = ("x", "X"),
                [8] = ("c", "C"),
                [9] = ("v", "V"),
                [11] = ("b", "B"),
                [45] = ("n", "N"),
                [46] = ("m", "M"),
                [43] = (",", ";"),
                [47] = (".", ":"),
                [44] = ("-", "_"),
                [33] = ("`", "^"),
                [30] = ("+", "*"),
                [42] = ("ç", "Ç"),
                [50] = ("<", ">"),
            })
        );

    /// <summary>
    /// The portuguese and brazilian names and two hex-like codes are all given to this one mapping,
    /// so they share a single key map.
    /// </summary>
    private static KeyboardMapping CreatePortuguese() =>
        new(
            "portuguese",
            "Portuguese",
            ["0416", "0816", "portuguese", "brazilian"],
            isRTL: false,
            isCaseSensitive: true,
            keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string lowerChar, string upperChar)>
            {
                // Differs from the Spanish table on several keys. Key 41 gives ç, key 39 gives ~
                // and ^, key 33 gives º and ª, and key 42 gives a backslash and |. The second slot
                // of key 20 is # rather than ·. The backslash must stay written with its C#
                // escape.
                [18] = ("1", "!"),
                [19] = ("2", "\""),
                [20] = ("3", "#"),
                [21] = ("4", "$"),
                [23] = ("5", "%"),
                [22] = ("6", "&"),
                [26] = ("7", "/"),
                [28] = ("8", "("),
                [25] = ("9", ")"),
                [29] = ("0", "="),
                [27] = ("'", "?"),
                [24] = ("+", "*"),
                [12] = ("q", "Q"),
                [13] = ("w", "W"),
                [14] = ("e", "E"),
                [15] = ("r", "R"),
                [17] = ("t", "T"),
                [16] = ("y", "Y"),
                [32] = ("u", "U"),
                [34] = ("i", "I"),
                [31] = ("o", "O"),
                [35] = ("p", "P"),
                [0] = ("a", "A"),
                [1] = ("s", "S"),
                [2] = ("d", "D"),
                [3] = ("f", "F"),
                [5] = ("g", "G"),
                [4] = ("h", "H"),
                [38] = ("j", "J"),
                [40] = ("k", "K"),
                [37] = ("l", "L"),
                [41] = ("ç", "Ç"),
                [39] = ("~", "^"),
                [6] = ("z", "Z"),
                [7] = ("x", "X"),
                [8] = ("c", "C"),
                [9] = ("v", "V"),
                [11] = ("b", "B"),
                [45] = ("n", "N"),
                [46] = ("m", "M"),
                [43] = (",", ";"),
                [47] = (".", ":"),
                [44] = ("-", "_"),
                [33] = ("º", "ª"),
                [30] = ("´", "`"),
                [42] = ("\\", "|"),
                [50] = ("<", ">"),
            })
        );

    /// <summary>
    /// Uses three aliases, is case sensitive and is left to right, like the other Latin layouts in
    /// this file.
    /// </summary>
    private static KeyboardMapping CreateItalian() =>
        new(
            "italian",
            "Italian",
            ["0410", "0810", "italian"],
            isRTL: false,
            isCaseSensitive: true,
            keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string lowerChar, string upperChar)>
            {
                // The second slot is not always an uppercase form of the first. Key 41 gives ò and
                // ç, key 39 gives à and °, key 42 gives ù and §, and key 24 gives ì and ^. Both
                // strings have to be stored explicitly, because upper-casing the first would give
                // the wrong character for these keys.
                [18] = ("1", "!"),
                [19] = ("2", "\""),
                [20] = ("3", "£"),
                [21] = ("4", "$"),
                [23] = ("5", "%"),
                [22] = ("6", "&"),
                [26] = ("7", "/"),
                [28] = ("8", "("),
                [25] = ("9", ")"),
                [29] = ("0", "="),
                [27] = ("'", "?"),
                [24] = ("ì", "^"),
                [12] = ("q", "Q"),
                [13] = ("w", "W"),
                [14] = ("e", "E"),
                [15] = ("r", "R"),
                [17] = ("t", "T"),
                [16] = ("y", "Y"),
                [32] = ("u", "U"),
                [34] = ("i", "I"),
                [31] = ("o", "O"),
                [35] = ("p", "P"),
                [0] = ("a", "A"),
                [1] = ("s", "S"),
                [2] = ("d", "D"),
                [3] = ("f", "F"),
                [5] = ("g", "G"),
                [4] = ("h", "H"),
                [38] = ("j", "J"),
                [40] = ("k", "K"),
                [37] = ("l", "L"),
                [41] = ("ò", "ç"),
                [39] = ("à", "°"),
                [6] = ("z", "Z"),
                [7] = ("x", "X"),
                [8] = ("c", "C"),
                [9] = ("v", "V"),
                [11] = ("b", "B"),
                [45] = ("n", "N"),
                [46] = ("m", "M"),
                [43] = (",", ";"),
                [47] = (".", ":"),
                [44] = ("-", "_"),
                [33] = ("è", "é"),
                [30] = ("+", "*"),
                [42] = ("ù", "§"),
                [50] = ("<", ">"),
            })
        );

    /// <summary>
    /// Czech, Slovak and Hungarian place z on key 16 and y on key 6. The Spanish, Portuguese and
    /// Italian tables do the reverse, with y on 16 and z on 6.
    /// </summary>
    private static KeyboardMapping CreateCzech() =>
        new(
            "czech",
            "Czech",
            ["0405", "czech"],
            isRTL: false,
            isCaseSensitive: true,
            keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string lowerChar, string upperChar)>
            {
                // On the top row, the first slot holds + and accented letters, and the digits sit
                // in the second slot. For example, key 18 gives + then 1, and key 19 gives ě then
                // 2. A digit is reached only through the second slot, unlike the Spanish table
                // where key 18 gives 1 first.
                [18] = ("+", "1"),
                [19] = ("ě", "2"),
                [20] = ("š", "3"),
                [21] = ("č", "4"),
                [23] = ("ř", "5"),
                [22] = ("ž", "6"),
                [26] = ("ý", "7"),
                [28] = ("á", "8"),
                [25] = ("í", "9"),
                [29] = ("é", "0"),
                [27] = ("=", "%"),
                [24] = ("´", "ˇ"),
                [12] = ("q", "Q"),
                [13] = ("w", "W"),
                [14] = ("e", "E"),
                [15] = ("r", "R"),
                [17] = ("t", "T"),
                [16] = ("z", "Z"),
                [32] = ("u", "U"),
                [34] = ("i", "I"),
                [31] = ("o", "O"),
                [35] = ("p", "P"),
                [0] = ("a", "A"),
                [1] = ("s", "S"),
                [2] = ("d", "D"),
                [3] = ("f", "F"),
                [5] = ("g", "G"),
                [4] = ("h", "H"),
                [38] = ("j", "J"),
                [40] = ("k", "K"),
                [37] = ("l", "L"),
                [41] = ("ů", "\""),
                [39] = ("§", "!"),
                [6] = ("y", "Y"),
                [7] = ("x", "X"),
                [8] = ("c", "C"),
                [9] = ("v", "V"),
                [11] = ("b", "B"),
                [45] = ("n", "N"),
                [46] = ("m", "M"),
                [43] = (",", "?"),
                [47] = (".", ":"),
                [44] = ("-", "_"),
                [33] = ("ú", "/"),
                [30] = (")", "("),
                [42] = ("¨", "'"),
                [50] = ("\\", "|"),
            })
        );

    /// <summary>
    /// Built from the same template as the Czech factory. It differs in its aliases and in the
    /// first slots of keys 19, 23, 41, 30 and 42: these carry ľ, ť, ô, ä and ň where Czech has ě,
    /// ř, ů, ) and ¨. The second slot of key 42 is ) where Czech has '.
    /// </summary>
    private static KeyboardMapping CreateSlovak() =>
        new(
            "slovak",
            "Slovak",
            ["041b", "slovak"],
            isRTL: false,
            isCaseSensitive: true,
            keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string lowerChar, string upperChar)>
            {
                // The Czech and Slovak tables are separate literals with no shared source, so a
                // change meant for both must be made in each.
                [18] = ("+", "1"),
                [19] = ("ľ", "2"),
                [20] = ("š", "3"),
                [21] = ("č", "4"),
                [23] = ("ť", "5"),
                [22] = ("ž", "6"),
                [26] = ("ý", "7"),
                [28] = ("á", "8"),
                [25] = ("í", "9"),
                [29] = ("é", "0"),
                [27] = ("=", "%"),
                [24] = ("´", "ˇ"),
                [12] = ("q", "Q"),
                [13] = ("w", "W"),
                [14] = ("e", "E"),
                [15] = ("r", "R"),
                [17] = ("t", "T"),
                [16] = ("z", "Z"),
                [32] = ("u", "U"),
                [34] = ("i", "I"),
                [31] = ("o", "O"),
                [35] = ("p", "P"),
                [0] = ("a", "A"),
                [1] = ("s", "S"),
                [2] = ("d", "D"),
                [3] = ("f", "F"),
                [5] = ("g", "G"),
                [4] = ("h", "H"),
                [38] = ("j", "J"),
                [40] = ("k", "K"),
                [37] = ("l", "L"),
                [41] = ("ô", "\""),
                [39] = ("§", "!"),
                [6] = ("y", "Y"),
                [7] = ("x", "X"),
                [8] = ("c", "C"),
                [9] = ("v", "V"),
                [11] = ("b", "B"),
                [45] = ("n", "N"),
                [46] = ("m", "M"),
                [43] = (",", "?"),
                [47] = (".", ":"),
                [44] = ("-", "_"),
                [33] = ("ú", "/"),
                [30] = ("ä", "("),
                [42] = ("ň", ")"),
                [50] = ("\\", "|"),
            })
        );

    /// <summary>
    /// Case sensitive, with the same 47 key codes as the other layouts. Its letter keys use the
    /// z-on-16, y-on-6 arrangement shared with Czech and Slovak.
    /// </summary>
    private static KeyboardMapping CreateHungarian() =>
        new(
            "hungarian",
            "Hungarian",
            ["040e", "hungarian"],
            isRTL: false,
            isCaseSensitive: true,
            keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string lowerChar, string upperChar)>
            {
                // Every accented letter here is paired with its uppercase form, unlike the Czech
                // and Slovak rows. Keys 29, 27 and 24 give ö, ü and ó with Ö, Ü and Ó, and keys
                // 41, 39, 33, 30, 42 and 50 give é, á, ő, ú, ű and í with their capitals. The
                // digits 1 to 9 run on keys 18 to 25, and their second slots hold the shifted
                // symbols.
                [18] = ("1", "'"),
                [19] = ("2", "\""),
                [20] = ("3", "+"),
                [21] = ("4", "!"),
                [23] = ("5", "%"),
                [22] = ("6", "/"),
                [26] = ("7", "="),
                [28] = ("8", "("),
                [25] = ("9", ")"),
                [29] = ("ö", "Ö"),
                [27] = ("ü", "Ü"),
                [24] = ("ó", "Ó"),
                [12] = ("q", "Q"),
                [13] = ("w", "W"),
                [14] = ("e", "E"),
                [15] = ("r", "R"),
                [17] = ("t", "T"),
                [16] = ("z", "Z"),
                [32] = ("u", "U"),
                [34] = ("i", "I"),
                [31] = ("o", "O"),
                [35] = ("p", "P"),
                [0] = ("a", "A"),
                [1] = ("s", "S"),
                [2] = ("d", "D"),
                [3] = ("f", "F"),
                [5] = ("g", "G"),
                [4] = ("h", "H"),
                [38] = ("j", "J"),
                [40] = ("k", "K"),
                [37] = ("l", "L"),
                [41] = ("é", "É"),
                [39] = ("á", "Á"),
                [6] = ("y", "Y"),
                [7] = ("x", "X"),
                [8] = ("c", "C"),
                [9] = ("v", "V"),
                [11] = ("b", "B"),
                [45] = ("n", "N"),
                [46] = ("m", "M"),
                [43] = (",", "?"),
                [47] = (".", ":"),
                [44] = ("-", "_"),
                [33] = ("ő", "Ő"),
                [30] = ("ú", "Ú"),
                [42] = ("ű", "Ű"),
                [50] = ("í", "Í"),
            })
        );
}

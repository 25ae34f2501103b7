using System.Collections.Generic;
using Gibberish.Interop;
using Gibberish.Models;

namespace Gibberish.Services
{
    public partial class KeyboardMappingRegistry
    {
        /// <summary>
        /// Builds the Greek entry. The dictionary keys are physical key positions, and
        /// TranslateKeyMap converts them before they are stored, so an entry must use the same
        /// position code for the same physical key as every other layout. Each tuple holds the
        /// character typed without Shift, then the one typed with Shift. The layoutPatterns list mixes a
        /// hexadecimal layout identifier with lowercase name fragments such as "greek", "el-" and
        /// ".el", so the layout can be recognised either by its numeric identifier or by a name.
        /// isCaseSensitive is true here because Greek letters have real capital forms. The
        /// final sigma key (QWERTY `w`) deliberately gives "ς" in both slots, since that letter has
        /// no capital. The `q` position types ";" rather than a letter, and the `;` position holds
        /// the tonos and dialytika accent marks instead of punctuation.
        /// </summary>
        private static KeyboardMapping CreateGreek() => new(
            id: "greek",
            displayName: "Greek",
            layoutPatterns: new[] { "0408", "greek", "el-", ".el" },
            isRTL: false,
            isCaseSensitive: true,
            keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
            {
                // Digit row:
                [0x12] = ("1", "!"),
                [0x13] = ("2", "@"),
                [0x14] = ("3", "#"),
                [0x15] = ("4", "$"),
                [0x17] = ("5", "%"),
                [0x16] = ("6", "^"),
                [0x1A] = ("7", "&"),
                [0x1C] = ("8", "*"),
                [0x19] = ("9", "("),
                [0x1D] = ("0", ")"),
                [0x1B] = ("-", "_"),
                [0x18] = ("=", "+"),
                // Letters:
                [0x0C] = (";", ":"),     // QWERTY `q`
                [0x0D] = ("ς", "ς"),     // QWERTY `w`
                [0x0E] = ("ε", "Ε"),     // QWERTY `e`
                [0x0F] = ("ρ", "Ρ"),     // QWERTY `r`
                [0x11] = ("τ", "Τ"),     // QWERTY `t`
                [0x10] = ("υ", "Υ"),     // QWERTY `y`
                [0x20] = ("θ", "Θ"),     // QWERTY `u`
                [0x22] = ("ι", "Ι"),     // QWERTY `i`
                [0x1F] = ("ο", "Ο"),     // QWERTY `o`
                [0x23] = ("π", "Π"),     // QWERTY `p`
                [0x00] = ("α", "Α"),     // QWERTY `a`
                [0x01] = ("σ", "Σ"),     // QWERTY `s`
                [0x02] = ("δ", "Δ"),     // QWERTY `d`
                [0x03] = ("φ", "Φ"),     // QWERTY `f`
                [0x05] = ("γ", "Γ"),     // QWERTY `g`
                [0x04] = ("η", "Η"),     // QWERTY `h`
                [0x26] = ("ξ", "Ξ"),     // QWERTY `j`
                [0x28] = ("κ", "Κ"),     // QWERTY `k`
                [0x25] = ("λ", "Λ"),     // QWERTY `l`
                [0x29] = ("΄", "¨"),     // QWERTY `;` (tonos / dialytika)
                [0x27] = ("'", "\""),    // QWERTY `'`
                [0x06] = ("ζ", "Ζ"),     // QWERTY `z`
                [0x07] = ("χ", "Χ"),     // QWERTY `x`
                [0x08] = ("ψ", "Ψ"),     // QWERTY `c`
                [0x09] = ("ω", "Ω"),     // QWERTY `v`
                [0x0B] = ("β", "Β"),     // QWERTY `b`
                [0x2D] = ("ν", "Ν"),     // QWERTY `n`
                [0x2E] = ("μ", "Μ"),     // QWERTY `m`
                // Punctuation and special keys:
                [0x2B] = (",", "<"),
                [0x2F] = (".", ">"),
                [0x2C] = ("/", "?"),
                [0x21] = ("[", "{"),
                [0x1E] = ("]", "}"),
                [0x2A] = ("\\", "|"),
                [0x32] = ("`", "~"),
            })
        );

        /// <summary>
        /// Builds the Hindi entry. isCaseSensitive is false because Devanagari has no upper
        /// case, so the Shift column holds a different character for each key rather than a
        /// capital. Several unshifted entries are combining vowel signs, the virama (`d`) or the
        /// nukta (`]`); they join onto the preceding consonant and do not stand alone, so a
        /// character-by-character comparison will see them as separate code points. The `,` and `.`
        /// keys keep their Latin punctuation unshifted, but shifted they give Devanagari
        /// characters, including the danda on `.`.
        /// </summary>
        private static KeyboardMapping CreateHindi() => new(
            id: "hindi",
            displayName: "Hindi",
            layoutPatterns: new[] { "0439", "hindi", "devanagari", "hi-", ".hi" },
            isRTL: false,
            isCaseSensitive: false,
            keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
            {
                // Digit row:
                [0x12] = ("1", "!"),
                [0x13] = ("2", "@"),
                [0x14] = ("3", "#"),
                [0x15] = ("4", "$"),
                [0x17] = ("5", "%"),
                [0x16] = ("6", "^"),
                [0x1A] = ("7", "&"),
                [0x1C] = ("8", "*"),
                [0x19] = ("9", "("),
                [0x1D] = ("0", ")"),
                [0x1B] = ("-", "_"),
                [0x18] = ("=", "+"),
                // Letters:
                [0x0C] = ("ौ", "औ"),      // q
                [0x0D] = ("ै", "ऐ"),      // w
                [0x0E] = ("ा", "आ"),      // e
                [0x0F] = ("ी", "ई"),      // r
                [0x11] = ("ू", "ऊ"),      // t
                [0x10] = ("ब", "भ"),      // y
                [0x20] = ("ह", "ङ"),      // u
                [0x22] = ("ग", "घ"),      // i
                [0x1F] = ("द", "ध"),      // o
                [0x23] = ("ज", "झ"),      // p
                [0x00] = ("ो", "ओ"),      // a
                [0x01] = ("े", "ए"),      // s
                [0x03] = ("ि", "इ"),      // f
                [0x02] = ("्", "अ"),      // d (virama)
                [0x05] = ("ु", "उ"),      // g
                [0x04] = ("प", "फ"),      // h
                [0x26] = ("र", "ऱ"),      // j
                [0x28] = ("क", "ख"),      // k
                [0x25] = ("त", "थ"),      // l
                [0x29] = ("च", "छ"),      // ;
                [0x27] = ("ट", "ठ"),      // '
                [0x06] = ("ॉ", "ऑ"),      // z
                [0x07] = ("ं", "ँ"),      // x
                [0x08] = ("म", "ण"),      // c
                [0x09] = ("न", "ऩ"),      // v
                [0x0B] = ("व", "ऴ"),      // b
                [0x2D] = ("ल", "ळ"),      // n
                [0x2E] = ("स", "श"),      // m
                [0x2B] = (",", "ष"),      // ,
                [0x2F] = (".", "।"),      // .
                [0x2C] = ("य", "ञ"),      // /
                [0x21] = ("ड", "ढ"),      // [
                [0x1E] = ("़", "ऋ"),      // ] (nukta)
                [0x2A] = ("\\", "|"),     // \
                [0x32] = ("`", "~"),      // `
            })
        );

        /// <summary>
        /// Builds the Korean 2-set entry, which is why "2-set" is among the layoutPatterns. The table holds
        /// single compatibility jamo rather than composed syllables, so it can only map one key to
        /// one jamo; it does not perform syllable composition. Only five consonants on the top row
        /// (`q`, `w`, `e`, `r`, `t`) and two vowels (`o`, `p`) change with Shift. Every other
        /// letter key repeats the same jamo in both slots, so Shift makes no difference on those
        /// keys. isCaseSensitive is false because Hangul has no case.
        /// </summary>
        private static KeyboardMapping CreateKorean() => new(
            id: "korean",
            displayName: "Korean",
            layoutPatterns: new[] { "0412", "korean", "hangul", "ko-", ".ko", "2-set" },
            isRTL: false,
            isCaseSensitive: false,
            keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
            {
                // Digit row:
                [0x12] = ("1", "!"),
                [0x13] = ("2", "@"),
                [0x14] = ("3", "#"),
                [0x15] = ("4", "$"),
                [0x17] = ("5", "%"),
                [0x16] = ("6", "^"),
                [0x1A] = ("7", "&"),
                [0x1C] = ("8", "*"),
                [0x19] = ("9", "("),
                [0x1D] = ("0", ")"),
                [0x1B] = ("-", "_"),
                [0x18] = ("=", "+"),
                // Letters:
                [0x0C] = ("ㅂ", "ㅃ"),     // q
                [0x0D] = ("ㅈ", "ㅉ"),     // w
                [0x0E] = ("ㄷ", "ㄸ"),     // e
                [0x0F] = ("ㄱ", "ㄲ"),     // r
                [0x11] = ("ㅅ", "ㅆ"),     // t
                [0x10] = ("ㅛ", "ㅛ"),     // y
                [0x20] = ("ㅕ", "ㅕ"),     // u
                [0x22] = ("ㅑ", "ㅑ"),     // i
                [0x1F] = ("ㅐ", "ㅒ"),     // o
                [0x23] = ("ㅔ", "ㅖ"),     // p
                [0x00] = ("ㅁ", "ㅁ"),     // a
                [0x01] = ("ㄴ", "ㄴ"),     // s
                [0x02] = ("ㅇ", "ㅇ"),     // d
                [0x03] = ("ㄹ", "ㄹ"),     // f
                [0x05] = ("ㅎ", "ㅎ"),     // g
                [0x04] = ("ㅗ", "ㅗ"),     // h
                [0x26] = ("ㅓ", "ㅓ"),     // j
                [0x28] = ("ㅏ", "ㅏ"),     // k
                [0x25] = ("ㅣ", "ㅣ"),     // l
                [0x29] = (";", ":"),      // ; (unchanged)
                [0x27] = ("'", "\""),     // ' (unchanged)
                [0x06] = ("ㅋ", "ㅋ"),     // z
                [0x07] = ("ㅌ", "ㅌ"),     // x
                [0x08] = ("ㅊ", "ㅊ"),     // c
                [0x09] = ("ㅍ", "ㅍ"),     // v
                [0x0B] = ("ㅠ", "ㅠ"),     // b
                [0x2D] = ("ㅜ", "ㅜ"),     // n
                [0x2E] = ("ㅡ", "ㅡ"),     // m
                // Special keys:
                [0x2B] = (",", "<"),
                [0x2F] = (".", ">"),
                [0x2C] = ("/", "?"),
                [0x21] = ("[", "{"),
                [0x1E] = ("]", "}"),
                [0x2A] = ("\\", "|"),
                [0x32] = ("`", "~"),
            })
        );

        private static KeyboardMapping CreatePersian() => new(
            id: "persian",
            displayName: "Persian",
            layoutPatterns: new[] { "0429", "persian", "farsi", "fa-", ".fa", "dari", "afghan" },
            isRTL: true,
            isCaseSensitive: false,
            keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
            {
                // Digit row (Persian digits):
                [0x12] = ("۱", "!"),
                [0x13] = ("۲", "٬"),
                [0x14] = ("۳", "٫"),
                [0x15] = ("۴", "﷼"),
                [0x17] = ("۵", "٪"),
                [0x16] = ("۶", "×"),
                [0x1A] = ("۷", "،"),
                [0x1C] = ("۸", "*"),
                [0x19] = ("۹", ")"),
                [0x1D] = ("۰", "("),
                [0x1B] = ("-", "ـ"),    // shifted: kashida
                [0x18] = ("=", "+"),
                // Letters (shifted: diacritics and variants):
                [0x0C] = ("ض", "ْ"),    // QWERTY `q`
                [0x0D] = ("ص", "ٌ"),    // QWERTY `w`
                [0x0E] = ("ث", "ٍ"),    // QWERTY `e`
                [0x0F] = ("ق", "ً"),    // QWERTY `r`
                [0x11] = ("ف", "ُ"),    // QWERTY `t`
                [0x10] = ("غ", "ِ"),    // QWERTY `y`
                [0x20] = ("ع", "َ"),    // QWERTY `u`
                [0x22] = ("ه", "ّ"),    // QWERTY `i`
                [0x1F] = ("خ", "]"),    // QWERTY `o`
                [0x23] = ("ح", "["),    // QWERTY `p`
                [0x00] = ("ش", "ؤ"),    // QWERTY `a`
                [0x01] = ("س", "ئ"),    // QWERTY `s`
                [0x02] = ("ی", "ي"),    // QWERTY `d`
                [0x03] = ("ب", "إ"),    // QWERTY `f`
                [0x05] = ("ل", "أ"),    // QWERTY `g`
                [0x04] = ("ا", "آ"),    // QWERTY `h`
                [0x26] = ("ت", "ة"),    // QWERTY `j`
                [0x28] = ("ن", "»"),    // QWERTY `k`
                [0x25] = ("م", "«"),    // QWERTY `l`
                [0x29] = ("ک", ":"),    // QWERTY `;`
                [0x27] = ("گ", "؛"),    // QWERTY `'`
                [0x06] = ("ظ", "ك"),    // QWERTY `z`
                [0x07] = ("ط", "ٓ"),    // QWERTY `x`
                [0x08] = ("ز", "ژ"),    // QWERTY `c`
                [0x09] = ("ر", "ٰ"),    // QWERTY `v`
                [0x0B] = ("ذ", "\u200C"),    // QWERTY `b` (shifted: zero-width non-joiner)
                [0x2D] = ("د", "ٔ"),    // QWERTY `n`
                [0x2E] = ("پ", "ء"),    // QWERTY `m`
                [0x2B] = ("و", ">"),    // QWERTY `,`
                [0x2F] = (".", "<"),    // QWERTY `.`
                [0x2C] = ("/", "؟"),    // QWERTY `/`
                [0x21] = ("ج", "}"),    // QWERTY `[`
                [0x1E] = ("چ", "{"),    // QWERTY `]`
                [0x2A] = ("\\", "|"),    // QWERTY `\`
                [0x32] = ("\u200D", "÷"),    // QWERTY `` ` `` (zero-width joiner)
            })
        );

        /// <summary>
        /// Builds the Thai Kedmanee entry. Unlike the other layouts in this group, the digit row
        /// gives Thai letters when unshifted and Thai digits when shifted; the unshifted `2` and
        /// `3` keys give "/" and "-". Many entries are combining vowels or tone marks, for example
        /// on `6`, `7`, `y`, `u`, `h`, `j`, `b` and `n`, and these attach to the preceding
        /// consonant. Some shifted entries give ASCII punctuation, such as `"`, `.`, `(`, `)`, `?`
        /// and `,`. The klid is written in lowercase hexadecimal ("041e"), like the Serbian
        /// identifiers, so whatever matches these layoutPatterns must compare hex digits without regard to
        /// case.
        /// </summary>
        private static KeyboardMapping CreateThai() => new(
            id: "thai",
            displayName: "Thai",
            layoutPatterns: new[] { "041e", "thai", "th-", ".th", "kedmanee" },
            isRTL: false,
            isCaseSensitive: false,
            keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
            {
                // Digit row:
                [0x12] = ("ๅ", "+"),       // QWERTY `1`
                [0x13] = ("/", "๑"),       // QWERTY `2`
                [0x14] = ("-", "๒"),       // QWERTY `3`
                [0x15] = ("ภ", "๓"),       // QWERTY `4`
                [0x17] = ("ถ", "๔"),       // QWERTY `5`
                [0x16] = ("ุ", "ู"),       // QWERTY `6`
                [0x1A] = ("ึ", "฿"),       // QWERTY `7`
                [0x1C] = ("ค", "๕"),       // QWERTY `8`
                [0x19] = ("ต", "๖"),       // QWERTY `9`
                [0x1D] = ("จ", "๗"),       // QWERTY `0`
                [0x1B] = ("ข", "๘"),       // QWERTY `-`
                [0x18] = ("ช", "๙"),       // QWERTY `=`
                // Letters:
                [0x0C] = ("ๆ", "๐"),      // QWERTY `q`
                [0x0D] = ("ไ", "\""),     // QWERTY `w`
                [0x0E] = ("ำ", "ฎ"),      // QWERTY `e`
                [0x0F] = ("พ", "ฑ"),      // QWERTY `r`
                [0x11] = ("ะ", "ธ"),      // QWERTY `t`
                [0x10] = ("ั", "ํ"),      // QWERTY `y`
                [0x20] = ("ี", "๊"),      // QWERTY `u`
                [0x22] = ("ร", "ณ"),      // QWERTY `i`
                [0x1F] = ("น", "ฯ"),      // QWERTY `o`
                [0x23] = ("ย", "ญ"),      // QWERTY `p`
                [0x00] = ("ฟ", "ฤ"),      // QWERTY `a`
                [0x01] = ("ห", "ฆ"),      // QWERTY `s`
                [0x02] = ("ก", "ฏ"),      // QWERTY `d`
                [0x03] = ("ด", "โ"),      // QWERTY `f`
                [0x05] = ("เ", "ฌ"),      // QWERTY `g`
                [0x04] = ("้", "็"),      // QWERTY `h`
                [0x26] = ("่", "๋"),      // QWERTY `j`
                [0x28] = ("า", "ษ"),      // QWERTY `k`
                [0x25] = ("ส", "ศ"),      // QWERTY `l`
                [0x29] = ("ว", "ซ"),      // QWERTY `;`
                [0x27] = ("ง", "."),      // QWERTY `'`
                [0x06] = ("ผ", "("),      // QWERTY `z`
                [0x07] = ("ป", ")"),      // QWERTY `x`
                [0x08] = ("แ", "ฉ"),      // QWERTY `c`
                [0x09] = ("อ", "ฮ"),      // QWERTY `v`
                [0x0B] = ("ิ", "ฺ"),      // QWERTY `b`
                [0x2D] = ("ื", "์"),      // QWERTY `n`
                [0x2E] = ("ท", "?"),      // QWERTY `m`
                [0x2B] = ("ม", "ฒ"),      // QWERTY `,`
                [0x2F] = ("ใ", "ฬ"),      // QWERTY `.`
                [0x2C] = ("ฝ", "ฦ"),      // QWERTY `/`
                [0x21] = ("บ", "ฐ"),      // QWERTY `[`
                [0x1E] = ("ล", ","),      // QWERTY `]`
                [0x2A] = ("\\", "|"),     // QWERTY `\`
                [0x32] = ("_", "%"),      // QWERTY `` ` ``
            })
        );

        // ── Cyrillic layouts ──

        private static KeyboardMapping CreateBulgarian() => new(
            id: "bulgarian",
            displayName: "Bulgarian",
            layoutPatterns: new[] { "0402", "bulgarian" },
            isRTL: false,
            isCaseSensitive: true,
            keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
            {
                // Digit row:
                [0x12] = ("1", "!"),
                [0x13] = ("2", "@"),
                [0x14] = ("3", "#"),
                [0x15] = ("4", "$"),
                [0x17] = ("5", "%"),
                [0x16] = ("6", "^"),
                [0x1A] = ("7", "&"),
                [0x1C] = ("8", "*"),
                [0x19] = ("9", "("),
                [0x1D] = ("0", ")"),
                [0x1B] = ("-", "_"),
                [0x18] = ("=", "+"),
                // Letters (Cyrillic):
                [0x0C] = ("я", "Я"),      // Q→я
                [0x0D] = ("в", "В"),      // W→в
                [0x0E] = ("е", "Е"),      // E→е
                [0x0F] = ("р", "Р"),      // R→р
                [0x11] = ("т", "Т"),      // T→т
                [0x10] = ("ъ", "Ъ"),      // Y→ъ (hard sign)
                [0x20] = ("у", "У"),      // U→у
                [0x22] = ("и", "И"),      // I→и
                [0x1F] = ("о", "О"),      // O→о
                [0x23] = ("п", "П"),      // P→п
                [0x00] = ("а", "А"),      // A→а
                [0x01] = ("с", "С"),      // S→с
                [0x02] = ("д", "Д"),      // D→д
                [0x03] = ("ф", "Ф"),      // F→ф
                [0x05] = ("г", "Г"),      // G→г
                [0x04] = ("х", "Х"),      // H→х
                [0x26] = ("й", "Й"),      // J→й (short i)
                [0x28] = ("к", "К"),      // K→к
                [0x25] = ("л", "Л"),      // L→л
                [0x29] = (";", ":"),      // semicolon
                [0x27] = ("'", "\""),     // apostrophe
                [0x06] = ("з", "З"),      // Z→з
                [0x07] = ("ь", "Ь"),      // X→ь (soft sign)
                [0x08] = ("ц", "Ц"),      // C→ц
                [0x09] = ("ж", "Ж"),      // V→ж
                [0x0B] = ("б", "Б"),      // B→б
                [0x2D] = ("н", "Н"),      // N→н
                [0x2E] = ("м", "М"),      // M→м
                [0x2B] = (",", "<"),      // comma
                [0x2F] = (".", ">"),      // period
                [0x2C] = ("/", "?"),      // slash
                [0x21] = ("ш", "Ш"),      // [→ш
                [0x1E] = ("щ", "Щ"),      // ]→щ
                [0x2A] = ("ю", "Ю"),      // \→ю
                [0x32] = ("ч", "Ч"),      // `→ч
            })
        );

        /// <summary>
        /// Builds the Serbian Cyrillic entry. It has two numeric layoutPatterns, because both identifiers
        /// belong to the Serbian Cyrillic layout. Unlike the Bulgarian entry above, the digit row
        /// and punctuation follow the Serbian arrangement: shifted `2` gives `"`, shifted `0` gives
        /// "=", the `-` key gives "'" and "?", and the `/` key gives "-" and "_". Every letter key,
        /// including `;`, `'`, `[`, `]` and `\`, has a real upper-case Cyrillic partner, which is
        /// consistent with isCaseSensitive being true. The backtick key types "&lt;" and
        /// "&gt;".
        /// </summary>
        private static KeyboardMapping CreateSerbian() => new(
            id: "serbian",
            displayName: "Serbian",
            layoutPatterns: new[] { "0c1a", "281a", "serbian" },
            isRTL: false,
            isCaseSensitive: true,
            keyMap: KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
            {
                // Digit row:
                [0x12] = ("1", "!"),
                [0x13] = ("2", "\""),
                [0x14] = ("3", "#"),
                [0x15] = ("4", "$"),
                [0x17] = ("5", "%"),
                [0x16] = ("6", "&"),
                [0x1A] = ("7", "/"),
                [0x1C] = ("8", "("),
                [0x19] = ("9", ")"),
                [0x1D] = ("0", "="),
                [0x1B] = ("'", "?"),
                [0x18] = ("+", "*"),
                // Letters (Cyrillic):
                [0x0C] = ("љ", "Љ"),      // Q→љ
                [0x0D] = ("њ", "Њ"),      // W→њ
                [0x0E] = ("е", "Е"),      // E→е
                [0x0F] = ("р", "Р"),      // R→р
                [0x11] = ("т", "Т"),      // T→т
                [0x10] = ("з", "З"),      // Y→з
                [0x20] = ("у", "У"),      // U→у
                [0x22] = ("и", "И"),      // I→и
                [0x1F] = ("о", "О"),      // O→о
                [0x23] = ("п", "П"),      // P→п
                [0x00] = ("а", "А"),      // A→а
                [0x01] = ("с", "С"),      // S→с
                [0x02] = ("д", "Д"),      // D→д
                [0x03] = ("ф", "Ф"),      // F→ф
                [0x05] = ("г", "Г"),      // G→г
                [0x04] = ("х", "Х"),      // H→х
                [0x26] = ("ј", "Ј"),      // J→ј
                [0x28] = ("к", "К"),      // K→к
                [0x25] = ("л", "Л"),      // L→л
                [0x29] = ("ч", "Ч"),      // ;→ч
                [0x27] = ("ћ", "Ћ"),      // '→ћ
                [0x06] = ("ѕ", "Ѕ"),      // Z→ѕ
                [0x07] = ("џ", "Џ"),      // X→џ
                [0x08] = ("ц", "Ц"),      // C→ц
                [0x09] = ("в", "В"),      // V→в
                [0x0B] = ("б", "Б"),      // B→б
                [0x2D] = ("н", "Н"),      // N→н
                [0x2E] = ("м", "М"),      // M→м
                [0x2B] = (",", ";"),
                [0x2F] = (".", ":"),
                [0x2C] = ("-", "_"),
                [0x21] = ("ш", "Ш"),      // [→ш
                [0x1E] = ("ђ", "Ђ"),      // ]→ђ
                [0x2A] = ("ж", "Ж"),      // \→ж
                [0x32] = ("<", ">"),      // `→<
            })
        );
    }
}

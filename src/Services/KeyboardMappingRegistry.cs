/*
 * Holds a fixed list of keyboard mappings, each a table from key codes to the text of a plain and
 * a shifted key press, and chooses between mappings for typed text. DetectSource scores how much
 * of the text each candidate's character set covers, and falls back to the active layout name when
 * the text is not conclusive. DetermineTarget then picks a different mapping as the target, and
 * TargetIds lists the alternatives. All three take the candidate list from the caller, so the
 * order of that list decides ties. The only state is the list built once in the constructor.
 */
using Gibberish.Interop;
using Gibberish.Models;

namespace Gibberish.Services;

/// <summary>All hardcoded keyboard mappings plus pure source/target determination logic.</summary>
public partial class KeyboardMappingRegistry
{
    /// <summary>
    /// Filled once by the constructor, in the order of the factory calls below.
    /// </summary>
    public IReadOnlyList<KeyboardMapping> All { get; }

    /// <summary>
    /// Private, so instances can only be created from inside this class.
    /// </summary>
    private KeyboardMappingRegistry()
    {
        All = new List<KeyboardMapping>
        {
            CreateEnglish(), CreateHebrew(), CreateRussian(), CreateArabic(), CreateUkrainian(),
            CreateGreek(), CreateHindi(), CreateKorean(), CreatePersian(), CreateThai(),
            CreateBulgarian(), CreateSerbian(), CreateMacedonian(), CreateBelarusian(),
            CreateKazakh(), CreateMongolian(), CreateUzbek(), CreateGeorgian(), CreateArmenian(),
            CreateUrdu(), CreatePashto(), CreateUyghur(), CreateKurdishSorani(), CreateKurdishKurmanji(),
            CreateBengali(), CreateTamil(), CreateTelugu(), CreateKannada(), CreateMalayalam(), CreateGujarati(),
            CreatePunjabi(), CreateNepali(), CreateMyanmar(), CreateKhmer(), CreateSinhala(), CreateTibetan(),
            CreateSpanish(), CreatePortuguese(), CreateItalian(), CreateCzech(), CreateSlovak(),
            CreateHungarian(), CreateCroatian(), CreateRomanian(), CreateSwedish(), CreateDanish(),
            CreateNorwegian(), CreateFinnish(), CreateIcelandic(), CreateLithuanian(), CreateAzerbaijani(),
            CreateFrench(), CreateGerman(), CreateDvorak(), CreateColemak(), CreateTurkish()
        };
    }

    /// <summary>
    /// Detect the source mapping from the typed text: the candidates whose character sets cover the largest share
    /// of the (non-whitespace) typed chars, with ties broken by matching the active layout name (by
    /// <see cref="KeyboardMapping.LayoutPatterns"/>). When no candidate covers more than half of the chars, only the
    /// active layout name is used.
    /// </summary>
    public KeyboardMapping? DetectSource(string text, IReadOnlyList<KeyboardMapping> candidates, string? activeLayoutId = null)
    {
        // Whitespace is dropped so it neither raises nor lowers any score. Text made only of
        // whitespace gives null.
        var textChars = text.Where(c => !char.IsWhiteSpace(c)).ToArray();
        if (textChars.Length == 0) return null;

        // Starts at 0, so with no candidates, or with no candidate covering any char, the score
        // stays 0 and only the layout name below decides.
        double bestScore = 0;
        foreach (var mapping in candidates)
        {
            // Coverage is the share of chars found in the set, from 0 to 1. For 8 chars, 6 of them
            // in the set, the score is 0.75. A repeated char counts each time it appears.
            double score = (double)textChars.Count(c => mapping.CharacterSet.Contains(c)) / textChars.Length;
            if (score > bestScore) bestScore = score;
        }

        // At 0.5 or below the text is not trusted to identify a layout, so only the active layout
        // name can pick the source; without it the result is null. A name that equals a pattern
        // wins over one that only contains a shorter pattern, as "russian" contains English's "us".
        if (bestScore <= 0.5)
        {
            if (activeLayoutId != null)
            {
                var byLayout = MatchActiveLayout(candidates, activeLayoutId);
                if (byLayout != null) return byLayout;
            }
            return null;
        }

        // Each score is recomputed the same way, so >= bestScore keeps exactly the candidates tied
        // at the top. Russian and Ukrainian share most letters, so text such as "привет" ties them
        // at 1.0 if both character sets hold those six letters.
        var best = candidates.Where(m =>
            (double)textChars.Count(c => m.CharacterSet.Contains(c)) / textChars.Length >= bestScore).ToList();
        if (best.Count == 1) return best[0];

        // The tie is settled by the active layout name, using the same equal-then-contains rule.
        // With no name, or no match, the first tied candidate in list order wins.
        if (activeLayoutId != null)
        {
            var byLayout = MatchActiveLayout(best, activeLayoutId);
            if (byLayout != null) return byLayout;
        }
        return best[0];
    }

    /// <summary>
    /// The first mapping with a pattern equal to the active layout name, else the first with a
    /// pattern the name contains.
    /// </summary>
    private static KeyboardMapping? MatchActiveLayout(IReadOnlyList<KeyboardMapping> mappings, string activeLayoutId)
    {
        // Patterns are compared with the lowered name. The equality pass is case-sensitive, so it
        // finds only patterns written in lower case, as all the patterns listed here are.
        var lower = activeLayoutId.ToLowerInvariant();
        // On an empty list both passes find nothing and the result is null.
        return mappings.FirstOrDefault(m => m.LayoutPatterns.Contains(lower)) ?? mappings.FirstOrDefault(m =>
            m.LayoutPatterns.Any(p => lower.Contains(p, StringComparison.OrdinalIgnoreCase)));
    }

    /// <summary>Pick the target mapping: the preferred (user-chosen) target if given and valid, else the single
    /// candidate, else one matching the active layout name, else the first candidate.</summary>
    public KeyboardMapping? DetermineTarget(KeyboardMapping source, IReadOnlyList<KeyboardMapping> candidates,
        string? activeLayoutId, string? preferredTargetId = null)
    {
        // Candidates are told apart by Id, so the source is excluded even when it is passed as a
        // different object with the same Id. If nothing is left, there is no target.
        var others = candidates.Where(c => c.Id != source.Id).ToList();
        if (others.Count == 0) return null;

        // A preferred Id that is not among the others is ignored, including one equal to the
        // source Id, and selection continues.
        if (preferredTargetId != null)
        {
            var preferred = others.FirstOrDefault(t => t.Id == preferredTargetId);
            if (preferred != null) return preferred;
        }

        // With exactly one alternative, the layout name is not consulted.
        if (others.Count == 1) return others[0];

        if (activeLayoutId != null)
        {
            var lower = activeLayoutId.ToLowerInvariant();
            // Unlike source detection, a pattern must equal the whole name or be its suffix, and
            // the first such mapping in candidate order wins, with no preference for equality.
            // With the name "russian", English's "us" does not match because the name does not end
            // with it, while Russian's "russian" does.
            var byLayout = others.FirstOrDefault(m => m.LayoutPatterns.Any(p =>
                lower == p || lower.EndsWith(p, StringComparison.OrdinalIgnoreCase)));
            if (byLayout != null) return byLayout;
        }
        // When nothing else matched, the first remaining candidate is used.
        return others[0];
    }

    /// <summary>IDs of all mappings except the source.</summary>
    public List<string> TargetIds(KeyboardMapping source, IReadOnlyList<KeyboardMapping> candidates) =>
        candidates.Where(c => c.Id != source.Id).Select(c => c.Id).ToList();

    // ==================== Mapping definitions ====================

    private static KeyboardMapping CreateEnglish() => new(
        "english", "English", new[] { "0409", "0809", "0c09", "1009", "1409", "1809", "2009", "2409", "2809", "2c09", "3009", "3409", "3809", "3c09", "4009", "4409", "4809", "us", "abc", "english", "british", "australian", "canadian", "dutch", "polish", "latvian", "estonian", "slovenian", "vietnamese", "indonesian", "malay", "filipino", "tagalog", "swahili", "irish", "welsh", "hawaiian" },
        false, true,
        KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
        {
            // Each entry maps a key code to the text of its plain and shifted press, as code 12
            // maps to ("q","Q"). The same codes appear in every table, so code 14 gives "e" here,
            // "ק" in Hebrew, "у" in Russian and Ukrainian, and "ث" in Arabic.
            [18]=("1","!"),[19]=("2","@"),[20]=("3","#"),[21]=("4","$"),[23]=("5","%"),[22]=("6","^"),
            [26]=("7","&"),[28]=("8","*"),[25]=("9","("),[29]=("0",")"),[27]=("-","_"),[24]=("=","+"),
            [12]=("q","Q"),[13]=("w","W"),[14]=("e","E"),[15]=("r","R"),[17]=("t","T"),[16]=("y","Y"),
            [32]=("u","U"),[34]=("i","I"),[31]=("o","O"),[35]=("p","P"),
            [0]=("a","A"),[1]=("s","S"),[2]=("d","D"),[3]=("f","F"),[5]=("g","G"),[4]=("h","H"),
            [38]=("j","J"),[40]=("k","K"),[37]=("l","L"),[41]=(";",":"),[39]=("'","\""),
            [6]=("z","Z"),[7]=("x","X"),[8]=("c","C"),[9]=("v","V"),[11]=("b","B"),
            [45]=("n","N"),[46]=("m","M"),[43]=(",","<"),[47]=(".",">"),[44]=("/","?"),
            [33]=("[","{"),[30]=("]","}"),[42]=("\\","|"),[50]=("`","~")
        }));

    private static KeyboardMapping CreateHebrew() => new(
        "hebrew", "Hebrew", new[] { "040d", "hebrew", "he-", ".he" },
        true, false,
        KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
        {
            // Hebrew letters have no case, so the letter keys give the same text with and without
            // shift.
            [18]=("1","!"),[19]=("2","@"),[20]=("3","#"),[21]=("4","₪"),[23]=("5","%"),[22]=("6","^"),
            [26]=("7","&"),[28]=("8","*"),[25]=("9",")"),[29]=("0","("),[27]=("-","_"),[24]=("=","+"),
            [12]=("/","/"),[13]=("'","'"),[14]=("ק","ק"),[15]=("ר","ר"),[17]=("א","א"),[16]=("ט","ט"),
            [32]=("ו","ו"),[34]=("ן","ן"),[31]=("ם","ם"),[35]=("פ","פ"),
            [0]=("ש","ש"),[1]=("ד","ד"),[2]=("ג","ג"),[3]=("כ","כ"),[5]=("ע","ע"),[4]=("י","י"),
            [38]=("ח","ח"),[40]=("ל","ל"),[37]=("ך","ך"),[41]=("ף","ף"),[39]=(",",","),
            [6]=("ז","ז"),[7]=("ס","ס"),[8]=("ב","ב"),[9]=("ה","ה"),[11]=("נ","נ"),
            [45]=("מ","מ"),[46]=("צ","צ"),[43]=("ת",">"),[47]=("ץ","<"),[44]=(".","?"),
            [33]=("]","}"),[30]=("[","{"),[42]=("\\","|"),[50]=(";","~")
        }));

    private static KeyboardMapping CreateRussian() => new(
        "russian", "Russian", new[] { "0419", "russian", "ru-", ".ru" },
        false, true,
        KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
        {
            // On the digit row, shift gives punctuation that differs from English, such as "№" on
            // 3, so the same key press yields different text in the two maps.
            [18]=("1","!"),[19]=("2","\""),[20]=("3","№"),[21]=("4",";"),[23]=("5","%"),[22]=("6",":"),
            [26]=("7","?"),[28]=("8","*"),[25]=("9","("),[29]=("0",")"),[27]=("-","_"),[24]=("=","+"),
            [12]=("й","Й"),[13]=("ц","Ц"),[14]=("у","У"),[15]=("к","К"),[17]=("е","Е"),[16]=("н","Н"),
            [32]=("г","Г"),[34]=("ш","Ш"),[31]=("щ","Щ"),[35]=("з","З"),
            [0]=("ф","Ф"),[1]=("ы","Ы"),[2]=("в","В"),[3]=("а","А"),[5]=("п","П"),[4]=("р","Р"),
            [38]=("о","О"),[40]=("л","Л"),[37]=("д","Д"),[41]=("ж","Ж"),[39]=("э","Э"),
            [6]=("я","Я"),[7]=("ч","Ч"),[8]=("с","С"),[9]=("м","М"),[11]=("и","И"),
            [45]=("т","Т"),[46]=("ь","Ь"),[43]=("б","Б"),[47]=("ю","Ю"),[44]=(".",","),
            [33]=("х","Х"),[30]=("ъ","Ъ"),[42]=("\\","/"),[50]=("]","[")
        }));

    private static KeyboardMapping CreateArabic() => new(
        "arabic", "Arabic", new[] { "0401", "0801", "0c01", "1001", "1401", "1801", "1c01", "2001", "2401", "2801", "2c01", "3001", "3401", "3801", "3c01", "4001", "arabic", "ar-", ".ar" },
        true, false,
        KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
        {
            // Values are strings rather than chars because some keys type two characters, such as
            // code 11 giving "لا". Several shifted entries are diacritics with no base letter.
            [18]=("1","!"),[19]=("2","@"),[20]=("3","#"),[21]=("4","$"),[23]=("5","%"),[22]=("6","^"),
            [26]=("7","&"),[28]=("8","*"),[25]=("9",")"),[29]=("0","("),[27]=("-","_"),[24]=("=","+"),
            [12]=("ض","َ"),[13]=("ص","ً"),[14]=("ث","ُ"),[15]=("ق","ٌ"),[17]=("ف","ِ"),[16]=("غ","ّ"),
            [32]=("ع","ْ"),[34]=("ه","÷"),[31]=("خ","×"),[35]=("ح","؛"),
            [0]=("ش","\\"),[1]=("س","س"),[2]=("ي","]"),[3]=("ب","["),[5]=("ل","لأ"),[4]=("ا","أ"),
            [38]=("ت","ـ"),[40]=("ن","،"),[37]=("م","/"),[41]=("ك",":"),[39]=("ط","\""),
            [6]=("ئ","~"),[7]=("ء","ْ"),[8]=("ؤ","}"),[9]=("ر","{"),[11]=("لا","لآ"),
            [45]=("ى","آ"),[46]=("ة","'"),[43]=("و",","),[47]=("ز","."),[44]=("ظ","؟"),
            [33]=("ج","<"),[30]=("د",">"),[42]=("\\","|"),[50]=("ذ","ّ")
        }));

    private static KeyboardMapping CreateUkrainian() => new(
        "ukrainian", "Ukrainian", new[] { "0422", "ukrainian", "uk-", ".uk" },
        false, true,
        KeyCodeMap.TranslateKeyMap(new Dictionary<ushort, (string, string)>
        {
            // This table matches Russian on most keys and differs only at codes 1, 39, 30, 42 and
            // 50, such as "і" in place of "ы" at code 1. Text that avoids those letters can
            // therefore cover both sets equally, leaving DetectSource to break the tie.
            [18]=("1","!"),[19]=("2","\""),[20]=("3","№"),[21]=("4",";"),[23]=("5","%"),[22]=("6",":"),
            [26]=("7","?"),[28]=("8","*"),[25]=("9","("),[29]=("0",")"),[27]=("-","_"),[24]=("=","+"),
            [12]=("й","Й"),[13]=("ц","Ц"),[14]=("у","У"),[15]=("к","К"),[17]=("е","Е"),[16]=("н","Н"),
            [32]=("г","Г"),[34]=("ш","Ш"),[31]=("щ","Щ"),[35]=("з","З"),
            [0]=("ф","Ф"),[1]=("і","І"),[2]=("в","В"),[3]=("а","А"),[5]=("п","П"),[4]=("р","Р"),
            [38]=("о","О"),[40]=("л","Л"),[37]=("д","Д"),[41]=("ж","Ж"),[39]=("є","Є"),
            [6]=("я","Я"),[7]=("ч","Ч"),[8]=("с","С"),[9]=("м","М"),[11]=("и","И"),
            [45]=("т","Т"),[46]=("ь","Ь"),[43]=("б","Б"),[47]=("ю","Ю"),[44]=(".",","),
            [33]=("х","Х"),[30]=("ї","Ї"),[42]=("ґ","Ґ"),[50]=("'","'")
        }));
}

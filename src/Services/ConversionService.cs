/*
 * Re-types text as if the same physical keys had been pressed under another keyboard layout.
 * Convert resolves the user's layout ids to known mappings and needs at least two. It asks the
 * shared registry to detect the source layout and choose a target. It then maps each character to
 * its key in the source and to the character that key produces in the target. Characters with no
 * key in the source or no entry in the target pass through unchanged.
 */
using Gibberish.Models;

namespace Gibberish.Services;

public class ConversionService
{
    private readonly KeyboardMappingRegistry _registry = KeyboardMappingRegistry.Instance;

    /// <summary>
    /// Typographic quotes and the Hebrew geresh and gershayim are folded to ASCII quote characters
    /// before lookup, so they find the apostrophe or quote key of the source layout. The unfolded
    /// character is what gets kept when no key is found.
    /// </summary>
    private static readonly Dictionary<char, char> CharNormalization = new()
    {
        { '׳', '\'' },
        { '״', '"' },
        { '’', '\'' },
        { '‘', '\'' },
        { '“', '"' },
        { '”', '"' },
        { '«', '"' },
        { '»', '"' },
    };

    /// <summary>
    /// Converts text between keyboard layouts.
    /// </summary>
    /// <param name="text">Text to convert.</param>
    /// <param name="layoutIds">Installed keyboard layout IDs.</param>
    /// <param name="activeLayoutId">The currently active keyboard layout ID (optional hint).</param>
    /// <param name="preferredTargetId">A preferred target layout (used during cycling).</param>
    public ConversionResult? Convert(string text, IReadOnlyList<string> layoutIds, string? activeLayoutId = null, string? preferredTargetId = null)
    {
        var mappings = ResolveMappings(layoutIds);
        // With fewer than two distinct mappings there is nothing to convert between, so null is
        // returned.
        if (mappings.Count < 2)
            return null;

        var source = _registry.DetectSource(text, mappings, activeLayoutId);
        if (source == null)
            return null;
        var target = _registry.DetermineTarget(source, mappings, activeLayoutId, preferredTargetId);
        if (target == null)
            return null;

        var convertedText = ConvertText(text, source, target);
        return new ConversionResult(convertedText, source.DisplayName, target.DisplayName, source.Id, target.Id);
    }

    public List<KeyboardMapping> ResolveMappings(IReadOnlyList<string> layoutIds)
    {
        // Several ids can resolve to the same mapping through pattern matching. The set keeps only
        // the first occurrence and preserves input order.
        var seen = new HashSet<string>();
        var result = new List<KeyboardMapping>();
        foreach (var id in layoutIds)
        {
            var m = FindMapping(id);
            if (m != null && seen.Add(m.Id)) result.Add(m);
        }
        return result;
    }

    public KeyboardMapping? FindMapping(string layoutId)
    {
        // An exact match on the lowercased id wins. Otherwise the first mapping with any pattern
        // that contains the id, or is contained in it (ignoring case), is returned. An id with no
        // match gives null.
        var lower = layoutId.ToLowerInvariant();
        var match = _registry.All.FirstOrDefault(m => m.Id == lower);
        if (match != null) return match;
        return _registry.All.FirstOrDefault(m =>
            m.LayoutPatterns.Any(p =>
                lower.Contains(p, StringComparison.OrdinalIgnoreCase) ||
                p.Contains(lower, StringComparison.OrdinalIgnoreCase)));
    }

    /// <summary>
    /// Returns all display targets for cycling: source -> target1 -> target2 -> ... -> back to source.
    /// </summary>
    public List<string> GetTargetIds(KeyboardMapping source, IReadOnlyList<KeyboardMapping> candidates)
    {
        return _registry.TargetIds(source, candidates);
    }

    private static string ConvertText(string text, KeyboardMapping source, KeyboardMapping target)
    {
        // The buffer starts at the input length and doubles when full, because one key can produce
        // a multi-character string in the target.
        var chars = new char[text.Length];
        int length = 0;

        foreach (char sourceChar in text)
        {
            char lookupChar = CharNormalization.GetValueOrDefault(sourceChar, sourceChar);

            if (source.CharToKey.TryGetValue(lookupChar, out var keyInfo) &&
                target.KeyMap.TryGetValue(keyInfo.VkCode, out var info))
            {
                // The shift state recorded for the source character selects the shifted or normal
                // output of the same key in the target.
                var convertedStr = keyInfo.Shift ? info.Shift : info.Normal;
                for (int i = 0; i < convertedStr.Length; i++)
                {
                    if (length >= chars.Length) Array.Resize(ref chars, chars.Length * 2);
                    chars[length++] = convertedStr[i];
                }
            }
            else
            {
                if (length >= chars.Length) Array.Resize(ref chars, chars.Length * 2);
                chars[length++] = sourceChar;
            }
        }

        // Only the filled part of the buffer becomes the result.
        return new string(chars, 0, length);
    }
}

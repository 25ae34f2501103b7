/*
 * Holds one keyboard layout's key table and, once in the constructor, derives from it a
 * character-to-key lookup and the set of characters the layout can type.
 */
using System.Collections.Generic;

namespace Gibberish.Models;

/// <summary>
/// Pure data class mapping a keyboard layout to Windows Virtual Key codes + shift states.
/// </summary>
public class KeyboardMapping
{
    public string Id { get; }
    public string DisplayName { get; }
    public string[] LayoutPatterns { get; }
    public bool IsRTL { get; }
    public bool IsCaseSensitive { get; }

    // key[vkCode] = (normalText, shiftText)
    public Dictionary<ushort, (string Normal, string Shift)> KeyMap { get; }

    // reverse lookup: char → (vkCode, needsShift)
    public Dictionary<char, (ushort VkCode, bool Shift)> CharToKey { get; }
    public HashSet<char> CharacterSet { get; }

    public KeyboardMapping(
        string id, string displayName, string[] layoutPatterns,
        bool isRTL, bool isCaseSensitive,
        Dictionary<ushort, (string Normal, string Shift)> keyMap)
    {
        Id = id;
        DisplayName = displayName;
        LayoutPatterns = layoutPatterns;
        IsRTL = isRTL;
        IsCaseSensitive = isCaseSensitive;
        // keyMap is kept by reference, so later edits to it are not reflected in the lookups built
        // below.
        KeyMap = keyMap;

        var charToKey = new Dictionary<char, (ushort, bool)>();
        var charSet = new HashSet<char>();

        // TryAdd keeps the first entry, so the first key enumerated that produces a character
        // wins; each key's Normal text is read before its Shift text, so a character on both
        // states maps without Shift.
        foreach (var (vkCode, (normal, shift)) in keyMap)
        {
            foreach (var ch in normal)
            {
                if (!char.IsWhiteSpace(ch) && ch != '\0')
                {
                    charToKey.TryAdd(ch, (vkCode, false));
                    charSet.Add(ch);
                }
            }
            foreach (var ch in shift)
            {
                if (!char.IsWhiteSpace(ch) && ch != '\0')
                {
                    charToKey.TryAdd(ch, (vkCode, true));
                    charSet.Add(ch);
                }
            }
        }

        CharToKey = charToKey;
        CharacterSet = charSet;
    }
}

/*
 * Lists the installed Windows keyboard layouts that have a known mapping, as id, display name and
 * layout handle, in system order. Each handle's low 16 bits are formatted as four hex digits and
 * matched against every mapping's patterns. Layouts with no match are left out, and a later layout
 * that resolves to a mapping already listed is skipped.
 */
using System.Globalization;
using Gibberish.Interop;
using Gibberish.Models;

namespace Gibberish.Services;

public class KeyboardDetectionService
{
    public List<(string Id, string DisplayName, IntPtr Handle)> GetInstalledKeyboards()
    {
        var registry = KeyboardMappingRegistry.Instance;
        var result = new List<(string, string, IntPtr)>();
        var seenIds = new HashSet<string>();

        // The first call, with a zero-size buffer, gets the count; the second fills a buffer of
        // that size.
        var count = NativeMethods.GetKeyboardLayoutList(0, null);
        if (count <= 0) return result;

        var buffer = new IntPtr[count];
        NativeMethods.GetKeyboardLayoutList(count, buffer);

        foreach (var hkl in buffer)
        {
            var klid = (ushort)(hkl.ToInt64() & 0xFFFF);
            var klidHex = klid.ToString("x4", CultureInfo.InvariantCulture);

            var mapping = registry.All.FirstOrDefault(m =>
                m.LayoutPatterns.Any(p =>
                    klidHex.Contains(p, StringComparison.OrdinalIgnoreCase)));

            // The first handle found for each mapping is the one returned.
            if (mapping != null && seenIds.Add(mapping.Id))
            {
                result.Add((mapping.Id, mapping.DisplayName, hkl));
            }
        }

        return result;
    }
}

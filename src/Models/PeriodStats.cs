/*
 * Immutable totals for one period, with separate from-side and to-side count dictionaries.
 */
using System.Collections.Generic;

namespace Gibberish.Models;

public record PeriodStats(
    int TotalConversions,
    Dictionary<string, int> FromCounts,
    Dictionary<string, int> ToCounts,
    int TotalCharacters);

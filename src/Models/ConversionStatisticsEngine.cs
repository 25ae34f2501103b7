/*
 * Turns conversion records into figures for a statistics view: totals and per-language counts for
 * a period, current-versus-previous counts per translation direction, and short display strings.
 * Every window is measured back from DateTime.Now via PeriodStart, and record timestamps are
 * converted to local time before comparison. DeltaStats builds direction keys as "From→To"
 * strings, which GroupDirectionPairs and ShortDirectionLabel later split on the arrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gibberish.Models;

/// <summary>
/// Computes conversion statistics (totals, language breakdown, direction deltas)
/// from a conversion log for a given time period.
/// </summary>
public static class ConversionStatisticsEngine
{
    /// <summary>
    /// Unknown enum values fall back to the week labels, matching PeriodStart's seven-day default.
    /// </summary>
    public static string PeriodLabel(StatisticsPeriod period) => period switch
    {
        StatisticsPeriod.Today => "Today",
        StatisticsPeriod.ThisWeek => "This Week",
        StatisticsPeriod.ThisMonth => "This Month",
        StatisticsPeriod.ThisYear => "This Year",
        _ => "This Week"
    };

    public static string PreviousLabel(StatisticsPeriod period) => period switch
    {
        StatisticsPeriod.Today => "yesterday",
        StatisticsPeriod.ThisWeek => "last week",
        StatisticsPeriod.ThisMonth => "last month",
        StatisticsPeriod.ThisYear => "last year",
        _ => "last week"
    };

    public static PeriodStats Stats(IEnumerable<ConversionRecord> conversions, StatisticsPeriod period)
    {
        var now = DateTime.Now;
        var startDate = PeriodStart(now, period);
        // ToLocalTime converts Utc and Unspecified timestamps and leaves Local ones as they are,
        // so every record is compared on the same clock as DateTime.Now; no upper bound is
        // applied.
        var filtered = conversions.Where(c => c.Timestamp.ToLocalTime() >= startDate).ToList();

        var fromLangs = new Dictionary<string, int>();
        var toLangs = new Dictionary<string, int>();
        int totalChars = 0;

        foreach (var c in filtered)
        {
            // GetValueOrDefault yields 0 for an unseen language, so its first record stores 1.
            fromLangs[c.FromLanguage] = fromLangs.GetValueOrDefault(c.FromLanguage) + 1;
            toLangs[c.ToLanguage] = toLangs.GetValueOrDefault(c.ToLanguage) + 1;
            totalChars += c.CharacterCount;
        }

        return new PeriodStats(filtered.Count, fromLangs, toLangs, totalChars);
    }

    public static PeriodDelta DeltaStats(IList<ConversionRecord> conversions, StatisticsPeriod period)
    {
        var now = DateTime.Now;
        var currentStart = PeriodStart(now, period);
        var previousEnd = currentStart;
        // For Today the previous window runs from yesterday's midnight to today's; rolling periods
        // step back one more length, e.g. ThisWeek covers now−14 days up to now−7 days.
        var previousStart = period == StatisticsPeriod.Today
            ? currentStart.AddDays(-1)
            : PeriodStart(currentStart, period);

        var currentConversions = conversions.Where(c => c.Timestamp.ToLocalTime() >= currentStart).ToList();
        var previousConversions = conversions.Where(c =>
            c.Timestamp.ToLocalTime() >= previousStart && c.Timestamp.ToLocalTime() < previousEnd).ToList();

        var allDirections = new HashSet<string>();
        foreach (var c in currentConversions.Concat(previousConversions))
            allDirections.Add($"{c.FromLanguage}→{c.ToLanguage}");

        // Directions are sorted with the default string comparer; one seen only in the earlier
        // window still appears, with Current 0.
        var deltas = allDirections.OrderBy(d => d).Select(dir =>
        {
            var current = currentConversions.Count(c => $"{c.FromLanguage}→{c.ToLanguage}" == dir);
            var previous = previousConversions.Count(c => $"{c.FromLanguage}→{c.ToLanguage}" == dir);
            return new DirectionDelta { Direction = dir, Current = current, Previous = previous };
        }).ToList();

        var currentChars = currentConversions.Sum(c => c.CharacterCount);

        return new PeriodDelta
        {
            CurrentTotal = currentConversions.Count,
            PreviousTotal = previousConversions.Count,
            CurrentCharacters = currentChars,
            DirectionDeltas = deltas,
        };
    }

    /// <summary>
    /// Keeps the order of deltas and puts each direction with its still-unpaired reverse, e.g.
    /// en→ru, fr→en, ru→en gives [en→ru, ru→en] and [fr→en].
    /// </summary>
    public static List<List<DirectionDelta>> GroupDirectionPairs(List<DirectionDelta> deltas)
    {
        var used = new HashSet<string>();
        var groups = new List<List<DirectionDelta>>();

        foreach (var delta in deltas)
        {
            if (used.Contains(delta.Direction)) continue;
            var parts = delta.Direction.Split('→');
            var reverse = parts.Length == 2 ? $"{parts[1]}→{parts[0]}" : "";

            var reverseDelta = deltas.FirstOrDefault(d => d.Direction == reverse && !used.Contains(d.Direction));
            if (reverseDelta != null)
            {
                groups.Add(new List<DirectionDelta> { delta, reverseDelta });
                used.Add(delta.Direction);
                used.Add(reverseDelta.Direction);
            }
            else
            {
                groups.Add(new List<DirectionDelta> { delta });
                used.Add(delta.Direction);
            }
        }

        return groups;
    }

    /// <summary>
    /// 1500 gives "1.5K" and 999 gives "999"; the K branch formats with the current culture, the
    /// other with the invariant culture.
    /// </summary>
    public static string FormatCharCount(int n) => n >= 1000
        ? $"{n / 1000.0:F1}K"
        : n.ToString(System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// Cuts each side to two characters, e.g. "English→Russian" becomes "En→Ru"; a string that
    /// doesn't split into exactly two parts is returned unchanged.
    /// </summary>
    public static string ShortDirectionLabel(string direction)
    {
        var parts = direction.Split('→');
        if (parts.Length == 2)
        {
            string from = parts[0].Length > 2 ? parts[0][..2] : parts[0];
            string to = parts[1].Length > 2 ? parts[1][..2] : parts[1];
            return $"{from}→{to}";
        }
        return direction;
    }

    /// <summary>
    /// Only Today snaps to midnight; the other periods are rolling windows ending now, not calendar
    /// weeks, months or years.
    /// </summary>
    private static DateTime PeriodStart(DateTime from, StatisticsPeriod period) => period switch
    {
        StatisticsPeriod.Today => from.Date,
        StatisticsPeriod.ThisWeek => from.AddDays(-7),
        StatisticsPeriod.ThisMonth => from.AddMonths(-1),
        StatisticsPeriod.ThisYear => from.AddYears(-1),
        _ => from.AddDays(-7)
    };
}

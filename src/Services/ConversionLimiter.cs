/*
 * Decides whether a free-tier user may convert again today, from the settings service's count of
 * today's conversions. Pro users always pass, with int.MaxValue as their limit and 0 reported as
 * used.
 */
using Gibberish.Models;

namespace Gibberish.Services;

public static class ConversionLimiter
{
    public const int DailyFreeLimit = 20;

    public static (LimitStatus Status, int UsedToday, int DailyLimit) Check(SettingsService settingsService)
    {
        if (settingsService.Settings.IsPro)
            return (LimitStatus.Allowed, 0, int.MaxValue);

        var usedToday = settingsService.TodayConversionCount();
        // With a limit of 20, counts 0 through 19 pass, so 20 conversions fit in a day; at a count
        // of 20 the limit is reached.
        if (usedToday < DailyFreeLimit)
            return (LimitStatus.Allowed, usedToday, DailyFreeLimit);

        return (LimitStatus.LimitReached, usedToday, DailyFreeLimit);
    }
}

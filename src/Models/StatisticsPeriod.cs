/*
 * Time windows that the statistics code can report on, from today to this year.
 */
namespace Gibberish.Models;

public enum StatisticsPeriod
{
    Today = 0,
    ThisWeek = 1,
    ThisMonth = 2,
    ThisYear = 3,
}

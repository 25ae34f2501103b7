/*
 * Compares a current period with the previous one, overall and per direction.
 */
using System.Collections.Generic;

namespace Gibberish.Models;

public class PeriodDelta
{
    public int CurrentTotal { get; init; }
    public int PreviousTotal { get; init; }
    public int CurrentCharacters { get; init; }
    /// <summary>
    /// Computed on each read: totals 12 and 9 give 3, and a drop gives a negative value.
    /// </summary>
    public int Delta => CurrentTotal - PreviousTotal;
    public List<DirectionDelta> DirectionDeltas { get; init; } = [];
}

public class DirectionDelta
{
    public string Direction { get; init; } = "";
    public int Current { get; init; }
    public int Previous { get; init; }
    public int Delta => Current - Previous;
}

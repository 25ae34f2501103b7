/*
 * Two-state result saying whether an action is allowed or a limit was reached.
 */
namespace Gibberish.Services;

public enum LimitStatus
{
    Allowed = 0,
    LimitReached = 1,
}

/*
 * Names the five settings tabs, each pinned to an explicit integer value.
 */
namespace Gibberish.ViewModels;

public enum SettingsTab
{
    Home = 0,
    Settings = 1,
    License = 2,
    About = 3,
    Feedback = 4,
}

/*
 * One logged conversion; SettingsService stamps it with UTC time.
 */
using System;

namespace Gibberish.Models;

public class ConversionRecord
{
    public DateTime Timestamp { get; set; }
    public string FromLanguage { get; set; } = "";
    public string ToLanguage { get; set; } = "";
    public int CharacterCount { get; set; }
}

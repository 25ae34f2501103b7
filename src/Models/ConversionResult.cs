/*
 * Immutable outcome of a conversion: the text plus both languages and layouts.
 */
using Gibberish.Interop;

namespace Gibberish.Models;

public record ConversionResult(
    string ConvertedText,
    string FromLanguage,
    string ToLanguage,
    string FromLayoutId,
    string ToLayoutId);

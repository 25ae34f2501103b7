/*
 * Tests of text conversion in ConversionService and of how KeyboardMappingRegistry picks a source
 * table from the text and a target from the candidates, the active layout id and a preferred id.
 * The registry is one shared instance, and Mapping fetches a table from it by id.
 */
using Gibberish.Services;
using Xunit;

namespace Gibberish.Tests;

public class ConversionTests
{
    private readonly ConversionService _service = new();
    private static KeyboardMappingRegistry Registry => KeyboardMappingRegistry.Instance;
    /// <summary>
    /// Single throws on a missing or repeated id, so a wrong id fails the test at once.
    /// </summary>
    private static Models.KeyboardMapping Mapping(string id) => Registry.All.Single(m => m.Id == id);

    [Fact]
    public void Text_typed_on_the_US_keys_comes_back_in_the_other_layout()
    {
        var result = _service.Convert("Ghbdtn vbh", ["english", "russian"]);

        Assert.NotNull(result);
        Assert.Equal("Привет мир", result.ConvertedText);
        Assert.Equal(("English", "Russian", "english", "russian"),
            (result.FromLanguage, result.ToLanguage, result.FromLayoutId, result.ToLayoutId));
    }

    [Fact]
    public void A_cycle_step_picks_the_preferred_target_among_the_other_layouts()
    {
        string[] layouts = ["english", "russian", "hebrew"];

        // The preferred hebrew wins over the first other layout. GetTargetIds lists every layout
        // but the source, in the order given.
        var result = _service.Convert("ghbdtn", layouts, preferredTargetId: "hebrew");

        Assert.Equal("עינגאמ", result!.ConvertedText);
        Assert.Equal("hebrew", result.ToLayoutId);
        var mappings = _service.ResolveMappings(layouts);
        Assert.Equal(["russian", "hebrew"], _service.GetTargetIds(mappings[0], mappings));
    }

    [Fact]
    public void Text_typed_on_an_added_layout_converts_to_another()
    {
        var result = _service.Convert("شسیب ګ", ["english", "pashto"]);

        Assert.Equal(("asdf '", "Pashto"), (result!.ConvertedText, result.FromLanguage));
        // Each key keeps its own characters: x and Shift+x, c's Shift and Shift+z on Persian, and
        // the schwa on Azerbaijani.
        Assert.Equal("xXCZ", _service.Convert("طٓژك", ["english", "persian"])!.ConvertedText);
        result = _service.Convert("Bəli", ["english", "azerbaijani"]);
        Assert.Equal(("B'li", "Azerbaijani"), (result!.ConvertedText, result.FromLanguage));
    }

    [Fact]
    public void Nothing_to_convert_gives_null()
    {
        // Whitespace-only text and a list holding an unknown id both give null.
        Assert.Null(_service.Convert("  \t ", ["english", "russian"]));
        Assert.Null(_service.Convert("ghbdtn", ["english", "klingon"]));
    }

    [Fact]
    public void A_tie_between_layouts_is_broken_by_the_active_layout()
    {
        var russian = Mapping("russian");
        var ukrainian = Mapping("ukrainian");

        // Every letter of this word stands in both tables.
        Assert.Same(ukrainian, Registry.DetectSource("привет", [russian, ukrainian], "0422"));
        // Once an active id is given, list order does not decide: "0422" picks ukrainian and
        // "0419" picks russian even when listed second. Without one, the first candidate wins the
        // tie.
        Assert.Same(russian, Registry.DetectSource("привет", [ukrainian, russian], "0419"));
        Assert.Same(ukrainian, Registry.DetectSource("привет", [ukrainian, russian]));
        // A layout named in full is not mistaken for one whose short pattern ("us") it contains.
        Assert.Same(russian, Registry.DetectSource("123", [Mapping("english"), russian], "russian"));
        // A character found in no table still yields the active layout.
        Assert.Same(russian, Registry.DetectSource("☃", [Mapping("english"), russian], "russian"));
    }

    [Fact]
    public void At_half_coverage_or_less_only_the_active_layout_names_the_source()
    {
        Models.KeyboardMapping[] candidates = [Mapping("english"), Mapping("russian")];

        // "ab☃☃" has 2 of 4 characters in the English table, exactly half, so only the active id
        // can name a source, and without it the result is null. At 2 of 3, "ab☃" detects English
        // despite the active id.
        Assert.Same(candidates[1], Registry.DetectSource("ab☃☃", candidates, "0419"));
        Assert.Null(Registry.DetectSource("ab☃☃", candidates));
        Assert.Same(candidates[0], Registry.DetectSource("ab☃", candidates, "0419"));
    }

    [Fact]
    public void The_target_ignores_the_source_as_preferred_and_matches_the_active_layout_strictly()
    {
        var english = Mapping("english");
        Models.KeyboardMapping[] candidates = [english, Mapping("russian"), Mapping("hebrew")];

        // The preferred "english" is the source itself and is ignored, so the active id "040d"
        // picks hebrew.
        Assert.Equal("hebrew", Registry.DetermineTarget(english, candidates, "040d", "english")!.Id);
        Assert.Equal("hebrew", Registry.DetermineTarget(english, candidates, "kbd.he")!.Id);
        // "he-il" only contains the pattern "he-", so the first other layout is taken.
        Assert.Equal("russian", Registry.DetermineTarget(english, candidates, "he-il")!.Id);
        // With no candidate besides the source, there is no target.
        Assert.Null(Registry.DetermineTarget(english, [english], null));
    }

    [Fact]
    public void Every_table_translates_all_47_keys()
    {
        // Sorting both key sets makes the comparison independent of dictionary order. 47 is also
        // the number of KeyCode members.
        var keys = Mapping("english").KeyMap.Keys.Order().ToList();
        Assert.Equal(47, keys.Count);
        Assert.All(Registry.All, m => Assert.Equal(keys, m.KeyMap.Keys.Order().ToList()));
    }
}

/*
 * Checks rules that run without a scene by calling static helpers directly: resource name lookup,
 * rounding floats to text, filling multi-language strings, testing them for content, and ordering
 * events by position.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>The rules that need no scene.</summary>
public class RuleTests
{
    [Fact]
    public void ResourceNamesAreMatchedOnTheirFirstThreeLetters()
    {
        // "hungerrate" and "tir" both resolve by their opening letters, while "minneed" matches no
        // resource and so yields the COUNT_RESOURCES value.
        Assert.Equal(ResourceType.HUNGER, cResource.GetTypeFromName("hungerrate"));
        Assert.Equal(ResourceType.TIREDNESS, cResource.GetTypeFromName("tir"));
        Assert.Equal(ResourceType.COUNT_RESOURCES, cResource.GetTypeFromName("minneed"));
    }

    [Fact]
    public void RoundToWritesTheSignOnceAndPadsTheDecimals()
    {
        // The sign is written once, in front of the digits. For example, -0.26 to one place must
        // give "-0.3".
        Assert.Equal("-1.5", cFloatToString.RoundTo(-1.5f, 1));
        Assert.Equal("2.05", cFloatToString.RoundTo(2.049f, 2));
        Assert.Equal("-0.3", cFloatToString.RoundTo(-0.26f, 1));
        // An exact 0.25 rounded to one place is expected as "0.2", not "0.3".
        Assert.Equal("0.2", cFloatToString.RoundTo(0.25f, 1));
        // With zero decimals no point is written, so 2.6 gives "3".
        Assert.Equal("3", cFloatToString.RoundTo(2.6f, 0));
    }

    [Fact]
    public void FormatFillsEachLanguageAndRefusesMissingOrUnequalArrays()
    {
        // Each array holds one value per language. Placeholder i is filled from the i-th array,
        // giving one result string per language.
        Assert.Equal(new[] { "a - x", "b - y" }, cLocalizationManager.Format("{0} - {1}", new[] { "a", "b" }, new[] { "x", "y" }));
        // A null array, unequal array lengths or no arrays at all each make Format return null.
        Assert.Null(cLocalizationManager.Format("{0}", new string[][] { null }));
        Assert.Null(cLocalizationManager.Format("{0}{1}", new[] { "a", "b" }, new[] { "x" }));
        Assert.Null(cLocalizationManager.Format("{0}"));
    }

    [Fact]
    public void OneFilledLanguageCountsAsContent()
    {
        // The check is true for null or when every entry is null or empty. One filled entry makes
        // it false.
        Assert.True(cLocalizationManager.IsNullOrEmpty(null));
        Assert.True(cLocalizationManager.IsNullOrEmpty(new[] { "", null }));
        Assert.False(cLocalizationManager.IsNullOrEmpty(new[] { "", "Brot" }));
    }

    [Fact]
    public void EventsSortByWholePositions()
    {
        // Positions 30.2 and 12 must sort "a" first.
        var events = new List<EventData> { new EventData { id = "b", position = 30.2f }, new EventData { id = "a", position = 12 } };
        events.Sort(new EventComparer());
        Assert.Equal("a", events[0].id);
        // 5.1 and 5.9 must compare equal, so only the whole part of a position decides the order.
        Assert.Equal(0, new EventComparer().Compare(new EventData { position = 5.1f }, new EventData { position = 5.9f }));
    }
}

/*
 * Checks how Theme reads its settings: the shipped file through Load, single JSON objects through
 * the private From, the CountdownTo text as a local DateTime, and embedded resources found by name
 * suffix. Mistyped or null JSON values leave the defaults of a fresh new Theme in place.
 */
using System;
using System.Reflection;
using System.Text.Json;
using Xunit;

namespace Messi2026.Tests
{
    public class ThemeTests
    {
        // From is private; the tests reach it the way Load does, with a parsed root element.
        private static Theme From(string json)
        {
            // If From is renamed or made public, GetMethod returns null and every test using this
            // helper fails at Invoke.
            var from = typeof(Theme).GetMethod("From", BindingFlags.NonPublic | BindingFlags.Static)!;
            using var doc = JsonDocument.Parse(json);
            return (Theme)from.Invoke(null, new object[] { doc.RootElement })!;
        }

        [Fact]
        public void Load_ReadsTheShippedThemeFile()
        {
            // These literals mirror the shipped theme file, so they must change whenever that file
            // does.
            var t = Theme.Load();
            Assert.Equal("2026-06-11T19:00:00", t.CountdownTo);
            // Without an offset the value is read as UTC, then given in local time.
            Assert.Equal(new DateTime(2026, 6, 11, 19, 0, 0, DateTimeKind.Utc).ToLocalTime(), t.CountdownTarget);
            Assert.Equal("World Cup", t.Name);
            Assert.Equal("bottom-center", t.ClockPosition);
            Assert.Equal(0.06, t.EdgeMarginRatio);
            Assert.True(t.PlayerOverlayEnabled);
            Assert.Equal(1.03, t.KenBurnsZoom);
        }

        [Fact]
        public void From_KeepsTheDefaultForMistypedOrNullValues()
        {
            // The first five keys each carry a JSON type their property does not accept.
            var t = From("""
                {
                  "name": null, "clockColor": 5, "clockSizeRatio": "0.5", "showAmPm": 1,
                  "scrimEnabled": "false", "clockWeight": "bold", "scrimOpacity": 0.3,
                  "countdownBgEnabled": true
                }
                """);
            var d = new Theme();
            Assert.Equal(d.Name, t.Name);
            Assert.Equal(d.ClockColor, t.ClockColor);
            Assert.Equal(d.ClockSizeRatio, t.ClockSizeRatio);
            Assert.Equal(d.ShowAmPm, t.ShowAmPm);
            Assert.Equal(d.ScrimEnabled, t.ScrimEnabled);
            // Well-typed values beside them are still taken.
            Assert.Equal("bold", t.ClockWeight);
            Assert.Equal(0.3, t.ScrimOpacity);
            Assert.True(t.CountdownBgEnabled);
        }

        /// <summary>
        /// A well-typed edgeMarginRatio is used first, and bottomMarginRatio only when it is
        /// absent; in the third case both are strings, so neither is taken and 0.06 stays.
        /// </summary>
        [Theory]
        [InlineData("""{ "edgeMarginRatio": 0.1, "bottomMarginRatio": 0.2 }""", 0.1)]
        [InlineData("""{ "bottomMarginRatio": 0.2 }""", 0.2)]
        [InlineData("""{ "edgeMarginRatio": "0.1", "bottomMarginRatio": "0.2" }""", 0.06)]
        public void From_EdgeMarginRatioWinsOverBottomMarginRatio(string json, double expected)
        {
            Assert.Equal(expected, From(json).EdgeMarginRatio);
        }

        [Theory]
        [InlineData("")]
        [InlineData("next summer")]
        public void CountdownTarget_IsNullForEmptyOrUnparsableText(string text)
        {
            // Empty and unparsable text both give null instead of throwing.
            Assert.Null(new Theme { CountdownTo = text }.CountdownTarget);
        }

        [Fact]
        public void CountdownTarget_GivesAUtcInstantInLocalTime()
        {
            // The Z suffix marks UTC; comparing against ToLocalTime keeps the test valid in any
            // machine time zone.
            var target = new Theme { CountdownTo = "2026-06-11T19:00:00Z" }.CountdownTarget;
            Assert.Equal(new DateTime(2026, 6, 11, 19, 0, 0, DateTimeKind.Utc).ToLocalTime(), target);
            Assert.Equal(DateTimeKind.Local, target!.Value.Kind);
        }

        [Fact]
        public void ReadEmbeddedText_MatchesTheSuffixIgnoringCase()
        {
            // The name is matched as a case-insensitive suffix of a resource name; no match
            // returns an empty string.
            Assert.Contains("\"countdownTo\"", Theme.ReadEmbeddedText("ASSETS.Theme.JSON"));
            Assert.Equal("", Theme.ReadEmbeddedText("assets.missing.json"));
        }
    }
}

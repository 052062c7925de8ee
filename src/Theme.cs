/*
 * Loads a display theme from JSON embedded in the assembly and exposes it as init-only settings
 * that each carry a default. Load gets the text through ReadEmbeddedText, parses it with
 * JsonDocument, and passes the root to From. From builds a new Theme by reading each key through
 * the Str, Dbl and Bool helpers, which return the property's default when a key is absent or has
 * the wrong JSON kind. Computed accessors turn raw strings into a local countdown time, a WPF font
 * weight and a font family, and ParseHex converts a six-digit hex string into a Color. Each call
 * to Load reads the resource again and returns a new instance.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Windows;
using System.Windows.Media;

namespace Messi2026
{
    /// <summary>
    /// Reads the embedded assets/theme.json. Keep the JSON keys when
    /// editing the text/colors/size; every property has a fallback so a
    /// malformed file still loads.
    /// </summary>
    public sealed class Theme
    {
        public string Name { get; init; } = "World Cup";
        public string ClockColor { get; init; } = "#FFFFFF";
        public string DateColor { get; init; } = "#FFFFFF";
        public string TimeFormat { get; init; } = "h:mm";
        public string DateFormat { get; init; } = "EEEE, MMM d";

        public double ClockSizeRatio { get; init; } = 0.10;
        public double DateSizeRatio { get; init; } = 0.020;

        public string ClockPosition { get; init; } = "bottom-center";

        // Clock styling parameters.
        public string ClockFamily { get; init; } = "rounded";   // sans | serif | rounded
        public string ClockWeight { get; init; } = "light";     // ultralight | thin | light | regular | medium | semibold | bold | heavy | black
        public bool ShowAmPm { get; init; } = true;
        public double ClockKern { get; init; } = -1.0;          // negative = tight tracking
        public double DateKern { get; init; } = 6.0;            // letter-spacing

        public double EdgeMarginRatio { get; init; } = 0.06;
        public bool ScrimEnabled { get; init; } = true;
        public double ScrimHeightRatio { get; init; } = 0.40;
        public double ScrimOpacity { get; init; } = 0.65;

        public string Credit { get; init; } = "";
        public string CreditPosition { get; init; } = "bottom-right";
        public string CreditFallbackPosition { get; init; } = "under-clock";
        public double CreditSizeRatio { get; init; } = 0.012;
        public double CreditOpacity { get; init; } = 0.45;

        /// <summary>
        /// An empty or whitespace value makes CountdownTarget return null.
        /// </summary>
        public string CountdownTo { get; init; } = "";
        public string CountdownLabel { get; init; } = "WORLD CUP COUNTDOWN";
        public string CountdownPosition { get; init; } = "bottom-center";
        public double CountdownLabelSizeRatio { get; init; } = 0.013;
        public double CountdownNumberSizeRatio { get; init; } = 0.034;
        /// <summary>
        /// Empty by default, so ParseHex returns whatever fallback Color its caller supplies.
        /// </summary>
        public string CountdownTextColor { get; init; } = "";
        public bool CountdownBgEnabled { get; init; } = false;
        public string CountdownBgColor { get; init; } = "#E5B80B";
        public double CountdownBgOpacity { get; init; } = 0.92;
        public double CountdownBgPaddingX { get; init; } = 0.022;
        public double CountdownBgPaddingY { get; init; } = 0.014;
        public double CountdownBgCornerRadius { get; init; } = 0.010;

        // Player overlay — name, subtitle and fact text per slide.
        public bool PlayerOverlayEnabled { get; init; } = true;
        public string PlayerOverlayPosition { get; init; } = "top-left";
        public double PlayerNameSizeRatio { get; init; } = 0.055;
        public double PlayerSubtitleSizeRatio { get; init; } = 0.017;
        public double PlayerFactSizeRatio { get; init; } = 0.013;

        public double CycleSeconds { get; init; } = 30;
        public double CrossfadeSeconds { get; init; } = 1.5;
        public double KenBurnsZoom { get; init; } = 1.03;

        // Convenience accessors.
        public DateTime? CountdownTarget
        {
            get
            {
                if (string.IsNullOrWhiteSpace(CountdownTo)) return null;
                // RoundtripKind keeps any zone the string carries: "2026-06-11T19:00:00Z" parses
                // as UTC and is shifted to local time. A string without a zone gets Kind
                // Unspecified, which ToLocalTime treats as UTC. The null provider means the
                // current culture is used, and text that does not parse yields null.
                return DateTime.TryParse(CountdownTo, null, System.Globalization.DateTimeStyles.RoundtripKind, out var t) ? t.ToLocalTime() : null;
            }
        }

        public FontWeight WpfFontWeight
        {
            get
            {
                // Matching ignores case, so "Heavy" works like "heavy" and maps to ExtraBold. Any
                // unlisted value, including an empty one, becomes Regular.
                return ClockWeight.ToLowerInvariant() switch
                {
                    "ultralight" => FontWeights.UltraLight,
                    "thin"       => FontWeights.Thin,
                    "light"      => FontWeights.Light,
                    "regular"    => FontWeights.Regular,
                    "medium"     => FontWeights.Medium,
                    "semibold"   => FontWeights.SemiBold,
                    "bold"       => FontWeights.Bold,
                    "heavy"      => FontWeights.ExtraBold,
                    "black"      => FontWeights.Black,
                    _            => FontWeights.Regular,
                };
            }
        }

        public FontFamily ClockFontFamily
        {
            get
            {
                // The comma-separated names form a WPF fallback chain, tried in order. "sans" has
                // no branch of its own, so it shares the default chain with any unknown value.
                // Each read builds a new FontFamily.
                return ClockFamily.ToLowerInvariant() switch
                {
                    "serif"   => new FontFamily("Cambria, Georgia, Times New Roman, serif"),
                    "rounded" => new FontFamily("Segoe UI Variable, Segoe UI, Arial, sans-serif"),
                    _         => new FontFamily("Segoe UI, Arial, sans-serif"),
                };
            }
        }

        public static Theme Load()
        {
            // Matching is by suffix because manifest resource names are usually prefixed with the
            // assembly's namespace. A missing resource gives "" and therefore a default theme.
            var json = ReadEmbeddedText("assets.theme.json");
            if (string.IsNullOrWhiteSpace(json)) return new Theme();
            // Besides malformed JSON, a root that is not an object (an array, for example) makes
            // TryGetProperty throw inside From. The catch therefore covers that case and returns
            // defaults.
            try
            {
                using var doc = JsonDocument.Parse(json);
                return From(doc.RootElement);
            }
            catch
            {
                return new Theme();
            }
        }

        private static Theme From(JsonElement root)
        {
            // This instance exists only to read each property's initializer, so every default
            // stays declared in one place.
            var d = new Theme();
            // Keys are matched case-sensitively, so "ClockColor" is ignored and falls back.
            // EdgeMarginRatio is looked up in order: edgeMarginRatio, then bottomMarginRatio, then
            // the default.
            return new Theme
            {
                Name            = Str(root, "name", d.Name),
                ClockColor      = Str(root, "clockColor", d.ClockColor),
                DateColor       = Str(root, "dateColor", d.DateColor),
                TimeFormat      = Str(root, "timeFormat", d.TimeFormat),
                DateFormat      = Str(root, "dateFormat", d.DateFormat),
                ClockSizeRatio  = Dbl(root, "clockSizeRatio", d.ClockSizeRatio),
                DateSizeRatio   = Dbl(root, "dateSizeRatio", d.DateSizeRatio),
                ClockPosition   = Str(root, "clockPosition", d.ClockPosition),
                ClockFamily     = Str(root, "clockFamily", d.ClockFamily),
                ClockWeight     = Str(root, "clockWeight", d.ClockWeight),
                ShowAmPm        = Bool(root, "showAmPm", d.ShowAmPm),
                ClockKern       = Dbl(root, "clockKern", d.ClockKern),
                DateKern        = Dbl(root, "dateKern", d.DateKern),
                EdgeMarginRatio = Dbl(root, "edgeMarginRatio", Dbl(root, "bottomMarginRatio", d.EdgeMarginRatio)),
                ScrimEnabled    = Bool(root, "scrimEnabled", d.ScrimEnabled),
                ScrimHeightRatio= Dbl(root, "scrimHeightRatio", d.ScrimHeightRatio),
                ScrimOpacity    = Dbl(root, "scrimOpacity", d.ScrimOpacity),
                Credit          = Str(root, "credit", d.Credit),
                CreditPosition  = Str(root, "creditPosition", d.CreditPosition),
                CreditFallbackPosition = Str(root, "creditFallbackPosition", d.CreditFallbackPosition),
                CreditSizeRatio = Dbl(root, "creditSizeRatio", d.CreditSizeRatio),
                CreditOpacity   = Dbl(root, "creditOpacity", d.CreditOpacity),
                CountdownTo     = Str(root, "countdownTo", d.CountdownTo),
                CountdownLabel  = Str(root, "countdownLabel", d.CountdownLabel),
                CountdownPosition = Str(root, "countdownPosition", d.CountdownPosition),
                CountdownLabelSizeRatio = Dbl(root, "countdownLabelSizeRatio", d.CountdownLabelSizeRatio),
                CountdownNumberSizeRatio = Dbl(root, "countdownNumberSizeRatio", d.CountdownNumberSizeRatio),
                CountdownTextColor = Str(root, "countdownTextColor", d.CountdownTextColor),
                CountdownBgEnabled = Bool(root, "countdownBgEnabled", d.CountdownBgEnabled),
                CountdownBgColor   = Str(root, "countdownBgColor", d.CountdownBgColor),
                CountdownBgOpacity = Dbl(root, "countdownBgOpacity", d.CountdownBgOpacity),
                CountdownBgPaddingX = Dbl(root, "countdownBgPaddingX", d.CountdownBgPaddingX),
                CountdownBgPaddingY = Dbl(root, "countdownBgPaddingY", d.CountdownBgPaddingY),
                CountdownBgCornerRadius = Dbl(root, "countdownBgCornerRadius", d.CountdownBgCornerRadius),
                PlayerOverlayEnabled = Bool(root, "playerOverlayEnabled", d.PlayerOverlayEnabled),
                PlayerOverlayPosition = Str(root, "playerOverlayPosition", d.PlayerOverlayPosition),
                PlayerNameSizeRatio  = Dbl(root, "playerNameSizeRatio", d.PlayerNameSizeRatio),
                PlayerSubtitleSizeRatio = Dbl(root, "playerSubtitleSizeRatio", d.PlayerSubtitleSizeRatio),
                PlayerFactSizeRatio  = Dbl(root, "playerFactSizeRatio", d.PlayerFactSizeRatio),
                CycleSeconds    = Dbl(root, "cycleSeconds", d.CycleSeconds),
                CrossfadeSeconds= Dbl(root, "crossfadeSeconds", d.CrossfadeSeconds),
                KenBurnsZoom    = Dbl(root, "kenBurnsZoom", d.KenBurnsZoom),
            };
        }

        private static string Str(JsonElement root, string key, string fallback)
        {
            // A key that is present but holds a number, bool or null is treated as missing.
            if (!root.TryGetProperty(key, out var v) || v.ValueKind != JsonValueKind.String)
                return fallback;
            return v.GetString() ?? fallback;
        }

        /// <summary>
        /// Values are taken as-is with no range checks, so zero or negative sizes, durations and
        /// opacities pass through unchanged. A number written as a string, such as "0.1", falls
        /// back to the default.
        /// </summary>
        private static double Dbl(JsonElement root, string key, double fallback)
        {
            if (!root.TryGetProperty(key, out var v) || v.ValueKind != JsonValueKind.Number)
                return fallback;
            return v.GetDouble();
        }

        private static bool Bool(JsonElement root, string key, bool fallback)
        {
            // Only JSON true and false count. The strings "true" and "false" and the numbers 0 and
            // 1 all fall back.
            if (!root.TryGetProperty(key, out var v) || (v.ValueKind != JsonValueKind.True && v.ValueKind != JsonValueKind.False))
                return fallback;
            return v.GetBoolean();
        }

        /// <summary>
        /// The result is always opaque, because FromRgb sets alpha to 255. Example: "#E5B80B" gives
        /// rgb 0xE5B80B, so R=0xE5 (229), G=0xB8 (184) and B=0x0B (11).
        /// </summary>
        public static Color ParseHex(string hex, Color fallback)
        {
            if (string.IsNullOrWhiteSpace(hex)) return fallback;
            var h = hex.Trim();
            // Only one leading '#' is removed. A "0x" prefix is left in place and makes the hex
            // parse fail.
            if (h.StartsWith("#")) h = h[1..];
            // Exactly six digits are required, so the shorthand "#FFF" and the eight-digit
            // "#80FFFFFF" both return the fallback. Six hex digits always fit in an int, so the
            // shifts cannot overflow.
            if (h.Length != 6) return fallback;
            if (!int.TryParse(h, System.Globalization.NumberStyles.HexNumber, null, out var rgb)) return fallback;
            return Color.FromRgb((byte)((rgb >> 16) & 0xFF), (byte)((rgb >> 8) & 0xFF), (byte)(rgb & 0xFF));
        }

        /// <summary>
        /// The suffix comparison is ordinal and ignores case. The first match in
        /// GetManifestResourceNames order wins, so two resources ending in the same suffix are
        /// never merged.
        /// </summary>
        internal static string ReadEmbeddedText(string resourceSuffix)
        {
            var asm = Assembly.GetExecutingAssembly();
            foreach (var name in asm.GetManifestResourceNames())
            {
                if (name.EndsWith(resourceSuffix, StringComparison.OrdinalIgnoreCase))
                {
                    using var s = asm.GetManifestResourceStream(name);
                    // If the stream for a matching name is null, the search moves on to the next
                    // name instead of failing.
                    if (s == null) continue;
                    // StreamReader reads as UTF-8 by default and detects a byte-order mark if
                    // there is one.
                    using var r = new StreamReader(s);
                    return r.ReadToEnd();
                }
            }
            // No match returns an empty string rather than null, so callers can test it with
            // IsNullOrWhiteSpace.
            return "";
        }
    }
}

using System;

namespace Messi2026.Example
{
    // Loads the embedded theme the way a display would and prints what it would draw with.
    internal static class Program
    {
        private static void Main()
        {
            var theme = Theme.Load();
            Console.WriteLine($"Theme:     {theme.Name}");
            Console.WriteLine($"Clock:     {theme.TimeFormat} in {theme.ClockColor}, {theme.ClockPosition}");
            Console.WriteLine($"Date:      {theme.DateFormat} in {theme.DateColor}");
            Console.WriteLine(theme.CountdownTarget is DateTime target
                ? $"Countdown: {theme.CountdownLabel} to {target:yyyy-MM-dd HH:mm} local time"
                : "Countdown: none set");
            Console.WriteLine($"Slides:    {theme.CycleSeconds} s each, {theme.CrossfadeSeconds} s crossfade");
        }
    }
}

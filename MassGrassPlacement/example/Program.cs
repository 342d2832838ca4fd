using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Vectrosity;

// Starts the game: builds the "DSRV Main" scene and runs it from commands typed one a line on
// standard input, until the input ends. After each line it prints what the screen would show.
//   F1 Space Button_1 Mouse0  tap: the key, button or mouse button reads as held in the line's first
//                             frame and as released in the next (the line runs at least two frames)
//   +B  -B                    hold a key or button, let it go
//   MoveFB=1  Mouse_X=-0.5    set an axis (an underscore stands for a space)
//   120                       run that many frames of 1/60 s (1 when the line names none)
//   # ...                     a comment
static class Program
{
    static void Main()
    {
        DsrvMainScene.Register();
        DsrvMainScene.Build();
        int frame = 0;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            int frames = 1;
            var taps = new List<string>();
            foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                string token = word.Replace('_', ' ');
                if (int.TryParse(token, out int count)) frames = count;
                else if (token.Contains('='))
                    EngineHost.SetAxis(token.Split('=')[0], float.Parse(token.Split('=')[1], CultureInfo.InvariantCulture));
                else if (token.StartsWith("+")) EngineHost.Hold(token.Substring(1));
                else if (token.StartsWith("-")) EngineHost.Release(token.Substring(1));
                else { EngineHost.Hold(token); taps.Add(token); }
            }
            if (taps.Count > 0) frames = Math.Max(frames, 2);
            Console.WriteLine($"==== > {line}   (frames {frame + 1}..{frame + frames}, log lines follow)");
            EngineHost.Frames(Math.Min(frames, 1));
            foreach (var tap in taps) EngineHost.Release(tap);
            EngineHost.Frames(frames - 1);
            frame += frames;
            Console.WriteLine($"---- screen at {Time.time:0.00} s");
            foreach (var text in EngineHost.Active<GUIText>().Where(t => t.enabled))
                Console.WriteLine($"  {text.name,-8} {text.text.Replace("\n", "\n           ")}");
            foreach (var draw in EngineHost.Draws)
                Console.WriteLine($"  draw     {draw}");
            foreach (var tether in VectorLine.AutoDrawn)
                Console.WriteLine($"  line     {tether.name} {tether.points3[0]} to {tether.points3[1]}");
        }
    }
}

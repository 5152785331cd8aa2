// The host's part, not the game's: loads Menu, then plays the commands on standard input as the
// keyboard, the mouse and the screen. The run ends at the end of input or when the game quits.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Invariant culture makes float.Parse and double.Parse read a dot as the decimal point, and makes
// the 0.00 formats in Show print one, whatever the machine's locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scenes.Register();
Application.LoadLevel("Menu");
// LoadLevel only schedules the swap. Frame one builds Menu at its end and frame two sends the menu
// scripts Start, so the first command meets a ready screen.
Host.Run(2 * Host.FrameTime);
string line;
while (!Host.quit && (line = Console.ReadLine()) != null)
{
    var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (word.FirstOrDefault())
    {
        case "click":
            if (!Host.Click(word[1])) Console.WriteLine($"no button {word[1]} on the screen");
            break;
        case "key": Host.Press(Enum.Parse<KeyCode>(word[1])); break;
        case "axis": Host.Axis(word[1], float.Parse(word[2])); break;
        case "mouse":
            if (word[1] == "up") Host.MouseUp(); else Host.Mouse(float.Parse(word[1]), float.Parse(word[2]));
            break;
        // Seconds are rounded to whole 0.02 s frames, so wait 1 runs 50 frames and wait 0.01 runs
        // none.
        case "wait": Host.Run(double.Parse(word[1])); break;
        case "show": Show(); break;
        case null: break;
        default: Console.WriteLine($"unknown command: {line}"); break;
    }
}

static void Show()
{
    Console.WriteLine($"time {Time.time:0.00}  timeScale {Time.timeScale}  volume {AudioListener.volume:0.00}");
    foreach (var g in Host.Objects())
    {
        int depth = 0;
        // Each ancestor adds a level, and each level indents the line by two spaces.
        for (var p = g.transform.parent; p != null; p = p.parent) depth++;
        var text = new string(' ', 2 * depth) + g.name + (g.tag == "Untagged" ? "" : $" [{g.tag}]") + " " + g.transform.position;
        if (g.GetComponent<Text>() is Text t) text += $" \"{t.text}\"";
        if (g.GetComponent<Button>() is Button b) text += b.interactable ? " enabled" : " disabled";
        // An Image with no sprite prints an empty name.
        if (g.GetComponent<Image>() is Image i) text += " sprite " + i.sprite?.name;
        if (g.GetComponent<AudioSource>() is AudioSource a) text += $" volume {a.volume:0.0#}";
        Console.WriteLine(text);
    }
    Console.WriteLine();
}

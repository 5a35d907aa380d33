using System;
using System.Globalization;
using UnityEngine.InputSystem;

// Plays the engine's part: builds the level, then reads one command a line until the input ends,
// and after each prints what the screen shows.
var level = Level.Build();
Console.WriteLine(level.Screen());

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words is ["wait", var time] && float.TryParse(time, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
    {
        level.Wait(seconds);
    }
    else if (!(words is ["go", var place] && level.Go(place) || words is ["key", var key] && InputAction.Press("<Keyboard>/" + key)))
    {
        Console.WriteLine($"unknown command or name: {line}");
        continue;
    }
    Console.WriteLine(level.Screen());
}

// The start: plays the Unity player's part. Loads the scene, then reads standard input: a number runs that many
// frames, a button's name taps the active button of that name; after each line, one line of what the screen shows.
using System;
using UnityEngine;

GameScene.Load();
string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.Trim();
    if (line.Length == 0 || line.StartsWith("#")) continue;
    if (int.TryParse(line, out int frames)) Engine.Frames(frames);
    else if (!GameScene.Tap(line)) Console.WriteLine("no active button " + line);
    Console.WriteLine(GameScene.Describe());
}

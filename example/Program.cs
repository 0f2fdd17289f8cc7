using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts in scene 0 and reads the player's commands, one a line, until the game quits or input ends.
Scenes.Register();
SceneManager.LoadScene(0);
Player.Wait();
Console.WriteLine("Commands: " + Player.Commands);
Player.PrintScreen();
string line;
while (!Host.quit && (line = Console.ReadLine()) != null)
{
    try
    {
        Player.Do(line);
    }
    catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is NullReferenceException)
    {
        Console.WriteLine("Not now: " + line);
    }
    if (!Host.quit)
    {
        Player.PrintScreen();
    }
}

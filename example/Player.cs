/*
 * Turns each text command into a direct call on an object kept in Scenes, or into input state on
 * Host that later frames deliver, then runs frames until the game waits again. PrintScreen reads
 * back the texts, lights, particles and child objects that the scene builders made, by fixed child
 * indices, so it depends on Scenes' layout.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Turns the player's commands into the engine's input, runs frames until the game waits for the
// player again (planning, the year review or the menu), and prints the screen.
public static class Player
{
    public const string Commands = "play, quit, menu, drag N (onto the drop zone), drop N (on the table), go, space, a/d w/s q/e (camera)";

    public static void Do(string command)
    {
        // Repeated spaces are dropped. An empty line gives no words, so FirstOrDefault returns
        // null and the help text prints.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "play":
                Scenes.loader.PlayGame();
                break;
            case "quit":
                Scenes.loader.Quit();
                break;
            case "menu":
                Scenes.gameManager.ReturnToMainMenu();
                break;
            case "drag":
            case "drop":
                // N counts from 1, so "drag 3" takes child 2. A missing, non-numeric or
                // out-of-range N throws, and Program reports that as "Not now".
                Drag(Scenes.hand.transform.GetChild(int.Parse(words[1]) - 1), words[0] == "drag");
                break;
            case "go":
                Scenes.zone.EvaluateRound();
                break;
            case "space":
                Host.keys.Add(KeyCode.Space);
                Host.Frame();
                Host.keys.Clear();
                break;
            case "a": Hold("Horizontal", -1); break;
            case "d": Hold("Horizontal", 1); break;
            case "s": Hold("Vertical", -1); break;
            case "w": Hold("Vertical", 1); break;
            case "q": Hold("CamRotation", -1); break;
            case "e": Hold("CamRotation", 1); break;
            default:
                Console.WriteLine("Commands: " + Commands);
                return;
        }
        Wait();
    }

    // Runs frames until the game waits for the player
    public static void Wait()
    {
        // A scene load asked for by the command is built at the end of the first frame, and its
        // behaviours start in the second, so the phase is tested only after both.
        Host.Frame();
        Host.Frame();
        // Ends in the main menu, in planning, at the year review, or after 100000 frames, which is
        // 2000 s of game time. GameManager.Instance is read only while scene 1 is loaded.
        for (int i = 0; i < 100000 && Host.sceneIndex == 1 && GameManager.Instance.currentPhase != GameManager.RoundPhases.Planing
            && GameManager.Instance.currentPhase != GameManager.RoundPhases.EndYear; i++)
        {
            Host.Frame();
        }
        // The screen's texts are set in Update.
        Host.Frame();
    }

    // Presses on the card, drags it onto the zone's next free slot or onto the table, and lets go.
    static void Drag(Transform card, bool ontoZone)
    {
        // Host raycasts on the frame the button goes down, so the press hits the card's collider,
        // which sits at the card's own position.
        Host.mousePosition = OnScreen(card.position);
        Host.mouseButton = true;
        Host.Frame();
        Host.mousePosition = OnScreen(ontoZone ? Scenes.zone.GetTargetPosition() : card.position + new Vector3(0, 4, 0));
        Host.Frame();
        // The release reaches the card as OnMouseUp only on the next frame, which Wait runs.
        Host.mouseButton = false;
    }

    static Vector3 OnScreen(Vector3 position)
    {
        var point = Camera.main.WorldToScreenPoint(position);
        return new Vector3(point.x, point.y, 0);
    }

    // Held for a second
    static void Hold(string axis, float value)
    {
        Host.axes[axis] = value;
        for (int i = 0; i < 50; i++)
        {
            Host.Frame();
        }
        Host.axes.Clear();
    }

    public static void PrintScreen()
    {
        if (Host.sceneIndex == 0)
        {
            Console.WriteLine("== Main menu: play | quit");
            return;
        }
        Console.WriteLine($"== {Scenes.yearText.text} | season {Scenes.seasonSlider.value} | {Scenes.balanceText.text} | {Scenes.statusText.text}");
        var rain = Array.FindIndex(Scenes.rainSystems, r => r.isPlaying);
        Console.WriteLine($"Weather: sunlight {Scenes.sunLight.intensity:0.00}, {(rain < 0 ? "no rain" : Scenes.rainSystems[rain].name)}");
        foreach (var field in Scenes.fields)
        {
            var labels = field.transform.GetChild(0);
            var texts = Enumerable.Range(0, 4).Select(i => labels.GetChild(i).GetComponent<TMP_Text>().text);
            // A second child exists only once a crop model has been spawned. Its scale prints as a
            // percentage, so 0.5 shows as 50%.
            var crop = field.transform.childCount > 1 ? $" | crop grown {field.transform.GetChild(1).localScale.x:0%}" : "";
            Console.WriteLine($"{field.name}: {string.Join(" | ", texts)}{crop}");
        }
        PrintCards("Hand", Scenes.hand.transform, 0);
        // The zone's child 0 is its slot anchor, so numbering starts at child 1.
        PrintCards("Drop zone", Scenes.zone.transform, 1);
        var pivot = Scenes.cameraPivot.transform;
        Console.WriteLine($"Camera pivot: {pivot.position}, turned {pivot.eulerAngles.y:0}°");
    }

    static void PrintCards(string title, Transform cards, int first)
    {
        Console.WriteLine(title + ":");
        for (int i = first; i < cards.childCount; i++)
        {
            var card = cards.GetChild(i);
            string Text(int child) => card.GetChild(child).GetComponent<TMP_Text>().text;
            string Rank(int child) => card.GetChild(child).GetComponent<Image>().sprite.name;
            // Indices follow the card prefab: 0 is the name, 1 the description, and 3 to 5 the
            // sun, soil and water rank images.
            Console.WriteLine($"  {i + 1 - first}. {Text(0)}: {Text(1)} (sun {Rank(3)}, soil {Rank(4)}, water {Rank(5)})");
        }
    }
}

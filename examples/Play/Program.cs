/*
 * Runs the game from standard input: it registers the scene builders, loads the start menu, then
 * reads one command per line until input ends or a line says quit. The press, release, touch,
 * click and hit commands change state and then advance exactly one frame. That frame's handlers
 * see the change before Engine.Step clears the input. The frames command advances N frames and
 * show prints state; neither adds a frame, and neither does an unknown command, which prints the
 * usage.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host: loads the start menu, then runs one command a line from standard input.
Scenes.Register();
SceneManager.LoadScene(0);
string line;
while ((line = Console.ReadLine()) != null)
{
    // RemoveEmptyEntries makes a blank line give no words, so FirstOrDefault is null and the line
    // is skipped.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (words.FirstOrDefault())
    {
        case null:
            continue;
        case "quit":
            return;
        case "frames":
            Engine.Step(int.Parse(words[1]));
            continue;
        case "show":
            Show();
            continue;
        case "press":
            Input.Press(float.Parse(words[1]), float.Parse(words[2]));
            break;
        case "release":
            Input.Release();
            break;
        case "touch":
            Input.SetTouch(Enum.Parse<TouchPhase>(words[1], true), float.Parse(words[2]), float.Parse(words[3]));
            break;
        case "click":
            // The last word is the method and the words between form the path, so names with
            // spaces work: "click Canvas/ToolsBtns/Dj1 UpdateProp" finds that object and sends
            // UpdateProp.
            GameObject.Find(string.Join(" ", words[1..^1])).SendMessage(words[^1]);
            break;
        case "hit":
            Physics.Contact(Named(words[1]), Named(words[2]));
            break;
        default:
            Console.WriteLine("commands: frames N, press X Y, release, touch PHASE X Y, click PATH METHOD, hit A B, show, quit");
            continue;
    }
    Engine.Step(1);
}

// A number names the cube with that ID.
static GameObject Named(string name) => int.TryParse(name, out int id)
    ? Engine.Objects.First(o => o.GetComponent<CuteBox>()?.ID == id)
    : GameObject.Find(name);

static void Show()
{
    foreach (GameObject obj in Engine.Objects.Where(o => o.activeInHierarchy))
    {
        Text text = obj.GetComponent<Text>();
        if (text != null)
        {
            Console.WriteLine($"{obj.Path}: {text.text}");
        }
        CuteBox cube = obj.GetComponent<CuteBox>();
        // ID 0 is skipped, which leaves out the template cube the game scene builds.
        if (cube != null && cube.ID > 0)
        {
            Console.WriteLine($"cube {cube.ID}: number {cube.Num}, texture {obj.GetComponent<Renderer>().material.mainTexture.name}, velocity {obj.GetComponent<Rigidbody>().velocity}");
        }
        RectTransform rect = obj.GetComponent<RectTransform>();
        if (rect != null && rect.localRotation.z != 0)
        {
            // 2·atan2(z, w) is the turn about z: Euler(0, 0, 90) has z = w ≈ 0.707, so atan2 gives
            // 45° and the line prints 90°.
            Console.WriteLine($"{obj.Path}: turned {2 * MathF.Atan2(rect.localRotation.z, rect.localRotation.w) * 180 / MathF.PI:0.#}°");
        }
    }
    GameManager game = GameManager.GetInstance();
    if (game)
    {
        UserManager user = UserManager.Instance;
        Console.WriteLine($"score {game.score} (best {user.MaxScore}), level {game.level}, chain {game.keepMerge} (longest {game.MaxKeepMerge}, best {user.keepMergeMaxCount}), status {(GameStatus)user.GameStatus}, props {user.Prop01}/{user.Prop02}");
    }
    Console.WriteLine("GUI: " + string.Join(" | ", GUI.Drawn));
}

// The host's part: loads "MainMenu", then turns each typed command into input, contacts or clicks,
// runs one frame and prints one line of what the screen shows, until input ends or the game quits.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    public static void Main()
    {
        bool quit = false;
        // Main's loop tests this flag before reading each line, so a command that quits ends the
        // program without waiting for more input.
        Application.quitting += () => quit = true;
        Start("MainMenu");
        // Engine.Start only builds the scene, so one frame is stepped first: Awake and Start run
        // and the first screen line shows the started scene.
        Engine.Step();
        Console.WriteLine(Screen());
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Command(line));
        }
    }

    public static void Start(string scene)
    {
        Engine.scenes = Scenes.Build;
        Engine.Start(scene);
    }

    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait":
                // The loop runs one frame fewer than the wait, because the Step after the switch
                // adds the last one; "wait 1" gives Math.Round(1 / 0.02) = 50, so 49 frames here
                // and 50 in all, while "wait 0" still runs that one final frame.
                for (int frame = 1; frame < Math.Round(Number(words[1]) / Time.deltaTime); frame++)
                {
                    Engine.Step();
                }
                break;
            case "touch":
            case "release":
                // The touch stays held across frames until a "release" command.
                Input.touching = words[0] == "touch";
                break;
            case "tilt":
                // Only x is tilted; y and z of the acceleration are set to 0.
                Input.acceleration = new Vector3(Number(words[1]), 0f);
                break;
            case "hit":
                // The count defaults to 1 and all contacts are sent with no frame between them;
                // each round searches again, so an object deactivated by one contact is skipped
                // and the next active one with that tag is hit.
                for (int count = words.Length > 3 ? int.Parse(words[3]) : 1; count > 0; count--)
                {
                    GameObject first = Active().FirstOrDefault(gameObject => gameObject.tag == words[1]);
                    GameObject second = Active().FirstOrDefault(gameObject => gameObject.tag == words[2]);
                    if (first == null || second == null)
                    {
                        // Returns without stepping a frame, but contacts already sent in earlier
                        // rounds stay in effect.
                        return "nothing active is tagged " + (first == null ? words[1] : words[2]);
                    }
                    Engine.Contact(first, second);
                }
                break;
            case "click":
                // SendMessage is given no value, so the named method is called with no argument,
                // or with null if it takes one.
                GameObject target = Active().FirstOrDefault(gameObject => gameObject.name == words[1]);
                if (target == null)
                {
                    return "nothing active is named " + words[1];
                }
                target.SendMessage(words[2]);
                break;
            default:
                // An empty or unknown line only gets this help text and does not advance the game.
                return "commands: wait SECONDS, touch, release, tilt X, hit TAG TAG [N], click OBJECT METHOD";
        }
        // Every recognised command that finds its objects ends with exactly one frame and then
        // reports the screen.
        Engine.Step();
        return Screen();
    }

    // Active objects with a Text, Image, Button, Collider2D or Animator, then the ship's x.
    public static string Screen()
    {
        // Equal descriptions are merged in order of first appearance, so three identical active
        // Life images print as "Life x3"; objects with none of the five components are left out.
        var shown = Active().Where(gameObject => gameObject.GetComponent<Text>() != null || gameObject.GetComponent<Image>() != null
            || gameObject.GetComponent<Button>() != null || gameObject.GetComponent<Collider2D>() != null || gameObject.GetComponent<Animator>() != null)
            .Select(Describe).GroupBy(item => item).Select(group => group.Count() > 1 ? group.Key + " x" + group.Count() : group.Key).ToList();
        PlayerController player = Object.FindObjectOfType<PlayerController>();
        if (player != null)
        {
            // The ship's x is printed with two decimals in invariant culture, so the line reads
            // the same on every locale, for example "ship x=0.00".
            shown.Add("ship x=" + player.transform.position.x.ToString("0.00", CultureInfo.InvariantCulture));
        }
        return string.Join(" | ", shown);
    }

    static string Describe(GameObject gameObject)
    {
        string item = gameObject.name;
        if (gameObject.GetComponent<Text>() is Text text)
        {
            // Newlines are written as \n so the whole screen stays on one line; a null text prints
            // as Name "".
            item += " \"" + text.text?.Replace("\n", "\\n") + "\"";
        }
        // A fill is printed only when it is below 1, for example a half-filled bar gives
        // "HealthBar 0.50".
        if (gameObject.GetComponent<Image>() is Image image && image.fillAmount < 1f)
        {
            item += " " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        }
        // Only buttons that are not interactable are marked, so an unlocked button prints its name
        // alone.
        if (gameObject.GetComponent<Button>() is Button button && !button.interactable)
        {
            item += " locked";
        }
        return item;
    }

    static System.Collections.Generic.IEnumerable<GameObject> Active()
    {
        // Every GameObject has a Transform, so this yields each active object once, in creation
        // order.
        return Object.FindObjectsOfType<Transform>().Select(transform => transform.gameObject);
    }

    static float Number(string word)
    {
        // Numbers are read in invariant culture, so "0.5" always uses a dot; a non-number throws
        // FormatException, and a missing argument throws IndexOutOfRangeException from the
        // caller's words[1].
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}

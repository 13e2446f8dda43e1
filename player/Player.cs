// The host that loads the game's scene and plays it from typed commands, one a line from standard
// input (`#` starts a comment); the engine it stands in for is not in the repository.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Prime31;
using UnityEngine;

internal sealed class Player
{
    /// <summary>
    /// Each frame the player runs advances time by 1/60 s, so `wait 2` runs 120 frames and a `key`
    /// is held for exactly one frame.
    /// </summary>
    const int framesPerSecond = 60;

    /// <summary>
    /// The exact colours `show` names; any other sprite colour prints as hex without alpha, so
    /// (128, 0, 0) shows as #800000.
    /// </summary>
    static readonly Dictionary<Color32, string> colourNames = new Dictionary<Color32, string>
    {
        { Color.white, "white" }, { new Color32(255, 255, 0, 255), "yellow" }, { Color.green, "green" },
        { Color.blue, "blue" }, { Color.magenta, "purple" }, { Color.red, "red" },
        { new Color32(255, 165, 0, 255), "orange" }, { Color.black, "black" },
    };

    /// <summary>
    /// Built by its field initializer before the constructor body runs, so every object already
    /// exists, inactive and filled, when Load runs.
    /// </summary>
    internal readonly Scene Scene = new Scene();

    internal Player()
    {
        Scene.Load();
    }

    static void Main()
    {
        // Output that passes no culture, such as a sound's pitch, then prints 1.5 and not 1,5 on
        // any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var player = new Player();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                // A false result means the game asked to quit, so no further line is read; end of
                // input ends the loop the same way.
                if (!player.Run(line))
                    return;
            }
            catch (FormatException e)
            {
                // An unreadable command prints its reason and the next line runs; any other
                // exception ends the program.
                Console.WriteLine(e.Message);
            }
        }
    }

    // Runs one command; false once the player has quit. A command it cannot read throws a
    // FormatException that says why.
    internal bool Run(string line)
    {
        // Text after the first '#' is dropped and runs of spaces collapse, so "wait  2 # pause"
        // gives ["wait", "2"].
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        Console.WriteLine("> " + string.Join(" ", words));
        // Fails only when a command reaches for a word that is absent; extra words are ignored.
        string Word(int index) => index < words.Length ? words[index] : throw new FormatException("missing a word: " + line);
        switch (words[0])
        {
            case "click":
                // Only public instance methods declared on ButtonMethods itself count as buttons,
                // so inherited ones such as StartCoroutine cannot be clicked.
                if (typeof(ButtonMethods).GetMethod(Word(1), BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) == null)
                    throw new FormatException("no button " + Word(1));
                Scene.Find("UI").SendMessage(Word(1));
                break;
            case "press":
                // No frame runs here, so nothing reacts to the press until a later `wait` or
                // `key`.
                Engine.SetPointer(Number(Word(1)), Number(Word(2)), true);
                break;
            case "release":
                Engine.SetPointer(Input.mousePosition.x, Input.mousePosition.y, false);
                break;
            case "key":
                if (!Enum.TryParse(Word(1), out KeyCode key))
                    throw new FormatException("no key " + Word(1));
                Engine.SetKey(key, true);
                Engine.Frame(1f / framesPerSecond);
                Engine.SetKey(key, false);
                break;
            case "wait":
                // Seconds are rounded to whole frames: `wait 0.01` is 0.6 frames, so one frame
                // runs.
                for (int i = 0; i < Math.Round(Number(Word(1)) * framesPerSecond); i++)
                    Engine.Frame(1f / framesPerSecond);
                break;
            case "enter":
                Enter(Find(Word(1)), Find(Word(2)));
                break;
            case "hit":
                Find(Word(1)).SendMessage("OnCollisionEnter2D", new Collision2D(new Vector2(0, Number(Word(2)))));
                break;
            case "fall":
                Fall(Find(Word(1)));
                break;
            case "tap":
                if (Word(1) != "banner")
                    throw new FormatException("only the banner can be tapped");
                Device.TapBanner();
                break;
            case "show":
                Show();
                break;
            default:
                throw new FormatException("unknown command: " + line);
        }
        // Checked only after the whole command, so a quit during a `wait` still lets its remaining
        // frames run.
        return !Engine.QuitRequested;
    }

    static float Number(string word)
    {
        // Invariant parsing with no group separators: "1.5" is read, "1,5" is not a number.
        if (!float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float number))
            throw new FormatException("not a number: " + word);
        return number;
    }

    GameObject Find(string name)
    {
        // Only objects listed by the scene can be named; a missing one is a command error rather
        // than null.
        return Scene.Find(name) ?? throw new FormatException("no object " + name);
    }

    // As the physics reports it: a zone always, a ball only while the cup's ball trigger is on.
    static void Enter(GameObject cup, GameObject other)
    {
        // An object with no Rigidbody2D, such as a zone, counts as not held; the message carries
        // the other object's first Collider2D.
        if (cup.GetComponent<CupBehaviour>() == null || !cup.activeSelf || !other.activeSelf || other.GetComponent<Rigidbody2D>()?.isKinematic == true)
            Console.WriteLine(other.name + " does not reach " + cup.name);
        else if (other.GetComponent<BallBehaviour>() != null && !cup.GetComponent<EdgeCollider2D>().enabled)
            Console.WriteLine(other.name + " passes " + cup.name + ": its ball trigger is off");
        else
            cup.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
    }

    // Gravity carries a ball below the view, unless it is held.
    static void Fall(GameObject ball)
    {
        if (!ball.activeSelf || ball.GetComponent<Rigidbody2D>().isKinematic)
        {
            Console.WriteLine(ball.name + " is held and does not fall");
            return;
        }
        // The camera at y 0 with orthographic size 5 sees y from -5 to 5, so -6 is just below the
        // view.
        ball.transform.position = new Vector3(ball.transform.position.x, -6, 0);
    }

    void Show()
    {
        foreach (GameObject go in Scene.Objects)
        {
            var seen = new List<string> { go.activeSelf ? "active" : "inactive" };
            if (go.GetComponent<UILabel>() is UILabel label)
                seen.Add("\"" + label.text + "\"");
            if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sprite)
            {
                Color32 colour = sprite.color;
                seen.Add(colourNames.TryGetValue(colour, out string colourName) ? colourName : $"#{colour.r:X2}{colour.g:X2}{colour.b:X2}");
                Vector3 position = go.transform.position;
                // At most two decimals with trailing zeros dropped: -2 prints as -2 and 2.333 as
                // 2.33.
                seen.Add(string.Format(CultureInfo.InvariantCulture, "at ({0:0.##}, {1:0.##})", position.x, position.y));
            }
            if (go.GetComponent<Rigidbody2D>() is Rigidbody2D body)
                seen.Add(body.isKinematic ? "held" : body.angularVelocity != 0 ? "falling, spinning" : "falling");
            if (go.GetComponent<Animation>() is Animation animation)
                seen.Add(string.Format(CultureInfo.InvariantCulture, "{0} x{1:0.##}", animation.clip.name, animation[animation.clip.name].speed));
            if (go.GetComponent<EdgeCollider2D>() is EdgeCollider2D trigger)
                seen.Add("ball trigger " + (trigger.enabled ? "on" : "off"));
            Console.WriteLine(go.name + ": " + string.Join(", ", seen));
        }
        Console.WriteLine("time scale " + Time.timeScale.ToString("0.##", CultureInfo.InvariantCulture));
    }
}

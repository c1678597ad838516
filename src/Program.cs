/*
 * Drives the game from standard input. Main builds the scene once, then passes each line to Run
 * until input ends or a quit is requested. Run turns the words of a line into one action: it calls
 * a UIController method by reflection, presses a key for one frame, advances frames, sends a pause
 * message, prints the screen, or sets the quit flag. Host.QuitRequested is the state they share:
 * the wait loop stops on it, and Run sends OnApplicationQuit once it is set. Show reads public
 * UIController fields and the controllers' Instance singletons and prints one fact per line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.UI;

// The start: builds the scene, then runs frames and reads commands, one a line, that stand for taps and keys
public static class Program
{
    public static void Main()
    {
        Scene.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // When Run returns false it has already sent OnApplicationQuit, so returning here
            // keeps the quit message below from being sent a second time.
            if (!Run(line)) return;
        }
        // Reached only when input ends without a quit command, so the game still gets its quit
        // message.
        Host.Send("OnApplicationQuit");
    }

    // One command; false, once OnApplicationQuit is sent, when the game ends
    public static bool Run(string line)
    {
        // RemoveEmptyEntries makes repeated spaces harmless. A blank line gives an empty array,
        // FirstOrDefault then gives null, and the null case ignores it.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "tap":
                // A button of the game calls UIController's public method of that name
                MethodInfo button = typeof(UIController).GetMethod(words.Length > 1 ? words[1] : string.Empty);
                // The method's parameter count must equal the words after its name. "tap
                // OnClickShareGame 1" has three words, so it needs a method with one parameter; a
                // wrong count prints the no-button line.
                if (button == null || button.GetParameters().Length != words.Length - 2)
                {
                    Console.WriteLine("no button " + string.Join(" ", words.Skip(1)));
                    break;
                }
                try
                {
                    // Only words[2] is passed, parsed with int.Parse, so a word that is not a
                    // number throws a FormatException that is not caught here.
                    button.Invoke(UIController.Instance, words.Length > 2 ? new object[] { int.Parse(words[2]) } : null);
                }
                catch (TargetInvocationException e)
                {
                    // Rethrows the method's own exception with its original stack trace, so
                    // callers see the game's exception instead of the reflection wrapper.
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                break;
            // Enum.TryParse is case-sensitive here, so "escape" fails the guard and falls through
            // to the help line. Exactly one frame runs after the press, so the key is seen in that
            // frame.
            case "key" when words.Length > 1 && Enum.TryParse(words[1], out KeyCode key):
                Host.Press(key);
                Host.Frame();
                break;
            // Invariant culture makes "0.5" parse with a dot on any system locale.
            case "wait" when words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                // The frame count is the rounded number of frame times in the wait. With a frame
                // time of 0.02 s, "wait 0.5" runs 25 frames, while "wait 0.01" gives 0.5, which
                // Math.Round takes to 0, so no frame runs. A quit raised during any frame ends the
                // loop early.
                for (int frames = (int)Math.Round(seconds / Time.deltaTime); frames > 0 && !Host.QuitRequested; frames--)
                {
                    Host.Frame();
                }
                break;
            case "background":
            case "foreground":
                // "background" sends true and "foreground" sends false; no frame runs.
                Host.Send("OnApplicationPause", words[0] == "background");
                break;
            case "show":
                Show();
                break;
            case "quit":
                Host.QuitRequested = true;
                break;
            case null:
                break;
            default:
                Console.WriteLine("commands: tap NAME [number], key Escape, wait SECONDS, background, foreground, show, quit");
                break;
        }
        // Checked after every command, so a quit raised inside a tap or a frame ends the game just
        // as the quit command does.
        if (Host.QuitRequested)
        {
            Host.Send("OnApplicationQuit");
        }
        return !Host.QuitRequested;
    }

    // The screen in words, a line each
    private static void Show()
    {
        GameController game = GameController.Instance;
        // Prints the name of the first public GameStatus field whose value equals the int status,
        // or the number itself when no field matches.
        Console.WriteLine("status " + (typeof(GameStatus).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == game.GameStatus)?.Name ?? game.GameStatus.ToString()));
        Console.WriteLine("score " + game.Score);
        // RectTransform fields are listed by their GameObject, so both kinds of panel field appear
        // under one "panels" line, and only the active ones.
        IEnumerable<KeyValuePair<string, GameObject>> panels = Fields<GameObject>().Concat(Fields<RectTransform>().Select(p => new KeyValuePair<string, GameObject>(p.Key, p.Value.gameObject)));
        Console.WriteLine("panels " + string.Join(" ", panels.Where(p => p.Value.activeInHierarchy).Select(p => p.Key)));
        // Texts that are hidden, disabled or empty are left out. A missing "text" line therefore
        // means the text is not on screen.
        foreach (KeyValuePair<string, Text> text in Fields<Text>().Where(p => p.Value.isActiveAndEnabled && p.Value.text != string.Empty))
        {
            Console.WriteLine("text " + text.Key + " = " + text.Value.text);
        }
        Console.WriteLine("bunny " + Position(BunnyController.Instance.gameObject) + " direction " + BunnyController.Instance.Direction);
        // The rose comes first, then carrots, then bulls. Only active pieces are printed, each
        // under its tag in lower case.
        foreach (GameObject piece in new[] { RoseController.Instance.gameObject }.Concat(game.Carrots).Concat(game.Bulls).Where(p => p.activeInHierarchy))
        {
            Console.WriteLine(piece.tag.ToLower() + " " + Position(piece));
        }
        foreach (AudioSource music in MusicController.Instance.musicSources.Where(s => s.isPlaying))
        {
            Console.WriteLine("music " + music.gameObject.name);
        }
    }

    private static string Position(GameObject gameObject)
    {
        // Invariant culture keeps the decimal point a dot, with up to two decimals: 3.14159 prints
        // as "3.14" and 3 as "3".
        return FormattableString.Invariant($"{gameObject.transform.position.x:0.##} {gameObject.transform.position.y:0.##}");
    }

    // UIController's fields of that type, an array's by index
    private static IEnumerable<KeyValuePair<string, T>> Fields<T>()
    {
        // Only fields declared on UIController itself are read. A null value matches neither
        // pattern below and is skipped.
        foreach (FieldInfo field in typeof(UIController).GetFields().Where(f => f.DeclaringType == typeof(UIController)))
        {
            object value = field.GetValue(UIController.Instance);
            if (value is T one) yield return new KeyValuePair<string, T>(field.Name, one);
            if (value is T[] many)
            {
                // Array elements are named with their index, such as "bestScoreTexts[0]", which is
                // the name the tests match on.
                for (int i = 0; i < many.Length; i++) yield return new KeyValuePair<string, T>(field.Name + "[" + i + "]", many[i]);
            }
        }
    }
}

/*
 * Drives the game from text. Main builds the scene through PlayerLoop, then reads one command per
 * line until the input ends or the game asks to quit. The commands come from a file named by the
 * first argument, or else from standard input. Run maps each command onto simulated frames,
 * touches, key presses, UI listener calls or typed text. Most commands then let one frame pass so
 * their effects show before the next line. Target finds UI objects by name or by label text for
 * the click, submit and type commands.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scripts.Model;
using UnityEngine;

namespace Example
{
    // Does Unity's part: loads the scene, runs the player loop and takes typed commands, one a line.
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            // Saves go under an Alchemia folder in local application data. DoNotVerify returns the
            // path even if that folder does not exist yet.
            Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Alchemia");
            PlayerLoop.LoadScene(Scene.Build);
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string line;
            // Blank lines are skipped. Other lines are trimmed and echoed with a "> " prefix, so
            // the output reads as a transcript.
            while (!Application.quitRequested && (line = input.ReadLine()) != null)
            {
                if (line.Trim().Length > 0)
                {
                    Console.WriteLine("> " + line.Trim());
                    Run(line.Trim());
                }
            }
        }

        private static void Run(string line)
        {
            // Every command needs at least as many words as its case reads. rest keeps the text
            // after the command word, for names that contain spaces.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string rest = line.Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "wait":
                    // Seconds become frames at 60 per second, so "wait 0.5" runs 30 frames.
                    Frames((int)Math.Round(Number(words[1]) * 60));
                    return;
                case "click":
                    Listen(rest, l => l.onClick);
                    break;
                case "submit":
                    // A target whose UIInput is disabled yields no submit handler, so it is
                    // reported as having nothing to press.
                    Listen(rest, l => l.GetComponent<UIInput>() is UIInput input && !input.enabled ? null : l.onSubmit);
                    break;
                case "type":
                    // The first word after "type" names the field and everything after it is the
                    // text, so "type Name hello world" types "hello world".
                    Type(words[1], rest.Substring(words[1].Length).Trim());
                    break;
                case "touch":
                    // A tap is a Began touch then an Ended touch at the same point, each followed
                    // by its own frame.
                    Touch(TouchPhase.Began, words[1], words[2]);
                    Touch(TouchPhase.Ended, words[1], words[2]);
                    return;
                case "drag":
                    // A drag begins at the first point, then moves to and ends at the second
                    // point, three frames in all.
                    Touch(TouchPhase.Began, words[1], words[2]);
                    Touch(TouchPhase.Moved, words[3], words[4]);
                    Touch(TouchPhase.Ended, words[3], words[4]);
                    return;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    break;
                case "send":
                    // Words from the fourth on are rejoined with single spaces as the message
                    // argument; with only three words the argument is null.
                    Scene.Find(words[1]).SendMessage(words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                    break;
                case "show":
                    ScreenText.Show();
                    return;
                case "quit":
                    Application.Quit();
                    return;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    return;
            }
            // Only click, submit, type, key and send reach this extra frame; every other case
            // returns earlier.
            Frames(1);
        }

        private static float Number(string text)
        {
            // Invariant culture makes "0.5" parse the same whatever the machine's locale.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static void Frames(int count)
        {
            // Stops early once a quit is requested, so a long wait cannot run past it.
            for (int i = 0; i < count && !Application.quitRequested; i++)
            {
                PlayerLoop.Frame();
            }
        }

        private static void Touch(TouchPhase phase, string x, string y)
        {
            Input.SetTouch(new Vector2(Number(x), Number(y)), phase);
            Frames(1);
        }

        /// <summary>
        /// Looks only at objects active in the hierarchy that carry T. An exact object name wins;
        /// otherwise the first object whose own or child UILabel reads exactly name is taken. So
        /// "click Play" matches an object named Play or a button labelled Play. Returns null if
        /// neither matches.
        /// </summary>
        private static GameObject Target<T>(string name) where T : class
        {
            GameObject[] candidates = PlayerLoop.Objects.Where(go => go.activeInHierarchy && go.GetComponent<T>() != null).ToArray();
            return candidates.FirstOrDefault(go => go.name == name)
                   ?? candidates.FirstOrDefault(go => go.GetComponentsInChildren<UILabel>().Any(label => label.text == name));
        }

        private static void Listen(string name, Func<UIEventListener, UIEventListener.VoidDelegate> handler)
        {
            GameObject target = Target<UIEventListener>(name);
            // handler picks which delegate to call. A missing target or an unset delegate is
            // reported instead of invoked.
            UIEventListener.VoidDelegate action = target == null ? null : handler(target.GetComponent<UIEventListener>());
            if (action == null)
            {
                Console.WriteLine("Nothing to press: " + name);
                return;
            }
            action(target);
        }

        private static void Type(string name, string text)
        {
            GameObject target = Target<UIInput>(name);
            UIInput input = target == null ? null : target.GetComponent<UIInput>();
            if (input == null || !input.enabled)
            {
                Console.WriteLine("Nothing to type in: " + name);
                return;
            }
            foreach (char c in text)
            {
                // Each character goes through onValidate when it is set, with the current text and
                // its end as the position. A returned 0 drops the character; any other value is
                // appended in its place.
                char added = input.onValidate == null ? c : input.onValidate(input.value, input.value.Length, c);
                if (added != 0)
                {
                    input.value += added;
                }
            }
        }
    }
}

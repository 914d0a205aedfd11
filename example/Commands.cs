/*
 * Interprets one text command per line and drives the game through Host: waiting, key presses,
 * simulated swipes and drags, SendMessage calls, edits to UI values, forced contacts between
 * colliders, pause and resume, a dump of the visible UI, and quitting. Execute splits the line
 * into words and dispatches on the first one. The helpers resolve objects by name (Find takes the
 * active object with that name, Nearest takes the one closest to the player) and follow each
 * action with Host.Frame so the game processes it. Exceptions from a command are printed rather
 * than rethrown, so a bad line does not stop the run.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The commands of standard input (PLAN.md "The example's commands"), one line each.
    public static class Commands
    {
        /// <summary>
        /// Numbers are parsed with the invariant culture, so "0.5" means one half whatever the
        /// machine's locale.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // Runs one command line; false once the game is to end.
        public static bool Execute(string line)
        {
            // A null separator array splits on any whitespace, and RemoveEmptyEntries collapses
            // runs of spaces or tabs.
            var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped; returning true keeps the input
            // loop going.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return true;
            }
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    // A missing argument raises IndexOutOfRangeException, which the catch below
                    // reports like any other error.
                    case "wait": Host.Run(float.Parse(words[1], Inv)); break;
                    // The key name is parsed ignoring case, so "escape" becomes KeyCode.Escape.
                    // One frame is then run so the press is seen.
                    case "key": Host.PressKey(Enum.Parse<KeyCode>(words[1], true)); Host.Frame(); break;
                    case "swipe": Swipe(words[1]); break;
                    case "drag": Drag(float.Parse(words[1], Inv), float.Parse(words[2], Inv), 10); break;
                    // Rest keeps the tail of the line intact, spaces included, so a message
                    // argument may contain several words.
                    case "send": Send(words[1], words[2], Rest(line, 3)); break;
                    case "set": Set(words[1], Rest(line, 2)); break;
                    case "touch": Touch(words[1], words.Length > 2 ? words[2] : null); break;
                    case "background": Host.ApplicationPause(true); break;
                    case "foreground": Host.ApplicationPause(false); break;
                    case "show": Show(); break;
                    // Quit returns at once and skips the QuitRequested check below.
                    case "quit": Host.ApplicationQuit(); return false;
                    default: Console.WriteLine("unknown command: " + line.Trim()); break;
                }
            }
            catch (Exception e)
            {
                // An exception raised through reflection arrives wrapped in
                // TargetInvocationException, so the inner exception is reported instead.
                if (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Console.WriteLine("error: " + line.Trim() + ": " + e.GetType().Name + ": " + e.Message);
            }
            // This is checked after every command, including failed ones, so a command that makes
            // the game request quitting also ends the run.
            if (Host.QuitRequested)
            {
                Host.ApplicationQuit();
                return false;
            }
            return true;
        }

        // the text after the first n words, or null
        static string Rest(string line, int n)
        {
            // For example, Rest("send Menu Say hello world", 3) drops "send", "Menu" and "Say" and
            // returns "hello world". Rest("set Name", 2) ends up empty and returns null.
            string rest = line.Trim();
            for (int i = 0; i < n && rest.Length > 0; i++)
            {
                int space = rest.IndexOfAny(new[] { ' ', '\t' });
                rest = space < 0 ? "" : rest.Substring(space).TrimStart();
            }
            return rest.Length > 0 ? rest : null;
        }

        static void Swipe(string direction)
        {
            switch (direction.ToLowerInvariant())
            {
                // Each swipe covers 300 pixels over 5 frames, which is 60 pixels per Moved frame.
                case "left": Drag(-300, 0, 5); break;
                case "right": Drag(300, 0, 5); break;
                case "up": Drag(0, 300, 5); break;   // Unity's screen y goes up
                case "down": Drag(0, -300, 5); break;
                default: throw new ArgumentException("swipe Left|Right|Up|Down");
            }
        }

        // one finger: down mid-screen, moves (dx, dy) over steps frames, lifts
        static void Drag(float dx, float dy, int steps)
        {
            // The drag starts at the screen centre. With dx = 300 and steps = 10, each step is
            // (30, 0), and the last Moved touch is 300 pixels right of centre. The whole gesture
            // takes steps + 2 frames.
            var position = new Vector2(Screen.width / 2f, Screen.height / 2f);
            var step = new Vector2(dx / steps, dy / steps);
            Finger(TouchPhase.Began, position, Vector2.zero);
            for (int i = 0; i < steps; i++)
            {
                position += step;
                Finger(TouchPhase.Moved, position, step);
            }
            Finger(TouchPhase.Ended, position, Vector2.zero);
        }

        static void Finger(TouchPhase phase, Vector2 position, Vector2 delta)
        {
            // Each call replaces the touch list with this single finger 0 and runs one frame, so a
            // phase is seen for exactly one frame.
            var touch = new UnityEngine.Touch();
            touch.fingerId = 0;
            touch.position = position;
            touch.deltaPosition = delta;
            touch.phase = phase;
            Host.SetTouches(touch);
            Host.Frame();
        }

        // a button: SendMessage to the object, the argument made into what the method takes
        static void Send(string objectName, string method, string arg)
        {
            var target = Find(objectName);
            // Without an argument the method is called with no parameter.
            if (arg == null)
            {
                target.SendMessage(method);
                return;
            }
            // The candidates are the one-parameter methods of that name on all of the target's
            // MonoBehaviours. If arg names an existing object, Component-typed parameters are
            // sorted first; otherwise non-Component types come first. The result is null when no
            // such method exists.
            var parameter = target.GetComponents<MonoBehaviour>()
                .SelectMany(b => b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.Name == method && m.GetParameters().Length == 1)
                .Select(m => m.GetParameters()[0].ParameterType)
                .OrderBy(t => typeof(Component).IsAssignableFrom(t) == (GameObject.Find(arg) != null) ? 0 : 1)
                .FirstOrDefault();
            object value;
            // The component of the parameter's type is taken from the object that arg names.
            if (parameter != null && typeof(Component).IsAssignableFrom(parameter) && GameObject.Find(arg) != null)
            {
                value = GameObject.Find(arg).GetComponent(parameter);
            }
            else if (parameter == typeof(GameObject))
            {
                value = Find(arg);
            }
            else if (parameter != null && (parameter.IsPrimitive || parameter == typeof(string)))
            {
                // Primitives and strings are converted directly; for example, "3" for an int
                // parameter becomes 3. A value that cannot be converted throws, and Execute
                // reports the error.
                value = Convert.ChangeType(arg, parameter, Inv);
            }
            else if (int.TryParse(arg, NumberStyles.Integer, Inv, out int whole))
            {
                value = whole;
            }
            else if (float.TryParse(arg, NumberStyles.Float, Inv, out float number))
            {
                value = number;
            }
            else
            {
                value = arg;
            }
            target.SendMessage(method, value);
        }

        // as a person types or toggles
        static void Set(string objectName, string value)
        {
            var go = Find(objectName);
            // A missing value becomes "", so a Text is cleared, while a Slider's float.Parse of ""
            // throws.
            value = value ?? "";
            // The components are tried in the order Toggle, Slider, Text, and only the first one
            // found is set.
            if (go.GetComponent<Toggle>() != null)
            {
                string v = value.ToLowerInvariant();
                // Any value other than true, on or 1 (ignoring case) turns the toggle off.
                go.GetComponent<Toggle>().isOn = v == "true" || v == "on" || v == "1";
            }
            else if (go.GetComponent<Slider>() != null)
            {
                go.GetComponent<Slider>().value = float.Parse(value, Inv);
            }
            else if (go.GetComponent<Text>() != null)
            {
                go.GetComponent<Text>().text = value;
            }
            else
            {
                throw new ArgumentException(objectName + " has no Text, Toggle or Slider");
            }
        }

        static void Touch(string objectName, string otherName)
        {
            // the runner when it is shown, else what is tagged Player (the fighter's ship)
            var runner = UnityEngine.Object.FindObjectOfType<ThirdPersonUserControl>();
            var player = runner != null ? runner.gameObject : GameObject.FindWithTag("Player");
            // The first object is the one with that name nearest the player. The second defaults
            // to the player itself.
            var a = Nearest(objectName, player);
            var b = otherName == null ? player : Nearest(otherName, player);
            // b can be null only when no second name was given and no player exists, because
            // Nearest throws when it finds nothing.
            if (b == null)
            {
                throw new ArgumentException("no player");
            }
            if (a.GetComponent<Collider>() == null || b.GetComponent<Collider>() == null)
            {
                throw new ArgumentException("a contact is between colliders: " + objectName + " has none (try a child)");
            }
            // The contact is handed to Host, then one frame runs so the game reacts to it.
            Host.Contact(a, b);
            Host.Frame();
        }

        // the active object of that name nearest to the player
        static GameObject Nearest(string name, GameObject player)
        {
            // FindObjectsOfType returns only active objects, so inactive objects with the name are
            // never chosen.
            var found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ToList();
            if (found.Count == 0)
            {
                throw new ArgumentException("no active object named " + name);
            }
            // Without a player, distances are measured from the world origin. sqrMagnitude gives
            // the same ordering as distance without a square root.
            var origin = player != null ? player.transform.position : Vector3.zero;
            return found.OrderBy(t => (t.position - origin).sqrMagnitude).First().gameObject;
        }

        static GameObject Find(string name)
        {
            // GameObject.Find also returns only active objects.
            var go = GameObject.Find(name);
            if (go == null)
            {
                throw new ArgumentException("no active object named " + name);
            }
            return go;
        }

        // the loaded scene, then the active UI elements in hierarchy order
        static void Show()
        {
            Console.WriteLine("Scene: " + Application.loadedLevelName);
            // The root objects are the active transforms that have no parent.
            foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            {
                ShowTree(root);
            }
        }

        static void ShowTree(Transform t)
        {
            // An inactive object is skipped together with its whole subtree.
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            var text = t.GetComponent<Text>();
            var slider = t.GetComponent<Slider>();
            var toggle = t.GetComponent<Toggle>();
            var image = t.GetComponent<Image>();
            var raw = t.GetComponent<RawImage>();
            var fade = t.GetComponent<GUITexture>();
            // Every matching component prints its own line, so one object can produce several
            // lines. An Image reports its fillAmount.
            if (text != null)
            {
                // Newlines become " / " so that each element prints on a single line.
                Console.WriteLine(t.name + ": " + (text.text ?? "").Replace("\n", " / "));
            }
            if (slider != null)
            {
                Console.WriteLine(t.name + ": " + slider.value.ToString("0.###", Inv));
            }
            if (toggle != null)
            {
                Console.WriteLine(t.name + ": " + (toggle.isOn ? "on" : "off"));
            }
            if (image != null)
            {
                Console.WriteLine(t.name + ": " + image.fillAmount.ToString("0.###", Inv));
            }
            if (raw != null)
            {
                Console.WriteLine(t.name + ": texture " + (raw.texture != null ? raw.texture.name : "none"));
            }
            // A fade overlay is printed only while its component is enabled, showing its alpha.
            if (fade != null && fade.enabled)
            {
                Console.WriteLine(t.name + ": alpha " + fade.color.a.ToString("0.###", Inv));
            }
            for (int i = 0; i < t.childCount; i++)
            {
                ShowTree(t.GetChild(i));
            }
        }
    }
}

/*
 * Drives the game from text commands. Main calls Start, which registers the scene builders, loads
 * Menu and runs the engine for StartSeconds. Main then hands each standard-input line to Run until
 * input ends, a line reads quit or the application asks to quit. Run splits the line into words,
 * Execute acts on the objects they name, failures print as Error lines, and one engine frame
 * follows every command line. Find resolves slash paths among active objects, Call reaches methods
 * by reflection and Show prints the live tree; the pressed field carries a finger's press between
 * commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Lean;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Standin;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host: does Unity's part for the game's scripts. It builds the scenes from the scene
    /// table, loads Menu, runs frames, and carries out one command a line from standard input.
    /// </summary>
    public static class Program
    {
        private const float StartSeconds = 1f;

        public static int Main()
        {
            Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // QuitRequested is looked at only once another line has been read, so a quit asked
                // for during one command ends the loop before the next line runs, and that line is
                // dropped.
                if (line.Trim() == "quit" || Application.QuitRequested)
                {
                    break;
                }
                Run(line, Console.Out);
            }
            return 0;
        }

        /// <summary>Registers the scenes, loads the first one and lets it start.</summary>
        public static void Start()
        {
            SceneTable.Register();
            // BuildMenu builds its network object only when none exists, so anything still kept at
            // this point would be reused instead of built.
            Engine.DropKeptObjects();
            Engine.LoadScene(Scenes.MENU);
            Engine.Run(StartSeconds);
        }

        /// <summary>Carries out one command, then runs one frame.</summary>
        public static void Run(string line, TextWriter output)
        {
            var words = Split(line);
            // A blank line gives no words. It, and a line whose first word starts with #, such as
            // # open the store, returns before any frame runs.
            if (words.Count == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            // Any exception, even an index error from a command with too few words, is printed and
            // swallowed, so the script goes on and the frame below still runs.
            try
            {
                Execute(words, line, output);
            }
            catch (Exception e)
            {
                output.WriteLine("Error: " + e.Message);
            }
            Engine.Frame();
            LeanTouch.Settle();
        }

        private static void Execute(List<string> words, string line, TextWriter output)
        {
            switch (words[0])
            {
                case "click":
                    var button = Find(words[1]).GetComponent<Button>();
                    // GetComponent gives null for an object without a Button, which is turned here
                    // into a readable error.
                    if (button == null)
                    {
                        throw new ArgumentException(words[1] + " has no Button");
                    }
                    button.Press();
                    break;
                case "call":
                    // Example: call UI/Windows/Settings
                    // MenuForMenuSceneModalWindowView.OnSelectedResolutionChanged 1 passes 1 as
                    // the argument.
                    Call(Find(words[1]), words[2], words.Skip(3).ToList());
                    break;
                case "type":
                    var field = Find(words[1]).GetComponent<InputField>();
                    // The text is cut from the raw line, not taken from words, so inner spacing
                    // survives: type PATH "a  b" sets a  b, and onEndEdit then hears it as when a
                    // player leaves the field.
                    field.text = RestAfter(line, 2);
                    field.onEndEdit.Invoke(field.text);
                    break;
                // This guarded case must stay above the plain finger case, which would otherwise
                // treat pinch as a finger action.
                case "finger" when words[1] == "pinch":
                    // Two fingers spreading (above 1) or closing (below 1) over the board for one frame.
                    EventSystem.PointerOverUI = false;
                    LeanTouch.PinchScale = Number(words[2]);
                    break;
                case "finger":
                    // The fifth word is optional: finger down 100 200 UI/Panels/MainMenu touches
                    // that panel, while without it no UI object is under the finger.
                    Finger(words[1], Number(words[2]), Number(words[3]), words.Count > 4 ? Find(words[4]) : null);
                    break;
                case "key":
                    // Key names ignore case, so key escape presses KeyCode.Escape.
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    break;
                case "wait":
                    Engine.Run(Number(words[1]));
                    break;
                case "show":
                    Show(words.Count > 1 ? Find(words[1]) : null, output);
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        /// <summary>The UI object the finger went down on.</summary>
        private static GameObject pressed;

        /// <summary>
        /// A touch; over names the UI object under the finger, whose event trigger hears of it as
        /// the event system would tell it.
        /// </summary>
        private static void Finger(string action, float x, float y, GameObject over)
        {
            var position = new Vector2(x, y);
            Input.mousePosition = position;
            EventSystem.PointerOverUI = over != null;
            EventTriggerType pointerEvent;
            switch (action)
            {
                case "down":
                    LeanTouch.Down(position, over != null);
                    pointerEvent = EventTriggerType.PointerDown;
                    break;
                case "move":
                    LeanTouch.Move(position);
                    pointerEvent = EventTriggerType.Drag;
                    break;
                case "up":
                    LeanTouch.Up(position);
                    pointerEvent = EventTriggerType.PointerUp;
                    break;
                default:
                    throw new ArgumentException("finger down|move|up X Y [PATH]");
            }
            var trigger = over != null ? over.GetComponent<EventTrigger>() : null;
            if (trigger != null)
            {
                trigger.Raise(pointerEvent);
                // A release over the object pressed is a click, as the event system tells it.
                if (pointerEvent == EventTriggerType.PointerUp && over == pressed)
                {
                    trigger.Raise(EventTriggerType.PointerClick);
                }
            }
            // pressed is set on down and cleared on up, while moves leave it alone. Trace: down,
            // move and up over A raise PointerDown, Drag, PointerUp and PointerClick on A. Ending
            // instead with up over B raises only B's PointerUp, if B has a trigger, and no click.
            if (pointerEvent != EventTriggerType.Drag)
            {
                pressed = pointerEvent == EventTriggerType.PointerDown ? over : null;
            }
        }

        /// <summary>
        /// Calls what a scene would wire to a button, collider or event trigger: a public
        /// Component.Method, or Component.Member.Method for a public method of an object the
        /// component holds in a public member.
        /// </summary>
        private static void Call(GameObject target, string componentMethod, List<string> args)
        {
            // A.M calls method M of component A; A.B.M reads public member B of A and calls M on
            // its value. A name with no dot serves as both the component name and the method name.
            var names = componentMethod.Split('.');
            var typeName = names[0];
            var methodName = names[names.Length - 1];
            // A component answers to its own type's name and to those of the types it derives from.
            var component = target.GetComponents<Component>().FirstOrDefault(c =>
            {
                // Matching is on the short Name, so namespaces play no part and MonoBehaviour
                // matches any MonoBehaviour script; the first match in GetComponents order wins.
                for (var type = c.GetType(); type != null; type = type.BaseType)
                {
                    if (type.Name == typeName)
                    {
                        return true;
                    }
                }
                return false;
            });
            if (component == null)
            {
                throw new ArgumentException(target.name + " has no " + typeName);
            }
            object receiver = component;
            foreach (var member in names.Skip(1).Take(names.Length - 2))
            {
                const BindingFlags held = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
                // A property wins over a field of the same name, and static members are found too.
                var property = receiver.GetType().GetProperty(member, held);
                var field = property == null ? receiver.GetType().GetField(member, held) : null;
                if (property == null && field == null)
                {
                    throw new ArgumentException(receiver.GetType().Name + " has no public " + member);
                }
                receiver = property != null ? property.GetValue(receiver) : field.GetValue(receiver);
            }
            // A method fits when every required parameter is given and there are no more arguments
            // than parameters: M(int a, bool b = false) fits one or two arguments, but not zero or
            // three. Inherited methods count, and the first fit that reflection returns is used.
            var method = receiver.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Count && m.GetParameters().Length >= args.Count);
            if (method == null)
            {
                throw new ArgumentException(typeName + " has no public " + methodName + " taking " + args.Count + " arguments");
            }
            var parameters = method.GetParameters();
            // Parameters past the given arguments take their default values.
            var values = parameters.Select((p, i) => i < args.Count ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            try
            {
                method.Invoke(receiver, values);
            }
            catch (TargetInvocationException e)
            {
                // Errors thrown inside the called method are logged, not printed as Error lines.
                // Lookup and conversion errors happen earlier and reach Run.
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static object Convert(string text, Type type)
        {
            // Types are tried in this order: string, bool, enum by name ignoring case, GameObject
            // by path, a component of the object at a path, then any convertible type.
            if (type == typeof(string))
            {
                return text;
            }
            if (type == typeof(bool))
            {
                return bool.Parse(text);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(GameObject))
            {
                return Find(text);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return Find(text).GetComponent(type);
            }
            // The invariant culture reads 2.5 as two and a half whatever the machine's locale.
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>An active object by names from a scene root; NAME#N is the N-th of equal names.</summary>
        public static GameObject Find(string path)
        {
            IEnumerable<Transform> level = Engine.Roots.Where(g => g.activeInHierarchy).Select(g => g.transform);
            Transform found = null;
            foreach (var part in path.Split('/'))
            {
                var hash = part.LastIndexOf('#');
                var name = hash < 0 ? part : part.Substring(0, hash);
                var index = hash < 0 ? 1 : int.Parse(part.Substring(hash + 1), CultureInfo.InvariantCulture);
                // A part is a name with an optional #N. N counts active objects of that name from
                // 1, so A/B#2 takes the second active child named B under A.
                found = level.Where(t => t.gameObject.activeInHierarchy && t.name == name).Skip(index - 1).FirstOrDefault();
                if (found == null)
                {
                    throw new ArgumentException("no active object " + path);
                }
                // A Transform enumerates its children, so the next part is matched one level down.
                level = found.Cast<Transform>();
            }
            return found.gameObject;
        }

        /// <summary>Prints the active objects under an object, or every scene root, with their texts, images, colours and dropdown choices.</summary>
        private static void Show(GameObject top, TextWriter output)
        {
            var roots = top != null ? new[] { top } : Engine.Roots.Where(g => g.activeInHierarchy).ToArray();
            foreach (var root in roots)
            {
                Show(root, 0, output);
            }
        }

        private static void Show(GameObject g, int depth, TextWriter output)
        {
            // Each line has two spaces of indent per level, then the name and its tags in a fixed
            // order: button, input, image, colour, dropdown, text.
            var line = new StringBuilder(new string(' ', depth * 2)).Append(g.name);
            var text = g.GetComponent<Text>();
            var input = g.GetComponent<InputField>();
            var button = g.GetComponent<Button>();
            var image = g.GetComponent<Image>();
            var dropdown = g.GetComponent<Dropdown>();
            if (button != null)
            {
                line.Append(button.interactable ? " [button]" : " [button, disabled]");
            }
            if (input != null)
            {
                line.Append(" [input] \"").Append(input.text).Append('"');
            }
            if (image != null && image.enabled && image.sprite != null)
            {
                line.Append(" [image ").Append(image.sprite.name).Append(']');
            }
            // The colour is printed only when red, green or blue differs from 1, so white images
            // add nothing, and alpha is never shown. A value of 0.333 prints as 0.33.
            if (image != null && image.enabled && (image.color.r != 1f || image.color.g != 1f || image.color.b != 1f))
            {
                line.Append(string.Format(CultureInfo.InvariantCulture, " [color {0:0.##} {1:0.##} {2:0.##}]", image.color.r, image.color.g, image.color.b));
            }
            if (dropdown != null && dropdown.options.Count > 0)
            {
                line.Append(" [dropdown \"").Append(dropdown.options[dropdown.value].text).Append("\" of ").Append(dropdown.options.Count).Append(']');
            }
            if (text != null && text.enabled && text.text.Length > 0)
            {
                // Line breaks become spaces, so each object stays on one output line.
                line.Append(" \"").Append(text.text.Replace("\n", " ")).Append('"');
            }
            output.WriteLine(line);
            foreach (Transform child in g.transform)
            {
                // Only children that are active themselves are followed, so an inactive object
                // hides its whole subtree.
                if (child.gameObject.activeSelf)
                {
                    Show(child.gameObject, depth + 1, output);
                }
            }
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static string RestAfter(string line, int words)
        {
            // Skips the given number of space-separated words, then strips quotes at both ends:
            // with 2 on type PATH "hi there" it gives hi there. A line with too few words gives an
            // empty string.
            var rest = line.TrimStart();
            for (var i = 0; i < words; i++)
            {
                var space = rest.IndexOf(' ');
                rest = space < 0 ? string.Empty : rest.Substring(space + 1).TrimStart();
            }
            return rest.Trim('"');
        }

        /// <summary>Words split at spaces; "quoted text" is one word.</summary>
        private static List<string> Split(string line)
        {
            var words = new List<string>();
            var current = new StringBuilder();
            var quoted = false;
            // Quotes toggle quoting and are dropped, and only a plain space outside quotes splits.
            // show "Main Camera" gives show and Main Camera.
            foreach (var c in line.Trim())
            {
                if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (c == ' ' && !quoted)
                {
                    if (current.Length > 0)
                    {
                        words.Add(current.ToString());
                        current.Clear();
                    }
                }
                else
                {
                    current.Append(c);
                }
            }
            if (current.Length > 0)
            {
                words.Add(current.ToString());
            }
            return words;
        }
    }
}

/*
 * Runs the FakeTV scene outside the Unity player and drives it from standard input, one command
 * per line. Main builds the scene, runs a first frame, then hands each trimmed line to Run until
 * quit, Host.QuitRequested or end of input; a command that throws is printed and the loop goes on.
 * Commands advance the game through Frame, which feeds Host the elapsed time and then applies any
 * scene load Host asked for. Buttons and axes sit in Host.Buttons and Host.Axes only for the
 * frames a command runs, and click, type, drag, send and screen find their objects in Walk's
 * depth-first order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The start: does the host's part that Unity does for the built game. It builds the FakeTV scene,
// runs its frames and reads one command a line from standard input (see README).
public static class Program
{
    const float FrameTime = 1f / 30f;
    static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
    /// <summary>
    /// Clock time of the previous frame in seconds; starting at 0, the first frame's delta hits the
    /// 0.1 s cap unless startup took less than that.
    /// </summary>
    static double lastFrame;
    /// <summary>
    /// Set from Host.OnLoadScene during a frame and applied by Frame only after Host.Frame returns,
    /// so the scene is rebuilt between frames rather than inside one.
    /// </summary>
    static string sceneToLoad;
    static bool quit;

    public static int Main(string[] args)
    {
        Host.OnLoadScene += scene => sceneToLoad = scene;
        FakeTVScene.Build();
        Frame();
        string line;
        while (!quit && !Host.QuitRequested && (line = Console.In.ReadLine()) != null)
        {
            try
            {
                Run(line.Trim());
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed number parse, is printed, and the next line is
                // still read.
                Console.WriteLine("Command failed: " + ex);
            }
        }
        return 0;
    }

    // One frame, with the time that really passed since the last one (at most a few frames' worth).
    public static void Frame()
    {
        double now = clock.Elapsed.TotalSeconds;
        // Clamped to 0.001..0.1 s: after a two-second stall the frame gets 0.1 s, and two calls in
        // the same instant get 0.001 s rather than zero.
        float delta = (float)Math.Min(Math.Max(now - lastFrame, 0.001), 0.1);
        lastFrame = now;
        Host.Frame(delta);
        if (sceneToLoad != null)
        {
            string scene = sceneToLoad;
            sceneToLoad = null;
            // Only the FakeTV scene can be loaded: Host is reset and the scene built again from
            // scratch; any other name is logged as an error and ignored.
            if (scene == FakeTVScene.Name)
            {
                Host.Reset();
                FakeTVScene.Build();
            }
            else
            {
                UnityEngine.Debug.LogError("Scene '" + scene + "' is not present in this build.");
            }
        }
    }

    /// <summary>
    /// Sleeps about 33 ms per frame until the time is up; the do-while runs at least one frame even
    /// for 0 seconds, and a quit request ends the wait early.
    /// </summary>
    static void Wait(double seconds)
    {
        double end = clock.Elapsed.TotalSeconds + seconds;
        do
        {
            System.Threading.Thread.Sleep((int)(FrameTime * 1000));
            Frame();
        } while (clock.Elapsed.TotalSeconds < end && !Host.QuitRequested);
    }

    public static void Run(string line)
    {
        // Splits at the first space only, into the command word and a rest that may itself contain
        // spaces.
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            // A blank line just advances one frame.
            Frame();
            return;
        }
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            // The button is down for exactly one frame, and the second frame lets the scene see
            // its release.
            case "press":
                Host.Buttons.Add(rest);
                Frame();
                Host.Buttons.Remove(rest);
                Frame();
                break;
            case "hold":
                // The last word is the duration, so the button name may contain spaces: "hold Menu
                // Up 0.5" holds "Menu Up" for half a second.
                string[] hold = SplitLast(rest);
                Host.Buttons.Add(hold[0]);
                Wait(Number(hold[1]));
                Host.Buttons.Remove(hold[0]);
                Frame();
                break;
            case "axis":
                string[] axis = SplitLast(rest);
                // The axis keeps its value for one frame and is then removed, so it reads as
                // absent on the next.
                Host.Axes[axis[0]] = (float)Number(axis[1]);
                Frame();
                Host.Axes.Remove(axis[0]);
                Frame();
                break;
            case "click":
                // Only enabled buttons count; a label match beats a name match, and among equal
                // matches the first in walk order wins.
                List<Button> buttons = Visible<Button>().Where(b => b.enabled).ToList();
                Button button = buttons.FirstOrDefault(b => Label(b) == rest) ?? buttons.FirstOrDefault(b => b.name == rest);
                if (button == null)
                    Console.WriteLine("No button: " + rest);
                else
                    button.onClick.Invoke();
                Frame();
                break;
            case "type":
                string[] type = rest.Split(' ', 2);
                // Fields are numbered from 1 in walk order, the same numbers Screen prints; a
                // non-number throws, and an out-of-range number finds no field.
                TMP_InputField field = Visible<TMP_InputField>().ElementAtOrDefault(int.Parse(type[0]) - 1);
                if (field == null)
                    Console.WriteLine("No input field " + type[0]);
                else
                    field.text = type.Length > 1 ? type[1] : "";
                Frame();
                break;
            case "drag":
                Drag(rest);
                Frame();
                break;
            case "send":
                // Up to three parts: type name, method name and one optional argument, which may
                // contain spaces.
                Send(rest.Split(' ', 3));
                Frame();
                break;
            case "wait":
                Wait(Number(rest));
                break;
            case "screen":
                Frame();
                Console.Write(Screen());
                break;
            case "quit":
                // Only sets the flag; Main checks it before reading the next line.
                quit = true;
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }

    static double Number(string text)
    {
        // Invariant culture, so "0.5" parses the same under any system locale.
        return double.Parse(text, CultureInfo.InvariantCulture);
    }

    static string[] SplitLast(string text)
    {
        // With no space LastIndexOf gives -1, Substring throws, and Main reports the command as
        // failed.
        int space = text.LastIndexOf(' ');
        return new[] { text.Substring(0, space), text.Substring(space + 1) };
    }

    // Every active object, depth first in scene and sibling order.
    static IEnumerable<GameObject> Walk()
    {
        // Roots go onto the stack reversed so the first root pops first; objects with activeSelf
        // false are skipped together with their whole subtree.
        var stack = new Stack<Transform>(Host.RootObjects.Where(o => o.activeSelf).Select(o => o.transform).Reverse());
        while (stack.Count > 0)
        {
            Transform t = stack.Pop();
            yield return t.gameObject;
            // Children are pushed last to first so child 0 is visited next.
            for (int i = t.childCount - 1; i >= 0; i--)
                if (t.GetChild(i).gameObject.activeSelf)
                    stack.Push(t.GetChild(i));
        }
    }

    static IEnumerable<T> Visible<T>() where T : Component
    {
        // GetComponents also returns disabled components; callers that care, such as click, check
        // enabled themselves.
        return Walk().SelectMany(o => o.GetComponents<T>());
    }

    // A button's label: its own text, its object's name while that text is hidden,
    // or for a bare button (a row's big button) the first text of its row.
    static string Label(Button button)
    {
        // GetComponentInChildren searches the button's own object too and, without the true
        // argument, only active objects.
        TextMeshProUGUI text = button.GetComponentInChildren<TextMeshProUGUI>();
        // Text exists but none of it is active, so the object's name serves as the label.
        if (text == null && button.GetComponentInChildren<TextMeshProUGUI>(true) != null)
            return button.name;
        // No text at all under the button: fall back to the first active text under its parent.
        if (text == null && button.transform.parent != null)
            text = button.transform.parent.GetComponentInChildren<TextMeshProUGUI>();
        return text == null ? "" : text.text;
    }

    /// <summary>
    /// Each walked object gives at most one line, tested in this order: an enabled button as
    /// [label], an input field as &lt;n: text&gt; numbered like the type command, or non-empty text
    /// not inside a button or field, so labels and field contents are not printed twice.
    /// </summary>
    public static string Screen()
    {
        var lines = new List<string>();
        int fields = 0;
        foreach (GameObject o in Walk())
        {
            Button button = o.GetComponent<Button>();
            TMP_InputField field = o.GetComponent<TMP_InputField>();
            TextMeshProUGUI text = o.GetComponent<TextMeshProUGUI>();
            if (button != null && button.enabled)
                lines.Add("[" + Label(button) + "]");
            else if (field != null)
                lines.Add("<" + (++fields) + ": " + field.text + ">");
            else if (text != null && !string.IsNullOrEmpty(text.text) && o.GetComponentInParent<Button>() == null && o.GetComponentInParent<TMP_InputField>() == null)
                lines.Add(text.text);
        }
        return string.Join("\n", lines) + "\n";
    }

    // Drags a list row onto another, both found by their texts.
    static void Drag(string rest)
    {
        GameObject from = null, to = null;
        // rest is the dragged row's text, a space, then the target row's text; since texts may
        // contain spaces, each visible text that prefixes rest this way is tried, and the first in
        // walk order that yields both a drop row and a drag row wins. For "Alpha Beta Gamma", a
        // text "Alpha" needs a row reading "Beta Gamma", and a text "Alpha Beta" needs one reading
        // "Gamma".
        foreach (TextMeshProUGUI text in Visible<TextMeshProUGUI>())
        {
            if (from == null && rest.StartsWith(text.text + " ") && text.text.Length > 0)
            {
                to = Row<IDropHandler>(Visible<TextMeshProUGUI>().FirstOrDefault(t => t.text == rest.Substring(text.text.Length + 1)));
                from = to == null ? null : Row<IBeginDragHandler>(text);
            }
        }
        if (from == null || to == null)
        {
            Console.WriteLine("No rows to drag: " + rest);
            return;
        }
        // Press at the origin and pointer at (0, 200), so a BaseClickyDisplay row records a
        // DragDistance of 200 during the drag.
        var data = new PointerEventData { pointerDrag = from, pressPosition = Vector2.zero, position = new Vector2(0, 200) };
        // Handlers are called in the EventSystem's order, begin, drag, drop on the target, end;
        // the drag and end handlers are optional.
        from.GetComponent<IBeginDragHandler>().OnBeginDrag(data);
        from.GetComponent<IDragHandler>()?.OnDrag(data);
        to.GetComponent<IDropHandler>().OnDrop(data);
        from.GetComponent<IEndDragHandler>()?.OnEndDrag(data);
    }

    /// <summary>
    /// Nearest object from part upward, part's own object included, that has a T component; null
    /// when part is null or none has one.
    /// </summary>
    static GameObject Row<T>(Component part) where T : class
    {
        for (Transform t = part == null ? null : part.transform; t != null; t = t.parent)
            if (t.GetComponent<T>() != null)
                return t.gameObject;
        return null;
    }

    // A public method of the first active object of a type, as a scene's button would call it.
    static void Send(string[] words)
    {
        // Looked up by full name in the assembly that holds Channels, so a namespaced type needs
        // its namespace.
        Type type = typeof(Channels).Assembly.GetType(words[0]);
        // The first visible component that is of the type or derives from it.
        Component target = type == null ? null : Visible<Component>().FirstOrDefault(c => type.IsInstanceOfType(c));
        // The first public method, static or instance, with that name and with one parameter when
        // an argument was given, none otherwise.
        MethodInfo method = target == null ? null : type.GetMethods().FirstOrDefault(m => m.Name == words[1] && m.GetParameters().Length == (words.Length > 2 ? 1 : 0));
        if (method == null)
        {
            Console.WriteLine("No such object or method: " + string.Join(" ", words));
            return;
        }
        // Convert.ChangeType handles IConvertible types such as numbers, bool and string; for
        // other parameter types it throws and Main reports the failure.
        object[] arguments = words.Length > 2 ? new[] { Convert.ChangeType(words[2], method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) } : new object[0];
        method.Invoke(target, arguments);
    }
}

// Stand-in for Unity's player: boots the first scene, runs frames and turns the commands read on standard input into input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Hive;
using TouchScript.Gestures;
using UnityEngine;

internal static class Program
{
    /// <summary>
    /// Unity's player runs frames without pause, but here frames run only in batches of this many:
    /// after boot, after each command, or for the span given to wait. Between commands the game
    /// stands still.
    /// </summary>
    private const int FramesPerCommand = 30;

    private static void Main()
    {
        Engine.Boot("Boot");
        Step();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;
            Console.WriteLine("> " + line);
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            if (command == "quit")
                break;
            try
            {
                if (command == "wait")
                {
                    if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                        Engine.Run(seconds);
                    else
                        Console.WriteLine("wait needs a number of seconds");
                    continue;
                }
                Execute(command, rest);
            }
            catch (Exception e)
            {
                // As Unity's player does, an exception is logged and the game goes on.
                Console.WriteLine("Exception: " + (e is TargetInvocationException ? e.InnerException : e));
            }
            Step();
        }
    }

    private static void Step()
    {
        for (int i = 0; i < FramesPerCommand && !Engine.QuitRequested; i++)
            Engine.Step();
    }

    private static void Execute(string command, string rest)
    {
        switch (command)
        {
            case "tap":
                Tap(rest);
                break;
            case "swipe":
                Swipe(rest);
                break;
            case "show":
                Show();
                break;
            case "back":
                Engine.PressKey(KeyCode.Escape);
                break;
            case "pause":
            case "resume":
                Engine.SetPaused(command == "pause");
                break;
            case "menu":
                Menu(rest);
                break;
            default:
                Console.WriteLine("Unknown command: " + command);
                break;
        }
    }

    private static GameObject Find(string name)
    {
        return Engine.ActiveObjects().FirstOrDefault(go => go.name == name);
    }

    /// <summary>The active object NAME that a touch reaches: while a dialog is open, only one of the topmost dialog's.</summary>
    private static GameObject FindTouchable(string name)
    {
        var named = Engine.ActiveObjects().Where(go => go.name == name).ToList();
        var dialog = DialogManager.TopDialog;
        var touchable = named.FirstOrDefault(go => dialog == null || go.transform.root == dialog.transform.root);
        if (named.Count == 0)
            Console.WriteLine("No active object named " + name);
        else if (touchable == null)
            Console.WriteLine(name + " is under the open dialog " + dialog.name);
        return touchable;
    }

    private static void Tap(string name)
    {
        var go = FindTouchable(name);
        if (go == null)
            return;
        // In Unity's player, a touch lands at a screen position and reaches whatever is hit there.
        // Here a tap picks the object by name and calls Button.Press or TapGesture.Tap directly,
        // with no hit test. Only FindTouchable's topmost-dialog check keeps covered objects from
        // being reached.
        var button = go.GetComponent<Button>();
        var gesture = go.GetComponent<TapGesture>();
        if (button != null)
            button.Press();
        else if (gesture != null)
            gesture.Tap();
        else
            Console.WriteLine(name + " has no Button or TapGesture");
    }

    private static void Swipe(string args)
    {
        int space = args.LastIndexOf(' ');
        string name = space < 0 ? "" : args.Substring(0, space);
        Vector3 delta;
        switch (space < 0 ? args : args.Substring(space + 1))
        {
            // Each swipe is a fixed drag of 100 local units along one axis, not a path traced by a
            // finger.
            case "left": delta = new Vector3(-100, 0, 0); break;
            case "right": delta = new Vector3(100, 0, 0); break;
            case "up": delta = new Vector3(0, 100, 0); break;
            case "down": delta = new Vector3(0, -100, 0); break;
            default:
                Console.WriteLine("swipe needs NAME left|right|up|down");
                return;
        }
        var go = FindTouchable(name);
        if (go == null)
            return;
        var gesture = go.GetComponent<TransformGesture>();
        if (gesture == null)
            Console.WriteLine(name + " has no TransformGesture");
        else
            gesture.Pan(delta);
    }

    /// <summary>Every active object, indented by its depth, with its sprite name and label text.</summary>
    private static void Show()
    {
        foreach (var go in Engine.ActiveObjects())
        {
            int depth = 0;
            for (var t = go.transform.parent; t != null; t = t.parent)
                depth++;
            string text = new string(' ', depth * 2) + go.name;
            var sprite = go.GetComponent<tk2dBaseSprite>();
            if (sprite != null && !string.IsNullOrEmpty(sprite.SpriteName))
                text += " [" + sprite.SpriteName + "]";
            var label = go.GetComponent<TextLabel>();
            if (label != null)
                text += " \"" + label.Text + "\"";
            Console.WriteLine(text);
        }
    }

    /// <summary>Runs the [ContextMenu(item)] method of a component of the object; the object's name may hold spaces.</summary>
    private static void Menu(string args)
    {
        for (int space = args.IndexOf(' '); space > 0; space = args.IndexOf(' ', space + 1))
        {
            var go = Find(args.Substring(0, space));
            if (go == null)
                continue;
            string item = args.Substring(space + 1).Trim();
            foreach (var component in go.GetComponents<Component>())
            {
                var method = component.GetType()
                    .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.GetCustomAttributes<ContextMenu>().Any(a => a.menuItem == item));
                if (method != null)
                {
                    method.Invoke(component, null);
                    return;
                }
            }
            Console.WriteLine("No menu item \"" + item + "\" on " + go.name);
            return;
        }
        Console.WriteLine("No active object for: menu " + args);
    }
}

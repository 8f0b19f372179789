// The start: plays the Unity player's part. It builds the first scene from the scene table, runs
// frames and turns typed commands into input, one command a line, until the end of input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        SceneTable.Register();
        SceneManager.LoadScene(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + (e.InnerException ?? e).Message);
            }
        }
    }

    public static void Run(string line)
    {
        if (line.Length == 0 || line.StartsWith("#"))
            return;
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var command = words[0].Split(':');
        switch (command[0])
        {
            case "wait":
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "call":
                Call(words[1], words.Skip(2).ToArray());
                break;
            case "type":
                var field = Nth(ActiveOf(typeof(UnityEngine.UI.InputField)).Concat(ActiveOf(typeof(TMPro.TMP_InputField))), command);
                var text = words.Length > 1 ? line.Substring(line.IndexOf(' ') + 1) : "";
                if (field is UnityEngine.UI.InputField input)
                    input.text = text;
                else
                    ((TMPro.TMP_InputField)field).text = text;
                break;
            case "mouse":
                Host.MousePosition = new Vector3(Number(words[2]), Number(words[3]), 0);
                if (words[1] != "move")
                    Host.SetMouseButton(0, words[1] == "down");
                Host.Frame();
                break;
            case "key":
                Host.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[2], true), words[1] == "down");
                Host.Frame();
                break;
            case "screen":
                Console.Write(Screen());
                break;
            case "offline":
                Host.Reachability = NetworkReachability.NotReachable;
                break;
            case "online":
                Host.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
            default:
                Console.WriteLine("! unknown command: " + words[0]);
                break;
        }
    }

    // call <Type>[:<n>].<Method> [args]: what a tap, an animation event or OnMouseDown does.
    public static object Call(string target, string[] args)
    {
        var dot = target.LastIndexOf('.');
        var typeName = target.Substring(0, dot).Split(':');
        var type = FindType(typeName[0]) ?? throw new ArgumentException("no type " + typeName[0]);
        var instance = new Lazy<Component>(() => Nth(ActiveOf(type), typeName));
        var name = target.Substring(dot + 1);
        foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
            .Where(m => m.Name == name && m.GetParameters().Length == args.Length))
        {
            object[] values;
            try
            {
                values = method.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray();
            }
            catch (Exception)
            {
                continue;
            }
            var result = method.Invoke(method.IsStatic ? null : instance.Value, values);
            if (result is System.Collections.IEnumerator routine)
                ((MonoBehaviour)instance.Value).StartCoroutine(routine);
            else if (method.ReturnType != typeof(void))
                Console.WriteLine(result);
            return result;
        }
        throw new ArgumentException("no method " + target + " taking " + args.Length + " argument(s)");
    }

    public static Type FindType(string name)
    {
        return new[] { typeof(SceneTable).Assembly, typeof(MainController).Assembly, typeof(GameObject).Assembly }
            .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name || t.FullName == name);
    }

    static object Parse(string text, Type type)
    {
        if (type == typeof(string))
            return text;
        if (type.IsEnum)
            return Enum.Parse(type, text, true);
        // A component or GameObject: the active object of that name (as a button passes itself).
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            var named = ActiveOf(type == typeof(GameObject) ? typeof(Transform) : type).First(c => c.name == text);
            return type == typeof(GameObject) ? named.gameObject : named;
        }
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static IEnumerable<Component> ActiveOf(Type type)
    {
        return UnityEngine.Object.FindObjectsOfType(type).Cast<Component>()
            .Where(c => c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled));
    }

    static T Nth<T>(IEnumerable<T> items, string[] name)
    {
        var n = name.Length > 1 ? int.Parse(name[1]) : 0;
        var list = items.ToList();
        if (n >= list.Count)
            throw new ArgumentException("no active " + name[0] + (name.Length > 1 ? ":" + n : ""));
        return list[n];
    }

    // What the screen would show: the active scenes and every active text.
    public static string Screen()
    {
        var lines = new List<string>();
        for (int i = 0; i < SceneManager.sceneCount; i++)
            lines.Add("scene " + SceneManager.GetSceneAt(i).name);
        foreach (var c in ActiveOf(typeof(Component)))
        {
            string text = c switch
            {
                UnityEngine.UI.Text t => t.text,
                TMPro.TMP_Text t => t.text,
                UnityEngine.UI.InputField f => f.text,
                TMPro.TMP_InputField f => f.text,
                _ => null
            };
            if (!string.IsNullOrEmpty(text))
                lines.Add(Path(c.transform) + " [" + Owner(c.transform) + "]: " + text.Replace("\n", " / "));
        }
        return string.Join("\n", lines) + "\n";
    }

    // The game's component that a text belongs to: the nearest one on its object or above.
    static string Owner(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var own = t.GetComponents<MonoBehaviour>().FirstOrDefault(m => m.GetType().Assembly == typeof(MainController).Assembly);
            if (own != null)
                return own.GetType().Name;
        }
        return "";
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}

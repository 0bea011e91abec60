/*
 * Drives the game from standard input. Main registers and loads a scene, then Words cuts each line
 * into words and Run dispatches them. Run moves the mouse, calls a method through Send, loads a
 * scene, prints an object through Inspect, or holds keys for a number of frames. Send and Inspect
 * find their object through Named and format values through Show. Scenes.Register must run before
 * the first LoadScene, as it does in Main.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does the Unity player's part: loads a scene, then reads commands, one a line, until the input ends,
/// "quit", or the game quits. A prompt "> " is printed whenever the host waits for the next command.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Engine.LoadScene(args.Length > 0 ? args[0] : "Menu");
        string line;
        // The conditions are checked left to right, so the quit flag is tested before a prompt is
        // printed. ReadLine gives null when input ends, and "quit" matches with surrounding spaces
        // trimmed.
        while (!Engine.QuitRequested && Prompt() && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Run(Words(line));
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("Unknown command: " + line);
            }
        }
    }

    private static bool Prompt()
    {
        Console.Write("> ");
        return true;
    }

    private static List<string> Words(string line)
    {
        var words = new List<string>();
        foreach (var part in line.Trim().Split('"'))
        {
            // A part is added whole when it is not empty and the words gathered so far are odd in
            // count; otherwise it is split on spaces. For example, load "Combat final" splits into
            // "load ", "Combat final" and "", which gives the words load and Combat final.
            words.AddRange(words.Count % 2 == 0 || part.Length == 0 ? part.Split(' ', StringSplitOptions.RemoveEmptyEntries) : new[] { part });
        }
        return words;
    }

    private static void Run(List<string> words)
    {
        if (words.Count == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "mouse":
                Input.MoveMouse(Number(words[1]), Number(words[2]));
                break;
            case "send":
                Send(words[1], words[2], words.Count > 3 ? words[3] : null);
                break;
            case "load":
                Engine.LoadScene(words[1]);
                break;
            case "inspect":
                Inspect(words[1]);
                break;
            default:
                // Any other line starts with a frame count. "30 w, space" holds w and space for 30
                // frames, stopping early if the game quits. The rest of the line is rejoined and
                // cut at commas, so a key name may contain spaces.
                int frames = int.Parse(words[0], CultureInfo.InvariantCulture);
                Input.Hold(string.Join(" ", words.Skip(1)).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(k => k.Trim()));
                for (int i = 0; i < frames && !Engine.QuitRequested; i++)
                {
                    Engine.Frame();
                }
                break;
        }
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static GameObject Named(string name)
    {
        // Reversing and then stably sorting active objects first picks the last active match in
        // Engine.Objects order, or else the last inactive one. Of A (inactive), B and C (both
        // active), C is returned.
        var found = Engine.Objects.Where(o => o.name == name).Reverse().OrderBy(o => o.activeInHierarchy ? 0 : 1).FirstOrDefault();
        if (found == null)
        {
            Console.WriteLine("No object named " + name);
        }
        return found;
    }

    /// <summary>
    /// GameObject.SendMessage: calls the method on every script of the object that has it, the typed value turned into
    /// its first parameter and the others left at their defaults; a value it returns is printed.
    /// </summary>
    private static void Send(string objectName, string method, string value)
    {
        var target = Named(objectName);
        bool received = false;
        // When nothing is found, Named has already printed a message, so no script is tried and
        // the no-receiver message is skipped.
        foreach (var behaviour in target == null ? new MonoBehaviour[0] : target.GetComponents<MonoBehaviour>())
        {
            var receiver = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (receiver == null)
            {
                continue;
            }
            received = true;
            // A value that cannot convert throws here, outside the try, so Main reports an unknown
            // command. For Damage(float amount, bool critical) with the value "2.5", the arguments
            // are 2.5f and false.
            var arguments = receiver.GetParameters().Select((p, i) => i == 0 && value != null ? Convert.ChangeType(value, p.ParameterType, CultureInfo.InvariantCulture)
                : p.ParameterType == typeof(UnityEngine.EventSystems.PointerEventData) ? new UnityEngine.EventSystems.PointerEventData(null)
                : p.HasDefaultValue ? p.DefaultValue
                : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            try
            {
                var result = receiver.Invoke(behaviour, arguments);
                if (receiver.ReturnType != typeof(void))
                {
                    Console.WriteLine(method + " returned " + Show(result));
                }
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown by the method arrives wrapped. Its inner type and message
                // are printed, and the remaining scripts are still called.
                Console.WriteLine("Exception: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }
        if (target != null && !received)
        {
            Console.WriteLine("SendMessage " + method + " has no receiver!");
        }
    }

    /// <summary>Prints the object's state and every component's serialized fields and public properties, then "end".</summary>
    private static void Inspect(string objectName)
    {
        var target = Named(objectName);
        if (target == null)
        {
            return;
        }
        Console.WriteLine(target.name + " count=" + Engine.Objects.Count(o => o.name == objectName) + " active=" + target.activeInHierarchy + " position=" + target.transform.position + " rotation=" + target.transform.rotation
            + " children=[" + string.Join(", ", Enumerable.Range(0, target.transform.childCount).Select(i => target.transform.GetChild(i).gameObject).Select(c => c.name + (c.activeSelf ? "" : " (inactive)"))) + "]");
        foreach (var component in target.GetComponents<Component>())
        {
            var type = component.GetType();
            Console.WriteLine("  " + type.Name + (component is Behaviour b && !b.enabled ? " (disabled)" : ""));
            // Climbing the script's class chain stops at the engine base classes. So a Transform
            // prints only its name line, and members inherited from a base script class appear
            // under the concrete type's name.
            for (var t = type; t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
                {
                    Console.WriteLine("    " + type.Name + "." + field.Name + " = " + Show(field.GetValue(component)));
                }
                foreach (var property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Where(p => p.GetIndexParameters().Length == 0))
                {
                    Console.WriteLine("    " + type.Name + "." + property.Name + " = " + Show(property.GetValue(component)));
                }
            }
        }
        Console.WriteLine("end");
    }

    private static string Show(object value)
    {
        switch (value)
        {
            case null:
                return "null";
            case UnityEngine.Object obj:
                // A destroyed engine object equals null through its overloaded ==, so it prints as
                // null.
                return obj == null ? "null" : obj.name;
            // This case comes before IEnumerable so that text is not printed character by
            // character.
            case string text:
                return text;
            case float number:
                // For example, 1.23456 prints as 1.235 and 2.0 prints as 2.
                return number.ToString("0.###", CultureInfo.InvariantCulture);
            case double number:
                return number.ToString("0.###", CultureInfo.InvariantCulture);
            case IEnumerable items:
                return "[" + string.Join(", ", items.Cast<object>().Select(Show)) + "]";
            default:
                return value.ToString();
        }
    }
}

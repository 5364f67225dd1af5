// The start: does Unity's part for the game. It loads the scene, then reads the player's input from
// standard input, one line at a time, and runs one frame after each line (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static void Main(string[] args)
    {
        // The program's own folder is the data path, and its data subfolder is the persistent one,
        // where the preferences file is kept between runs.
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        // An optional first argument names the platform, for example Android; an unknown name
        // throws before the scene loads.
        var platform = args.Length > 0 ? (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[0]) : RuntimePlatform.LinuxPlayer;
        var scene = GameScene.Start(dir, Path.Combine(dir, "data"), platform);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A blank line runs no frame.
            if (words.Length == 0) continue;
            try
            {
                // wait runs its own frames and skips the single frame below, so "wait 0.5" runs 30
                // frames. A wait with no number fails, is printed, and one frame still runs.
                if (words[0] == "wait")
                {
                    EngineHost.Run(double.Parse(words[1], CultureInfo.InvariantCulture));
                    continue;
                }
                Carry(scene, words);
            }
            catch (Exception e) when (!(e is TargetInvocationException))
            {
                // A failed command is printed and its line still runs a frame; exceptions from the
                // game's own code are caught and printed inside EngineHost.Guard instead.
                Console.WriteLine("Can't do \"" + line + "\": " + e.Message);
            }
            // Every other line advances exactly one frame, so a tap reaches Input and scripts
            // woken by a command get their Start before the next line.
            EngineHost.RunFrame();
        }
    }

    static void Carry(GameScene scene, string[] words)
    {
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "tap": EngineHost.Tap(); return;
            case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; return;
            case "offline": Application.internetReachability = NetworkReachability.NotReachable; return;
            case "screen": Print(scene.Canvas.transform, 0); return;
            case "click":
                // Calls the listeners directly, whatever the button's interactable flag is.
                var button = Find(rest).GetComponent<Button>() ?? throw new ArgumentException(rest + " is no button");
                EngineHost.Guard(button.onClick.Invoke);
                return;
            case "slide":
                // The slider's name is every word between the command and the last one, so "slide
                // Eyes Slider 0.5" sets Eyes Slider to 0.5 through its setter, which calls
                // onValueChanged.
                var slider = Find(string.Join(" ", words.Skip(1).Take(words.Length - 2))).GetComponent<Slider>();
                float value = float.Parse(words.Last(), CultureInfo.InvariantCulture);
                EngineHost.Guard(() => slider.value = value);
                return;
        }
        // <object> <method> [argument]: the object's name may hold spaces, so each split is tried.
        for (int k = 1; k < words.Length; k++)
        {
            // Names are tried from the shortest, so for "Free Continue Foo" the object "Free" is
            // tried first, then "Free Continue". The first active object whose scripts have the
            // method wins, and all words after the method form one argument.
            var target = GameObject.Find(string.Join(" ", words.Take(k)));
            if (target == null) continue;
            string arg = k + 1 < words.Length ? string.Join(" ", words.Skip(k + 1)) : null;
            // Every script on the object that has a method of that name and the right number of
            // parameters, 0 or 1, is called, not only the first.
            var calls = target.GetComponents<MonoBehaviour>()
                .Select(b => (b, m: b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == words[k] && m.GetParameters().Length == (arg == null ? 0 : 1))))
                .Where(c => c.m != null).ToList();
            if (calls.Count == 0) continue;
            foreach (var (b, m) in calls)
            {
                var args = arg == null ? new object[0] : new[] { Argument(arg, m.GetParameters()[0].ParameterType) };
                EngineHost.Guard(() => m.Invoke(b, args));
            }
            return;
        }
        throw new ArgumentException("no active object with that method");
    }

    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);

    /// <summary>The argument as the method takes it; a component is that of the object the argument names.</summary>
    static object Argument(string arg, Type type)
    {
        // int parses with the current culture and float with the invariant one, so a decimal point
        // is always a dot.
        if (type == typeof(int)) return int.Parse(arg);
        if (type == typeof(float)) return float.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(bool)) return bool.Parse(arg);
        if (type == typeof(string)) return arg;
        var go = Find(arg);
        return type == typeof(GameObject) ? go : go.GetComponent(type) ?? throw new ArgumentException(arg + " has no " + type.Name);
    }

    /// <summary>
    /// An inactive object hides its whole subtree. Each line is indented two spaces per level, with
    /// any text after a colon and any sprite name in brackets, for example "Best Score: 12".
    /// </summary>
    static void Print(Transform t, int depth)
    {
        if (!t.gameObject.activeSelf) return;
        var text = t.GetComponent<Text>();
        var image = t.GetComponent<Image>();
        Console.WriteLine(new string(' ', depth * 2) + t.name + (text != null ? ": " + text.text : "")
            + (image != null && image.sprite != null ? " [" + image.sprite.name + "]" : ""));
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1);
    }
}

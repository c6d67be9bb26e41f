// The start: does Unity's part for the game's scripts. It registers the scene builders, loads the
// first scene and then reads typed commands that run frames and pass on input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The objects numbered by the last ls, in that order; a numeric key in click or call indexes
    /// this list, so numbers refer to the most recent listing.
    /// </summary>
    static List<GameObject> listed = new List<GameObject>();

    const string Help = "commands: run N (frames) | sec S | ls | click N|name | call N|name Component.method [args] | call Class.method [args] | tap X Y | key KeyCode | platform Name | help | quit";

    /// <summary>
    /// The builders are registered before any scene is loaded; the first argument names the scene,
    /// for example Level, and without one the Loading scene is loaded.
    /// </summary>
    public static void Main(string[] args)
    {
        Scenes.Register();
        // A player that opens a scene other than the menu still has a save to read.
        GameData.initUserData();
        string scene = args.Length > 0 ? args[0] : "Loading";
        Engine.LoadScene(scene);
        Engine.Step();
        Console.WriteLine("Scene " + Engine.SceneName + ". " + Help);
        string line;
        // Reads until input ends or quit is typed; splitting with RemoveEmptyEntries turns a blank
        // line into no words, and that line is skipped.
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            try
            {
                Console.WriteLine(Execute(words));
            }
            catch (Exception e)
            {
                // A failed command prints a message and the loop goes on; errors from Call arrive
                // wrapped by Invoke, so the inner exception's message is shown.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    /// <summary>
    /// Returns the scene name and Time.time to two decimals, such as "scene Level, time 3.50";
    /// click, call, tap and key each end with one Step, and platform changes no time.
    /// </summary>
    public static string Execute(string[] words)
    {
        switch (words[0])
        {
            case "run":
                // The limit is parsed on every pass; run 5 gives five Steps and run 0 gives none.
                for (int i = 0; i < int.Parse(words[1]); i++) Engine.Step();
                break;
            case "sec":
                // The invariant culture makes "0.5" read as a half whatever the machine's locale.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "ls":
                return List();
            case "click":
                var picked = Pick(words[1]);
                // A click on a world object is a press at its place and then the release.
                if (picked.GetComponent<Button>() == null && picked.GetComponent<Toggle>() == null)
                {
                    Engine.Tap(picked.transform.position);
                    Engine.Step();
                }
                Engine.Click(picked);
                Engine.Step();
                break;
            case "call":
                // A dot in the second word marks a static call, as in "call Class.method 3";
                // otherwise the second word picks the object and the third names Component.method.
                if (words[1].Contains('.'))
                    Call(null, words[1], words.Skip(2).ToArray());
                else
                    Call(Pick(words[1]), words[2], words.Skip(3).ToArray());
                Engine.Step();
                break;
            case "tap":
                Engine.Tap(new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
                Engine.Step();
                break;
            case "key":
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                Engine.Step();
                break;
            case "platform":
                Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), words[1]);
                break;
            default:
                return Help;
        }
        return "scene " + Engine.SceneName + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Numbers every active object; shows its position, text and sprite where it has them.
    /// </summary>
    static string List()
    {
        // Keeps only objects that are non-null and active in the hierarchy.
        listed = Engine.Objects().Where(o => o != null && o.activeInHierarchy).ToList();
        var lines = new List<string>();
        for (int i = 0; i < listed.Count; i++)
        {
            var go = listed[i];
            var text = go.GetComponent<Text>();
            var image = go.GetComponent<Image>();
            var sprite = go.GetComponent<SpriteRenderer>();
            var p = go.transform.position;
            // Each line starts with the index, the path and the position, such as "3 UI/btnPause
            // (1.5,-2)".
            var line = i + " " + Path(go) + string.Format(CultureInfo.InvariantCulture, " ({0:0.##},{1:0.##})", p.x, p.y);
            if (text != null) line += " text=\"" + text.text + "\"";
            if (image != null && image.sprite != null) line += " image=" + image.sprite.name;
            if (sprite != null && sprite.sprite != null) line += " sprite=" + sprite.sprite.name;
            // Fill and color are shown only when the image is partly filled or tinted, that is,
            // when it differs from the default full white.
            if (image != null && (image.fillAmount < 1 || !image.color.Equals(Color.white))) line += string.Format(CultureInfo.InvariantCulture, " fill={0:0.##} color=({1:0.##},{2:0.##},{3:0.##})", image.fillAmount, image.color.r, image.color.g, image.color.b);
            var camera = go.GetComponent<Camera>();
            if (camera != null) line += string.Format(CultureInfo.InvariantCulture, " background=({0:0.##},{1:0.##},{2:0.##})", camera.backgroundColor.r, camera.backgroundColor.g, camera.backgroundColor.b);
            var audio = go.GetComponent<AudioSource>();
            if (audio != null && audio.clip != null) line += " clip=" + audio.clip.name;
            lines.Add(line);
        }
        return string.Join(Environment.NewLine, lines);
    }

    static string Path(GameObject go)
    {
        // Recursion up the parents gives the full path, such as "UI/startPanel/lastText".
        return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }

    static GameObject Pick(string key)
    {
        int index;
        // A numeric key is always read as an index into the last listing, so an object named "3"
        // can't be picked by name.
        if (int.TryParse(key, out index)) return listed[index];
        // First throws when no active object has the name, and the command loop reports that
        // error.
        return GameObject.Find(key) ?? Engine.Objects().First(o => o.activeInHierarchy && o.name == key);
    }

    /// <summary>
    /// What a Unity button's inspector binding does: calls a public method of one of the object's
    /// components (or, with no object, a static method of a game class), its arguments parsed from text.
    /// </summary>
    static void Call(GameObject go, string target, string[] args)
    {
        var parts = target.Split('.');
        // Takes the first component whose type's simple name equals the part before the dot.
        object instance = go == null ? null : go.GetComponents<Component>().First(c => c.GetType().Name == parts[0]);
        // With no object, the class is looked up by the name as typed in the assembly that defines
        // GlobalManager.
        var type = instance == null ? typeof(GlobalManager).Assembly.GetType(parts[0]) : instance.GetType();
        // Overloads are told apart only by parameter count: the first public method with the name
        // and that count is used.
        var method = type.GetMethods().First(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
        // Enum arguments are parsed by member name and all others by Convert.ChangeType with the
        // invariant culture, so "2.5" becomes a float 2.5.
        var values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        // For a static method, instance is null.
        method.Invoke(instance, values);
    }
}

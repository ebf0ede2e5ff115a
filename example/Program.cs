/*
 * Commands and engine output both reach the console through Print, which holds the latest line in
 * last and counts its direct repeats in repeats. Main calls Flush after every command to write the
 * held line, so a run of identical lines is collapsed only within one command. Each command word
 * picks a switch case whose when guard checks the argument, and a failed guard drops to the
 * default case, which names the problem. Commands that let time pass do so through Run, which
 * steps EngineHost in whole frames.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// The start of the game: plays Unity's part. It loads Scenes/TitleScene, then reads one command a
/// line from standard input and runs the frames, 1/60 s each, until the input ends or the game quits.
/// </summary>
public static class Program
{
    /// <summary>
    /// Every step of Run has this length; wait 0.5 becomes 30 frames.
    /// </summary>
    const float Frame = 1f / 60;
    static string last;
    static int repeats;

    public static void Main()
    {
        // Invariant culture makes float.TryParse read arguments such as 0.5 with a dot, and makes
        // printed numbers and vectors look the same whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // UTF-8 output keeps non-ASCII label text readable when show prints it.
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        // Lines handed to EngineHost.Output go through the same repeat collapsing as the commands'
        // own messages.
        EngineHost.Output = Print;
        // The scenes are registered before the first LoadScene, so their paths can be found.
        Scenes.Register();
        EngineHost.LoadScene("Scenes/TitleScene");
        string line;
        // QuitAsked is tested before each read, so after a quit no further line is consumed; the
        // end of input gives null and ends the loop.
        while (!EngineHost.QuitAsked && (line = Console.ReadLine()) != null)
        {
            // Splitting into at most two parts keeps the argument whole, so names with spaces such
            // as Main Camera reach Find intact; a blank line gives no words, and Command ignores
            // it.
            Command(line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries));
            Flush();
        }
        if (EngineHost.QuitAsked) Console.WriteLine("the game quit");
    }

    /// <summary>A line repeated one after another is printed once, with its count.</summary>
    static void Print(string line)
    {
        // Three coin lines followed by hit print coin [3 times] when hit arrives, and hit is then
        // held until the next line or Flush.
        if (line == last)
        {
            repeats++;
            return;
        }
        Flush();
        last = line;
        repeats = 1;
    }

    static void Flush()
    {
        // A line seen once is printed bare; clearing last ends the run, so the same text arriving
        // later starts a new count.
        if (last != null) Console.WriteLine(repeats > 1 ? last + " [" + repeats + " times]" : last);
        last = null;
    }

    static void Run(float seconds)
    {
        // Seconds are rounded to the nearest whole frame: 0.5 gives 30 frames, 0.01 gives 0.6 and
        // so one frame, 0.005 gives 0.3 and so none, and a negative time runs nothing; a quit
        // stops the run early.
        for (int i = (int)Math.Round(seconds / Frame); i > 0 && !EngineHost.QuitAsked; i--) EngineHost.Frame(Frame);
    }

    static void Command(string[] words)
    {
        if (words.Length == 0) return;
        // A missing argument becomes an empty string, so the guards below can call string methods
        // on it.
        string arg = words.Length > 1 ? words[1] : "";
        // Only the commands that name an object look it up; for all other commands go stays null.
        GameObject go = words[0] is "click" or "tap" or "show" ? EngineHost.Find(arg) : null;
        // Every case but load has a when guard, and a guard that fails sends control to default.
        switch (words[0])
        {
            case "load":
                EngineHost.LoadScene(arg);
                break;
            case "wait" when float.TryParse(arg, out float seconds):
                Run(seconds);
                break;
            case "click" when go != null:
                // The click lands in the next frame, once the scene's scripts have started.
                Run(Frame);
                Button button = go.GetComponent<Button>();
                // The Button check comes before the visibility check, and the listeners are
                // invoked directly, with no frame run after them.
                if (button == null) Print(arg + " is not a button");
                else if (!go.activeInHierarchy) Print(arg + " is hidden and cannot be clicked");
                else button.onClick.Invoke();
                break;
            // For hold left 2 the argument splits into left and 2. A bare hold left fails the
            // StartsWith test because the line was trimmed, so the Split index is never reached.
            case "hold" when (arg.StartsWith("left ") || arg.StartsWith("right ")) && float.TryParse(arg.Split(' ')[1], out float held):
                // The touch sits a quarter of the way up the screen, at a quarter or three
                // quarters of its width: on an 800 by 600 screen, left is (200, 150).
                EngineHost.Touch(new Vector3(Screen.width * (arg.StartsWith("left") ? 0.25f : 0.75f), Screen.height * 0.25f));
                Run(held);
                EngineHost.Touch(null);
                break;
            case "tap" when go != null:
                // The world position is projected through Camera.main, so the scene needs a camera
                // tagged MainCamera; the touch lasts one frame.
                EngineHost.Touch(Camera.main.WorldToScreenPoint(go.transform.position));
                Run(Frame);
                EngineHost.Touch(null);
                break;
            // This Enum.TryParse overload is case-sensitive, so the key must be written exactly as
            // the KeyCode member is named.
            case "key" when Enum.TryParse(arg, out KeyCode key):
                EngineHost.Key(key);
                Run(Frame);
                break;
            case "track" when arg == "found" || arg == "lost":
                // Every object in the scene with a TrackableBehaviour gets the same status: found
                // sets TRACKED, and lost sets NO_POSE.
                TrackableBehaviour[] targets = EngineHost.Objects.Select(o => o.GetComponent<TrackableBehaviour>()).Where(t => t != null).ToArray();
                if (targets.Length == 0) Print("no picture is tracked in this scene");
                foreach (TrackableBehaviour t in targets)
                    t.SetStatus(arg == "found" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NO_POSE);
                break;
            // The object name is everything before the last space, and the method is the last
            // word, so send Main Camera Foo calls Foo on Main Camera. An argument with no space,
            // or an unknown object, falls to default.
            case "send" when arg.Contains(' ') && EngineHost.Find(arg.Substring(0, arg.LastIndexOf(' '))) is GameObject target:
                string method = arg.Substring(arg.LastIndexOf(' ') + 1);
                // Only scripts on the target itself are searched, even when the target is
                // inactive. The first script whose type has a public parameterless method of that
                // name is used; GetMethod with a type array finds public methods only.
                MonoBehaviour script = target.GetComponentsInChildren<MonoBehaviour>(true)
                    .FirstOrDefault(b => b.gameObject == target && b.GetType().GetMethod(method, Type.EmptyTypes) != null);
                if (script == null) Print(target.name + " has no method " + method);
                else
                {
                    // Invoke wraps anything the method throws in TargetInvocationException, so the
                    // inner exception is what goes to Report.
                    try { script.GetType().GetMethod(method, Type.EmptyTypes).Invoke(script, null); }
                    catch (TargetInvocationException e) { EngineHost.Report(e.InnerException); }
                }
                break;
            case "speedhack" when float.TryParse(arg, out float factor):
                EngineHost.SpeedHack = factor;
                break;
            case "seed" when int.TryParse(arg, out int seed):
                // Seeding UnityEngine.Random makes random values, such as shake offsets, repeat
                // from run to run.
                UnityEngine.Random.InitState(seed);
                break;
            case "show" when go != null:
                Show(go);
                break;
            default:
                // The is pattern binds tighter than &&, so this tests go == null together with a
                // word in the list. The send command never looks up go, so every failed send
                // prints no object with its whole argument; failed guards on the other commands
                // print the whole line as unknown.
                Print(go == null && words[0] is "click" or "tap" or "show" or "send" ? "no object " + arg : "unknown command: " + string.Join(' ', words));
                break;
        }
    }

    /// <summary>The object, the fields of its scripts, and what each stand-in component keeps.</summary>
    static void Show(GameObject go)
    {
        Transform t = go.transform;
        Print($"{go.name}: {(go.activeInHierarchy ? "active" : "inactive")}, position {t.position}, local {t.localPosition}, scale {t.localScale}, rotation {t.eulerAngles}");
        // Only components on go itself are listed, including those of an inactive go; the
        // Transform is skipped because the line above covers it.
        foreach (Component c in go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go && c is not Transform))
        {
            // The first matching case wins, so only scripts not listed above reach the
            // MonoBehaviour case, which lists fields for types outside EngineHost's assembly;
            // anything else shows nothing after its name.
            string kept = c switch
            {
                Text x => $"text=\"{x.text}\" alpha={x.color.a}",
                Image x => $"enabled={x.enabled} fillAmount={x.fillAmount} alpha={x.color.a} sprite={Name(x.sprite)}",
                Animator x => $"state={x.state} " + string.Join(' ', x.bools.Select(b => b.Key + "=" + b.Value)),
                AudioSource x => $"clip={Name(x.clip)} mute={x.mute} isPlaying={x.isPlaying}",
                ParticleSystem x => $"playing={x.isPlaying} emitted={x.emitted}",
                Renderer x => $"enabled={x.enabled}",
                Collider x => $"enabled={x.enabled}",
                MonoBehaviour when c.GetType().Assembly != typeof(EngineHost).Assembly => Fields(c),
                _ => ""
            };
            Print($"  {c.GetType().Name}: {kept}");
        }
    }

    /// <summary>
    /// DeclaredOnly limits the list to fields of the script's own class, and only the public fields
    /// and those marked SerializeField are shown.
    /// </summary>
    static string Fields(object c) => string.Join(' ', c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
        .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)))
        .Select(f => f.Name + "=" + Value(f.GetValue(c))));

    /// <summary>
    /// Material is tested before the general UnityEngine.Object case, and string before
    /// IEnumerable, because a string is itself IEnumerable and would otherwise print as a list of
    /// its characters. Collections recurse, as in [Background 1, Background 2, Background 3].
    /// </summary>
    static string Value(object v) => v switch
    {
        null => "none",
        Material m => m.name + " offset " + m.mainTextureOffset,
        UnityEngine.Object o => Name(o),
        string s => s,
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Value)) + "]",
        _ => v.ToString()
    };

    /// <summary>
    /// Unity's bool test on an Object is false both for null and for destroyed objects, so both
    /// print none.
    /// </summary>
    static string Name(UnityEngine.Object o) => o ? o.name : "none";
}

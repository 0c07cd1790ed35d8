// The host: plays the engine's part for the scripts. It loads scene 0, reads one command a line from
// standard input, runs the frames, passes on taps and keys, prints the screen as text, and saves the
// preferences at the end, as Unity does at quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // The second argument is the screen size as WIDTHxHEIGHT. For example, "720x1280" splits
        // into 720 and 1280. Without it 1080x1920 is used. A size with no x, or with a part that
        // is not a number, throws here before any scene loads.
        string[] size = (args.Length > 1 ? args[1] : "1080x1920").Split('x');
        EngineHost.SetScreen(int.Parse(size[0]), int.Parse(size[1]));
        // The first argument must be a GameType member name, matched case-sensitively. Register
        // hands EngineHost the scene builders, so it has to run before LoadScene(0).
        Scenes.Register(args.Length > 0 ? Enum.Parse<GameType>(args[0]) : GameType.GAME_NORMAL);
        SceneManager.LoadScene(0);
        Frames(2);

        string line;
        // Reading ends at the end of input or at a line that is "quit" once trimmed. Blank lines
        // are skipped, so Run always gets at least one word.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            if (line.Trim().Length > 0) Run(line);
        // Preferences are saved once, after the last command has run.
        PlayerPrefs.Save();
    }

    /// <summary>Carries out one command of standard input.</summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Every word after the command is read as an invariant-culture float, and a word that is
        // not a number becomes 0 instead of failing. So numbers[i] always lines up with words[i +
        // 1]: "tap 300 abc" gives [300, 0].
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : 0f).ToArray();
        switch (words[0])
        {
            // click OBJECT METHOD ARGS... passes the remaining words to Click as strings, which
            // are converted per parameter there. One frame then runs so the call's effects take
            // hold.
            case "click": Click(words[1], words[2], words.Skip(3).ToArray()); Frames(1); break;
            case "key": EngineHost.PressKey(Enum.Parse<KeyCode>(words[1])); Frames(1); break;
            case "tap":
                // The given point is used only when at least two numbers follow. "tap" and "tap
                // 300" both press at the screen centre, which is (540, 960) at 1080x1920.
                EngineHost.SetMouse(true, numbers.Length > 1 ? numbers[0] : Screen.width / 2f, numbers.Length > 1 ? numbers[1] : Screen.height / 2f);
                Frames(1);
                // The release comes one frame after the press, at the position the press left, so
                // scripts see a down frame and an up frame. One more frame then lets them react to
                // the release.
                EngineHost.SetMouse(false, Input.mousePosition.x, Input.mousePosition.y);
                Frames(1);
                break;
            case "drag":
                // Eleven pressed frames move x from numbers[0] to numbers[1] in tenths, at
                // mid-height. "drag 100 600" passes through 100, 150, ..., 600 and then releases
                // at 600 on a frame of its own.
                for (int i = 0; i <= 10; i++)
                {
                    EngineHost.SetMouse(true, numbers[0] + (numbers[1] - numbers[0]) * i / 10f, Screen.height / 2f);
                    Frames(1);
                }
                EngineHost.SetMouse(false, numbers[1], Screen.height / 2f);
                Frames(1);
                break;
            // A fractional count is truncated, so "frames 2.9" runs 2 frames.
            case "frames": Frames((int)numbers[0]); break;
            // Seconds become whole frames at the current frame time. For example, "wait 1.5" at
            // 1/60 s per frame runs 90 frames.
            case "wait": Frames(Mathf.RoundToInt(numbers[0] / Time.deltaTime)); break;
            case "screen":
                Console.WriteLine("volume " + AudioListener.volume);
                foreach (GameObject root in EngineHost.Roots) Print(root.transform, ""); break;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineHost.Frame();
    }

    /// <summary>What a button's OnClick does: calls a public method of a component on the active object.</summary>
    static void Click(string objectName, string methodName, string[] args)
    {
        GameObject target = GameObject.Find(objectName);
        if (target == null) { Console.WriteLine("no active object named " + objectName); return; }
        foreach (Component component in target.GetComponents<Component>())
        {
            // The first component, in GetComponents order, whose public method of that name can
            // take the given count wins. It needs at least as many parameters as words and no more
            // required ones, so Foo(int a, int b = 2) accepts 1 or 2 words. No later component is
            // tried after a match.
            MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName
                && m.GetParameters().Length >= args.Length && m.GetParameters().Count(p => !p.IsOptional) <= args.Length);
            if (method == null) continue;
            ParameterInfo[] parameters = method.GetParameters();
            // Parameters beyond the given words take their declared default values.
            object[] values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            try { method.Invoke(component, values); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return;
        }
        // This is reached only when no component of the object had a fitting method.
        Console.WriteLine(objectName + " has no method " + methodName + " for " + args.Length + " arguments");
    }

    static object Convert(string arg, Type type)
    {
        // Enum words are member names, and GameObject or Transform words name an active object
        // looked up with GameObject.Find. Anything else goes through Convert.ChangeType with the
        // invariant culture, so "2.5" becomes the float 2.5 and "true" a bool.
        if (type.IsEnum) return Enum.Parse(type, arg);
        if (type == typeof(GameObject)) return GameObject.Find(arg);
        if (type == typeof(Transform)) return GameObject.Find(arg).transform;
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    static void Print(Transform t, string path)
    {
        // An inactive object leaves out its whole subtree, children included.
        if (!t.gameObject.activeInHierarchy) return;
        path += "/" + t.name;
        // Paths build from the roots down, for example "/Canvas/MainMenu/Play". Each described
        // item follows on the same line after two spaces.
        Console.WriteLine(path + string.Concat(Describe(t.gameObject).Select(s => "  " + s)));
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), path);
    }

    static IEnumerable<string> Describe(GameObject g)
    {
        // The cast requires every printed object's transform to be a RectTransform; any other kind
        // throws InvalidCastException.
        RectTransform r = (RectTransform)g.transform;
        // Only values off their defaults are printed: a non-zero position, size or vertical
        // offset, a scale other than 1, or a z rotation. Untouched objects therefore print just
        // their path.
        if (r.localPosition.x != 0f || r.localPosition.y != 0f) yield return "pos" + r.localPosition;
        if (r.sizeDelta.x != 0f || r.sizeDelta.y != 0f) yield return "size" + r.sizeDelta;
        if (r.offsetMin.y != 0f || r.offsetMax.y != 0f) yield return "margins" + r.offsetMin + r.offsetMax;
        if (r.localScale.x != 1f || r.localScale.y != 1f) yield return "scale" + r.localScale;
        if (r.localRotation.eulerAngles.z != 0f) yield return "rotation " + r.localRotation.eulerAngles.z;
        // Skip(1) leaves out the first component, the transform whose layout the lines above
        // already printed.
        foreach (Component c in g.GetComponents<Component>().Skip(1))
        {
            // Colours are compared by their string form and printed only when that differs from
            // white's.
            if (c is Text text) yield return "text \"" + text.text + "\"" + (text.color.ToString() != Color.white.ToString() ? " " + text.color : "");
            else if (c is Image image) yield return "image fill " + image.fillAmount.ToString(CultureInfo.InvariantCulture) + (image.sprite ? " sprite " + image.sprite.name : "") + (image.color.ToString() != Color.white.ToString() ? " " + image.color : "");
            else if (c is Button button) yield return "button " + (button.interactable ? "interactable" : "not interactable");
            else if (c is SpriteRenderer sprite) yield return "sprite " + (sprite.sprite ? sprite.sprite.name : "none") + " " + sprite.color + " order " + sprite.sortingOrder;
            else if (c is Animator animator) yield return "animator " + (animator.enabled ? "enabled" : "disabled") + (animator.playedState != null ? " playing " + animator.playedState : "") + (animator.trigger != null ? " trigger " + animator.trigger : "");
            else if (c is ParticleSystem particles) yield return "particles " + (particles.isPlaying ? "playing " : "") + particles.main.startColor;
            else if (c is AudioSource audio) yield return "audio" + (audio.isPlaying ? " playing" : "");
            else yield return c.GetType().Name + string.Concat(c.GetType().GetFields().Where(f => f.FieldType == typeof(Material)).Select(f => f.GetValue(c) as Material)
                .Where(m => m != null).Select(m => " " + m.name + " material" + (m.shader ? " " + m.shader.name : "") + (m.GetTexture("_Texture") ? " " + m.GetTexture("_Texture").name : "")));
        }
    }
}

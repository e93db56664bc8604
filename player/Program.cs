using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// The start: does Unity's part and no more. It registers the scene table with the engine stand-in, loads
/// LogoScene (or the scene named as the first argument), runs frames at the game's frame rate (30 a second) and
/// takes input lines from stdin between frames:
/// <c>wait S</c>, <c>call Type.Method [args]</c> (<c>Type[i].Method</c> for the i-th live one), <c>type [Type] TEXT</c>
/// (into an input field), <c>key KEYCODE</c>, <c>show</c>, <c>objects</c>, <c>scene</c>, <c>quit</c>.
/// The game keeps running while no line is waiting; it quits when stdin ends.
/// </summary>
public static class Program
{
    static readonly ConcurrentQueue<string> s_Lines = new ConcurrentQueue<string>();
    static volatile bool s_InputEnded;
    static readonly Stopwatch s_Clock = Stopwatch.StartNew();
    static double s_WaitUntil;
    static bool s_Quit;

    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        Console.OutputEncoding = Encoding.UTF8;

        // The one setting that points the game's fixed hosts (version file, chat) at this machine: 127.0.0.1 unless
        // given ("host" or "host:port"), so that a run never calls the fixed addresses in the source.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("HERO_SERVER_HOST")))
            Environment.SetEnvironmentVariable("HERO_SERVER_HOST", "127.0.0.1");
        Out("server host " + Environment.GetEnvironmentVariable("HERO_SERVER_HOST"));

        Start(args.Length > 0 ? args[0] : "LogoScene");

        Thread reader = new Thread(ReadInput) { IsBackground = true, Name = "stdin" };
        reader.Start();

        double next = s_Clock.Elapsed.TotalSeconds;
        while (!s_Quit && !EngineLoop.QuitRequested)
        {
            string line;
            while (!s_Quit && Now >= s_WaitUntil && s_Lines.TryDequeue(out line))
                Handle(line);
            if (s_Quit) break;
            if (s_InputEnded && s_Lines.IsEmpty && Now >= s_WaitUntil) break;

            try
            {
                EngineLoop.RunFrame();
            }
            catch (Exception e)
            {
                // A player keeps running whatever a frame throws; the error goes to the log.
                Debug.LogException(e);
            }

            int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
            next += 1.0 / fps;
            double sleep = next - Now;
            if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
            else if (sleep < -0.5) next = Now;
        }
        Out("quit");
        Console.Out.Flush();
        // Network threads of the game may still run: end the process here.
        Environment.Exit(0);
        return 0;
    }

    /// <summary>Registers the scene table with the engine stand-in and loads the first scene (no frames run).</summary>
    public static void Start(string first)
    {
        SceneTable.Register();
        Out("loading " + first);
        EngineLoop.LoadScene(first);
    }

    /// <summary>Handles one input line as the frame loop does and returns what it printed (without the prefix).</summary>
    public static string Execute(string line)
    {
        StringBuilder outer = s_Capture;
        s_Capture = new StringBuilder();
        try
        {
            Handle(line);
            return s_Capture.ToString();
        }
        finally
        {
            s_Capture = outer;
        }
    }

    static StringBuilder s_Capture;

    static double Now { get { return s_Clock.Elapsed.TotalSeconds; } }

    static void ReadInput()
    {
        try
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) s_Lines.Enqueue(line);
        }
        catch (Exception) { }
        s_InputEnded = true;
    }

    static void Out(string text)
    {
        if (s_Capture != null) s_Capture.Append(text).Append('\n');
        else Console.WriteLine("[player] " + text);
    }

    static void Handle(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal)) return;
        Out("> " + line);
        List<string> words = Split(line);
        string cmd = words[0].ToLowerInvariant();
        words.RemoveAt(0);
        try
        {
            switch (cmd)
            {
                case "wait":
                    double s;
                    if (words.Count != 1 || !double.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out s))
                        Out("usage: wait SECONDS");
                    else
                        s_WaitUntil = Now + s;
                    break;
                case "call":
                    if (words.Count < 1) Out("usage: call Type.Method [args]");
                    else Call(words[0], words.GetRange(1, words.Count - 1));
                    break;
                case "show":
                    Show();
                    break;
                case "objects":
                    Objects();
                    break;
                case "scene":
                    Out("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                    break;
                case "type":
                    TypeText(line.Substring(4).Trim());
                    break;
                case "key":
                    KeyCode key;
                    if (words.Count != 1 || !Enum.TryParse(words[0], true, out key)) Out("usage: key KEYCODE (e.g. key Escape)");
                    else EngineLoop.PressKey(key);
                    break;
                case "quit":
                case "exit":
                    s_Quit = true;
                    break;
                default:
                    Out("commands: wait S | call Type.Method [args] | type [Type] TEXT | key KEYCODE | show | objects | scene | quit");
                    break;
            }
        }
        catch (Exception e)
        {
            Out("error: " + e.Message);
        }
    }

    /// <summary>Splits a line at spaces; "double quotes" keep spaces inside one word.</summary>
    static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder sb = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char ch in line)
        {
            if (ch == '"') { quoted = !quoted; any = true; continue; }
            if (char.IsWhiteSpace(ch) && !quoted)
            {
                if (any) words.Add(sb.ToString());
                sb.Clear();
                any = false;
                continue;
            }
            sb.Append(ch);
            any = true;
        }
        if (any) words.Add(sb.ToString());
        return words;
    }

    /// <summary>
    /// Invokes Type.Method on the live (active) object of that type, as a tap on the button wired to it would:
    /// an exception is logged, not thrown; a coroutine method is started on that object.
    /// </summary>
    static void Call(string target, List<string> args)
    {
        int dot = target.LastIndexOf('.');
        if (dot <= 0) { Out("usage: call Type.Method [args]"); return; }
        string typeName = target.Substring(0, dot);
        string methodName = target.Substring(dot + 1);
        int index = 0;
        int br = typeName.IndexOf('[');
        if (br > 0 && typeName.EndsWith("]", StringComparison.Ordinal))
        {
            index = int.Parse(typeName.Substring(br + 1, typeName.Length - br - 2), CultureInfo.InvariantCulture);
            typeName = typeName.Substring(0, br);
        }
        Type type = SceneBuilder.FindType(typeName);
        if (type == null) { Out("no type " + typeName + " in the build"); return; }

        List<MethodInfo> candidates = new List<MethodInfo>();
        foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy))
        {
            if (m.Name != methodName || m.ContainsGenericParameters) continue;
            ParameterInfo[] ps = m.GetParameters();
            int required = 0;
            foreach (ParameterInfo p in ps) if (!p.IsOptional) required++;
            if (args.Count >= required && args.Count <= ps.Length) candidates.Add(m);
        }
        if (candidates.Count == 0) { Out("no method " + typeName + "." + methodName + " taking " + args.Count + " argument(s)"); return; }

        object[] values = null;
        MethodInfo method = null;
        foreach (MethodInfo m in candidates)
        {
            values = ConvertArgs(m.GetParameters(), args);
            if (values != null) { method = m; break; }
        }
        if (method == null) { Out("cannot read the arguments for " + typeName + "." + methodName); return; }

        object instance = null;
        if (!method.IsStatic)
        {
            List<Component> live = EngineLoop.FindScripts(type);
            if (live.Count <= index) { Out("no active " + typeName + (index > 0 ? "[" + index + "]" : "") + " (found " + live.Count + ")"); return; }
            instance = live[index];
        }
        object result;
        try
        {
            result = method.Invoke(instance, values);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException ?? e);
            return;
        }
        IEnumerator routine = result as IEnumerator;
        MonoBehaviour mb = instance as MonoBehaviour;
        if (routine != null && mb != null) mb.StartCoroutine(routine);
        else if (method.ReturnType != typeof(void)) Out(typeName + "." + methodName + " returned " + (result ?? "null"));
    }

    static object[] ConvertArgs(ParameterInfo[] ps, List<string> args)
    {
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            if (i >= args.Count) { values[i] = ps[i].DefaultValue; continue; }
            Type t = ps[i].ParameterType;
            string a = args[i];
            try
            {
                if (t == typeof(string)) values[i] = a;
                else if (t.IsEnum) values[i] = Enum.Parse(t, a, true);
                else if (t == typeof(bool)) values[i] = a == "1" || bool.Parse(a);
                else if (t.IsPrimitive || t == typeof(decimal)) values[i] = System.Convert.ChangeType(a, t, CultureInfo.InvariantCulture);
                else return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        return values;
    }

    /// <summary>Prints every active, enabled Text that shows something, with its path.</summary>
    static void Show()
    {
        int shown = 0, empty = 0;
        foreach (GameObject go in EngineLoop.ActiveObjects())
        {
            foreach (Text t in go.GetComponents<Text>())
            {
                if (t == null || !t.enabled) continue;
                if (string.IsNullOrEmpty(t.text)) { empty++; continue; }
                Out("  " + EngineLoop.PathOf(go) + ": " + t.text.Replace("\r", "").Replace("\n", "\\n"));
                shown++;
            }
        }
        Out("show: " + shown + " text(s)" + (empty > 0 ? ", " + empty + " empty not listed" : ""));
    }

    /// <summary>Lists the active objects that carry scripts, with the scripts' class names.</summary>
    static void Objects()
    {
        foreach (GameObject go in EngineLoop.ActiveObjects())
        {
            List<string> names = new List<string>();
            foreach (Component c in go.GetComponents<Component>())
                if (c is MonoBehaviour && c.GetType().Assembly != typeof(MonoBehaviour).Assembly) names.Add(c.GetType().Name);
            if (names.Count > 0) Out("  " + EngineLoop.PathOf(go) + " [" + string.Join(", ", names) + "]");
        }
    }

    /// <summary>
    /// Types text into an input field and ends editing: "type Type TEXT" into the field under the live object of that
    /// script type ("type Type/Child TEXT": under that child of it), "type TEXT" into the last active input field.
    /// </summary>
    static void TypeText(string rest)
    {
        InputField field = null;
        string text = rest;
        int space = rest.IndexOf(' ');
        string name = space > 0 ? rest.Substring(0, space) : "", child = null;
        if (name.IndexOf('/') > 0) { child = name.Substring(name.IndexOf('/') + 1); name = name.Substring(0, name.IndexOf('/')); }
        Type owner = space > 0 ? SceneBuilder.FindType(name) : null;
        if (owner != null && typeof(Component).IsAssignableFrom(owner))
        {
            List<Component> live = EngineLoop.FindScripts(owner);
            if (live.Count == 0) { Out("no active " + owner.Name); return; }
            Transform under = child != null ? live[0].transform.Find(child) : live[0].transform;
            if (under == null) { Out("no child " + child + " under " + owner.Name); return; }
            foreach (InputField f in under.GetComponentsInChildren<InputField>())
                if (f.enabled) { field = f; break; }
            text = rest.Substring(space + 1).Trim();
        }
        else
        {
            foreach (GameObject go in EngineLoop.ActiveObjects())
                foreach (InputField f in go.GetComponents<InputField>())
                    if (f.enabled) field = f;
        }
        if (text.Length > 1 && text.StartsWith("\"", StringComparison.Ordinal) && text.EndsWith("\"", StringComparison.Ordinal))
            text = text.Substring(1, text.Length - 2);
        if (field == null) { Out("no active input field"); return; }
        field.text = text;
        field.DeactivateInputField();
        Out("typed into " + EngineLoop.PathOf(field.gameObject));
    }
}

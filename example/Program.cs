// The example host does the engine's part: it builds the scene, runs the frames and reads one command a
// line from standard input (touches, button clicks, panels and `show`, the screen as text). At the end of
// the input or on `quit` it saves PlayerPrefs, as Unity does when the application quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Belnolio.Panels;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Printed at start, after an unknown command and whenever a command's words cannot be used, so
    /// it lists every form Execute accepts.
    /// </summary>
    public const string Commands = "press, release, move X Y, wait SECONDS, click Panel.Method [ARGUMENT], open Panel, close Panel, show, quit";

    /// <summary>
    /// The panels that were active at the last report; ReportPanels compares against this set to
    /// print only what opened or closed since then.
    /// </summary>
    private static HashSet<WooPanel> openPanels = new HashSet<WooPanel>();

    public static void Main()
    {
        // With the invariant culture, times and positions print with a dot as the decimal
        // separator whatever the machine's locale is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start();
        Console.WriteLine("Commands: " + Commands);
        string line;
        // The loop stops at the end of input, when ReadLine returns null, or when Execute returns
        // false for quit.
        while ((line = Console.ReadLine()) != null && Execute(line))
        {
        }
        // PlayerPrefs.Save runs on both ways out of the loop, so the level, best score and mute
        // settings stored through PlayerPrefs are kept for the next run.
        PlayerPrefs.Save();
    }

    /// <summary>Loads the scene and runs its first frame, with the pointer in the middle of the screen; reports the input panel's taps and swipes.</summary>
    public static void Start()
    {
        Scene.Build();
        // One frame runs before the listeners are attached and before the pointer is placed.
        EngineHost.Frame();
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        var input = PanelManager.GetPanel<InputPanel>();
        input.OnTap.AddListener(position => Console.WriteLine("[input] tap"));
        input.OnSwipeLeft.AddListener(() => Console.WriteLine("[input] swipe left"));
        input.OnSwipeRight.AddListener(() => Console.WriteLine("[input] swipe right"));
        input.OnSwipeUp.AddListener(() => Console.WriteLine("[input] swipe up"));
        input.OnSwipeDown.AddListener(() => Console.WriteLine("[input] swipe down"));
        // Taking the first snapshot here means the panels open at startup are not reported as
        // opening by the first command.
        openPanels = OpenPanels();
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Execute(string line)
    {
        // Empty entries are dropped, so repeated spaces between words do not shift the arguments.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without an echo or a panel report.
        if (words.Length == 0 || words[0].StartsWith("#"))
            return true;
        Console.WriteLine("> " + string.Join(" ", words));
        var input = PanelManager.GetPanel<InputPanel>();
        try
        {
            switch (words[0])
            {
                case "press":
                    // Press and release reach the input panel only while it is active in the
                    // hierarchy; otherwise they are ignored and nothing is printed.
                    if (input.gameObject.activeInHierarchy)
                        input.OnPointerDown(new PointerEventData { position = Input.mousePosition });
                    break;
                case "release":
                    if (input.gameObject.activeInHierarchy)
                        input.OnPointerUp(new PointerEventData { position = Input.mousePosition });
                    break;
                case "move":
                    // Only the pointer position changes here; press and release read it from
                    // Input.mousePosition, so a drag is press, move, release.
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                    break;
                case "wait":
                    // The frame count is seconds divided by the frame time, rounded. If deltaTime
                    // is 0.02, "wait 1" runs 50 frames, and a wait shorter than half a frame runs
                    // none. A report after each frame stamps every open or close with the time it
                    // happened.
                    for (int frames = Mathf.RoundToInt(Number(words[1]) / Time.deltaTime); frames > 0; frames--)
                    {
                        EngineHost.Frame();
                        ReportPanels();
                    }
                    break;
                case "click":
                    // Every word after the button name is passed on as an argument string.
                    Click(words[1], words.Skip(2).ToArray());
                    break;
                case "open":
                    // FindPanel has already printed the miss, so a null result just does nothing.
                    FindPanel(words[1])?.Open();
                    break;
                case "close":
                    FindPanel(words[1])?.Close();
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0] + " (commands: " + Commands + ")");
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is InvalidCastException)
        {
            Console.WriteLine("usage: " + Commands);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
        // This report runs after every echoed command, including failed ones, so panels opened or
        // closed by the command are printed right after it.
        ReportPanels();
        return true;
    }

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// Matches on the simple type name and includes inactive objects, so a closed panel can be
    /// found and opened; the first match wins.
    /// </summary>
    private static WooPanel FindPanel(string name)
    {
        var panel = UnityEngine.Object.FindObjectsOfType<WooPanel>(true).FirstOrDefault(p => p.GetType().Name == name);
        if (panel == null)
            Console.WriteLine("no panel " + name);
        return panel;
    }

    // A button calls a public method of a component on an open panel (or of a manager); what it returns is printed.
    private static void Click(string button, string[] arguments)
    {
        // "Panel.Method" is split at the dot. If no component has the first name, this prints "no
        // button". If one does but the dot is missing, names[1] throws and Execute prints usage.
        var names = button.Split('.');
        // Searches every MonoBehaviour, inactive ones too, so a closed panel gets "is not open"
        // rather than "no button".
        var target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true).FirstOrDefault(c => c.GetType().Name == names[0]);
        // The overload is chosen only by name and argument count; the first public method that
        // matches is used.
        var method = target?.GetType().GetMethods().FirstOrDefault(m => m.Name == names[1] && m.GetParameters().Length == arguments.Length);
        if (method == null)
            Console.WriteLine("no button " + button);
        else if (!target.gameObject.activeInHierarchy)
            Console.WriteLine(names[0] + " is not open");
        else
        {
            // Each argument string is converted to its parameter's type with the invariant
            // culture, for example "3" to an int or "0.5" to a float.
            var values = method.GetParameters().Select((p, i) => Convert.ChangeType(arguments[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            var result = method.Invoke(target, values);
            // Void methods print nothing; a null result prints as "null".
            if (method.ReturnType != typeof(void))
                Console.WriteLine(names[0] + "." + names[1] + " returned " + (result ?? "null"));
        }
    }

    /// <summary>
    /// Without the includeInactive flag FindObjectsOfType returns only active objects, so this set
    /// is exactly the open panels.
    /// </summary>
    private static HashSet<WooPanel> OpenPanels() => UnityEngine.Object.FindObjectsOfType<WooPanel>().ToHashSet();

    private static void ReportPanels()
    {
        // Panels in the new set but not the old one opened; panels in the old set but not the new
        // one closed. The new set then becomes the baseline.
        var now = OpenPanels();
        foreach (var panel in now.Except(openPanels))
            Console.WriteLine($"[{Time.time:0.00}s] {panel.GetType().Name} opens");
        foreach (var panel in openPanels.Except(now))
            Console.WriteLine($"[{Time.time:0.00}s] {panel.GetType().Name} closes");
        openPanels = now;
    }

    /// <summary>The game's state on one line, the next rings of the tower, then each open panel with its texts and images.</summary>
    public static void Show()
    {
        var level = LevelManager.Instance;
        var score = ScoreManager.Instance;
        var ball = StackFallManager.Instance.Ball;
        // Names of the particle systems that are playing right now.
        var particles = UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Where(p => p.isPlaying).Select(p => p.name);
        Console.WriteLine($"[{Time.time:0.00}s] {GameManager.Instance.State} | level {level.Level} progress {level.GetCurrentProgress():0.0}/{level.CurrentLevelProgressRequirement.RequiredProgress} "
            + $"| score {score.Score} best {score.BestScore} | ball y {ball.position.y:0.00} {(ball.GetComponent<MeshRenderer>().enabled ? "shown" : "hidden")} "
            + $"colour {ball.GetComponent<SkinColorSetterBehaviour>().MeshCT}{(PerfectManager.Instance.IsPerfect ? " PERFECT" : "")} | skin {SkinsManager.Instance.ActiveSkin.Name} "
            + $"| segments {StackFallManager.Instance.Segments.Count} flying pieces {UnityEngine.Object.FindObjectsOfType<ExtraGravityBehaviour>().Length} "
            + $"decals {UnityEngine.Object.FindObjectsOfType<DecalBehaviour>().Length} particles [{string.Join(", ", particles)}] "
            + $"| cross promo {(VoodooSauce.CrossPromoShown ? "shown" : "hidden")} | sound {(AudioManager.Instance.MusicMuted ? "muted" : "on")} "
            + $"| installed {UnityEngine.Object.FindObjectOfType<InstallTimeUtility>().InstallUnixSecondsTimestamp}");
        // Only the first three entries of the Segments list are printed.
        foreach (var segment in StackFallManager.Instance.Segments.Take(3))
        {
            var pieces = segment.GetComponentsInChildren<PercussionBehaviour>();
            // Each piece shows as "Bad" if its colour type is Bad, otherwise as its material
            // colour in hex.
            Console.WriteLine($"  ring y {segment.transform.position.y:0} turned {segment.transform.eulerAngles.y:0} scale {segment.transform.localScale.x:0.00}: "
                + string.Join(" ", pieces.Select(p => p.GetComponent<SkinColorSetterBehaviour>().MeshCT == SkinColorSetterBehaviour.SkinColorType.Bad ? "Bad" : Rgb(p.GetComponent<MeshRenderer>().sharedMaterial.color))));
        }
        // Only active panels are listed, because FindObjectsOfType is called without
        // includeInactive.
        foreach (var panel in UnityEngine.Object.FindObjectsOfType<WooPanel>())
        {
            var texts = panel.GetComponentsInChildren<TextMeshProUGUI>().Where(t => t.enabled).Select(t => $"{t.name}=\"{t.text}\"");
            // Each image shows "off " if it is disabled, then its alpha. The fill appears only
            // when below 1, and the local x only when it is not zero.
            var images = panel.GetComponentsInChildren<Image>().Select(i => $"{i.name}[{(i.enabled ? "" : "off ")}a{i.color.a:0.00}"
                + (i.fillAmount < 1 ? $" fill {i.fillAmount:0.00}" : "") + (i.transform.localPosition.x != 0 ? $" x {i.transform.localPosition.x:0}" : "") + "]");
            var sliders = panel.GetComponentsInChildren<Slider>().Select(s => $"{s.name}={s.value:0.00}");
            // Texts, then images, then sliders, in child order; adjacent identical entries are
            // merged by Squeeze.
            Console.WriteLine($"  {panel.GetType().Name}: {Squeeze(texts.Concat(images).Concat(sliders))}");
        }
    }

    // Runs of the same item, such as the stage slider's indicators, are written once with their count.
    private static string Squeeze(IEnumerable<string> items)
    {
        // Only neighbouring equal strings merge: "a a b a" becomes "a x2 b a".
        var runs = new List<(string item, int count)>();
        foreach (var item in items)
            if (runs.Count > 0 && runs[^1].item == item)
                runs[^1] = (item, runs[^1].count + 1);
            else
                runs.Add((item, 1));
        return string.Join(" ", runs.Select(run => run.count > 1 ? $"{run.item} x{run.count}" : run.item));
    }

    /// <summary>
    /// Each channel is scaled to 0–255 and truncated, so a red of 0.5 gives 127, written 7F.
    /// </summary>
    private static string Rgb(Color color) => $"#{(int)(color.r * 255):X2}{(int)(color.g * 255):X2}{(int)(color.b * 255):X2}";
}

// The host stands in for the engine player: it registers the game's two scenes (built in code), loads
// scene 0, steps the frame loop and reads a player's commands from standard input, one a line:
// wait S, key NAME, swipe DX DY, click NAME, slide NAME VALUE, tap NAME, screen.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Both the default and the current culture are set to invariant, so float.Parse reads
        // "0.5" with a dot and every printed number uses a dot whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string seed = Environment.GetEnvironmentVariable("SEED");
        // Only a set, non-empty SEED seeds the generator; otherwise it is left as it is.
        if (!string.IsNullOrEmpty(seed)) UnityEngine.Random.InitState(int.Parse(seed));
        // The scenes must be registered before LoadScene(0) asks for scene 0.
        Scenes.Register();
        Engine.LoadScene(0);
        string line;
        // Commands are read until end of input; a null line ends the loop and Main returns.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // Each command is echoed with "> " so its effects in the output follow the command
            // that caused them.
            Console.WriteLine("> " + line);
            // Only format, argument and index errors are reported, and the loop goes on. For
            // example, "swipe 5" has no DY, so words[2] throws IndexOutOfRangeException. Any other
            // exception is not caught here.
            try { Run(line); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("host: can't read \"" + line + "\": " + e.Message);
            }
        }
    }

    static void Run(string line)
    {
        // Empty entries are removed, so repeated spaces make no empty words. The trimmed line is
        // never empty here, so words[0] always exists.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // rest keeps the inner spaces after the command word, so names with spaces pass whole:
        // "click Best Distance" gives rest "Best Distance".
        string rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "wait":
                // Seconds are turned into a rounded count of frames. A duration under half a
                // frame, or a negative one, gives a count of zero or less, and no frame is
                // stepped.
                for (int i = (int)Math.Round(float.Parse(words[1]) / Engine.FrameSeconds); i > 0; i--) Engine.Step();
                break;
            case "key":
                // Enum.Parse matches the exact KeyCode name; an unknown name throws
                // ArgumentException, which Main reports.
                Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                break;
            case "swipe":
                Swipe(float.Parse(words[1]), float.Parse(words[2]));
                break;
            case "click":
                Click(rest);
                break;
            case "slide":
                // The name is rest up to its last space and the value is the last word: "slide
                // MusicVolume 7" gives "MusicVolume" and 7. With no value, LastIndexOf returns -1
                // and Substring throws an ArgumentException that Main catches.
                Slide(rest.Substring(0, rest.LastIndexOf(' ')), float.Parse(words[words.Length - 1]));
                break;
            case "tap":
                Tap(rest);
                break;
            case "screen":
                ScreenView.Print();
                break;
            default:
                Console.WriteLine("host: commands are wait, key, swipe, click, slide, tap, screen");
                break;
        }
    }

    static void Swipe(float dx, float dy)
    {
        // Only the first ControlInputs found is used. Pointer-down at the screen centre and
        // pointer-up offset by DX, DY happen with no frame stepped between them.
        ControlInputs area = UnityEngine.Object.FindObjectsOfType<ControlInputs>().FirstOrDefault();
        if (area == null) { Console.WriteLine("host: no swipe area on screen"); return; }
        Vector2 centre = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        area.OnPointerDown(new PointerEventData { position = centre });
        area.OnPointerUp(new PointerEventData { position = centre + new Vector2(dx, dy) });
    }

    static void Click(string name)
    {
        // Matching is by exact name. A Button wins over a Toggle of the same name, and a toggle is
        // clicked by flipping isOn.
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
        Toggle toggle = UnityEngine.Object.FindObjectsOfType<Toggle>().FirstOrDefault(b => b.name == name);
        if (button != null) button.onClick.Invoke();
        else if (toggle != null) toggle.isOn = !toggle.isOn;
        else Console.WriteLine("host: nothing to click named " + name);
    }

    static void Slide(string name, float value)
    {
        Slider slider = UnityEngine.Object.FindObjectsOfType<Slider>().FirstOrDefault(s => s.name == name);
        if (slider == null) Console.WriteLine("host: no slider named " + name);
        else slider.value = value;
    }

    static void Tap(string name)
    {
        // The target is the nearest non-UI transform whose name starts with the given text,
        // measured from the runner, or from the origin when there is no runner. So "tap
        // Standalone" picks whichever of Standalone Smile and Standalone Shroom is closer.
        // RectTransforms are excluded so canvas objects never match.
        Vector3 from = Player.playerTransform != null ? Player.playerTransform.position : Vector3.zero;
        Transform target = UnityEngine.Object.FindObjectsOfType<Transform>()
            .Where(t => t.name.StartsWith(name) && !(t is RectTransform))
            .OrderBy(t => Vector3.Distance(t.position, from)).FirstOrDefault();
        if (target == null) Console.WriteLine("host: nothing to tap named " + name);
        else target.gameObject.SendMessage("OnMouseDown");
    }
}

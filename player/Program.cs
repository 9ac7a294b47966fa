using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the main scene, runs its frames at 60 a second of game time and reads commands from
/// standard input, one a line, until the input ends or the game quits:
/// wait SECONDS | tap NAME [N] | key escape | show
/// </summary>
public static class Program {
    public const float FrameLength = 1f / 60;

    public static void Main() {
        Start();
        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null) Execute(line, Console.Out);
    }

    /// <summary>Builds and activates the scene and runs its first frame.</summary>
    public static void Start() {
        SceneBuilder.Build();
        Host.RunFrame(FrameLength);
    }

    public static void Execute(string line, TextWriter output) {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int n = 1;
        switch (words.FirstOrDefault()) {
            case null:
                break;
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                Wait(seconds);
                break;
            case "tap" when words.Length == 2 || words.Length == 3 && int.TryParse(words[2], out n):
                if (!Tap(words[1], n)) output.WriteLine("no active button " + words[1]);
                break;
            case "key" when words.Length == 2 && words[1] == "escape":
                Host.PressKey(KeyCode.Escape);
                Host.RunFrame(FrameLength);
                break;
            case "show":
                output.Write(Show());
                break;
            default:
                output.WriteLine("commands: wait SECONDS | tap NAME [N] | key escape | show");
                break;
        }
    }

    public static void Wait(float seconds) {
        for (int i = 0; i < Math.Round(seconds / FrameLength) && !Host.quitRequested; i++) Host.RunFrame(FrameLength);
    }

    /// <summary>Taps the Nth (from 1) active button of that name in hierarchy order, then runs a frame.
    /// A button that is not interactable takes the tap and does nothing.</summary>
    public static bool Tap(string name, int n = 1) {
        var button = Host.ActiveObjects().Where(o => o.name == name).Select(o => o.GetComponent<Button>())
                         .Where(b => b != null).Skip(n - 1).FirstOrDefault();
        if (button == null) return false;
        if (button.interactable) button.onClick.Invoke();
        Host.RunFrame(FrameLength);
        return true;
    }

    /// <summary>Every active object indented by depth, with its text, sprite, colour and whether it is a
    /// button; then what the audio sources play.</summary>
    public static string Show() {
        var screen = new StringBuilder();
        foreach (var o in Host.ActiveObjects()) {
            int depth = 0;
            for (var t = o.transform.parent; t != null; t = t.parent) depth++;
            screen.Append(' ', depth * 2).Append(o.name);
            if (o.GetComponent<Text>() is Text text) screen.Append(" \"").Append(text.text).Append('"');
            if (o.GetComponent<Image>()?.sprite is Sprite sprite) screen.Append(" [").Append(sprite.name).Append(']');
            if (o.GetComponent<Graphic>() is Graphic graphic && !graphic.color.Equals(Color.white)) screen.Append(' ').Append(graphic.color);
            if (o.GetComponent<Slider>() is Slider slider) screen.Append(" value ").Append(slider.value.ToString("F2"));
            if (o.GetComponent<Button>() is Button button) screen.Append(button.interactable ? " (button)" : " (button, not interactable)");
            screen.AppendLine();
        }
        foreach (var audio in UnityEngine.Object.FindObjectOfType<AudioController>().GetComponents<AudioSource>())
            screen.Append("audio: ").Append(audio.isPlaying ? audio.clip.name + " playing" : "stopped")
                  .Append("; one shots: ").AppendLine(string.Join(", ", audio.playedOneShots.Select(c => c.name)));
        screen.Append("volume ").AppendLine(AudioListener.volume.ToString(CultureInfo.InvariantCulture));
        return screen.ToString();
    }
}

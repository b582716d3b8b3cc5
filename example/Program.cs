using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the engine: loads "Menu", reads one input line at a time, runs the frames it asks for and
/// prints what the screen shows.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Application.platform = args.Contains("--android") ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        Scenes.Register();
        Engine.Start("Menu");
        Console.WriteLine(Show());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Do(line);
            Console.WriteLine(Application.quitRequested ? "The application has quit." : Show());
        }
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static void Hold(float seconds, IEnumerable<string> names)
    {
        foreach (string name in names)
        {
            Input.Hold(name);
        }
        Engine.Run(seconds);
        // One frame with nothing held, so that the game sees the release.
        Input.Release();
        Engine.Frame();
    }

    /// <summary>
    /// Runs one input line: wait, hold, press, click or touch.
    /// </summary>
    public static void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait":
                Engine.Run(Number(words[1]));
                break;
            case "hold":
                Hold(Number(words[1]), words.Skip(2));
                break;
            case "press":
                Hold(Engine.FrameTime, words.Skip(1));
                break;
            case "click":
                Button button = Engine.Objects.Where(o => o.activeInHierarchy && o.name == words[1])
                    .Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null && b.enabled);
                if (button == null)
                {
                    Console.WriteLine("No button " + words[1] + " on the screen.");
                    break;
                }
                button.onClick.Invoke();
                // The click's frame, then the first frame of a scene that it loads, as drawn.
                Engine.Frame();
                Engine.Frame();
                break;
            case "touch":
                Input.HoldTouch(new Vector2(Number(words[1]), Number(words[2])));
                Hold(Number(words[3]), new string[0]);
                break;
            default:
                Console.WriteLine("Lines: wait S | hold S NAME[=VALUE] ... | press NAME ... | click NAME | touch X Y S");
                break;
        }
    }

    static string Letter(Color c)
    {
        Color[] colors = { Color.white, Color.black, Color.blue, Color.green, Color.red, Color.yellow };
        float[] gaps = colors.Select(k => Math.Abs(k.r - c.r) + Math.Abs(k.g - c.g) + Math.Abs(k.b - c.b)).ToArray();
        return "WKBGRY".Substring(Array.IndexOf(gaps, gaps.Min()), 1);
    }

    static string Width(HpBar bar)
    {
        return bar.hpBar.rectTransform.sizeDelta.x.ToString("0.#", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// What the screen shows, as text.
    /// </summary>
    public static string Show()
    {
        StringBuilder s = new StringBuilder();
        List<GameObject> shown = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        s.AppendLine("Scene " + Engine.Scene + ", time scale " + Time.timeScale + (Cursor.visible ? ", cursor shown" : ""));
        foreach (Text text in shown.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.enabled))
        {
            s.AppendLine("Text: " + text.text);
        }
        string panels = string.Join(" ", shown.Where(o => o.name.EndsWith("Panel") || o.name.EndsWith("Screen")).Select(o => o.name));
        string buttons = string.Join(" ", shown.Where(o => o.GetComponent<Button>() != null)
            .Select(o => o == EventSystem.current.currentSelectedGameObject ? "[" + o.name + "]" : o.name));
        s.AppendLine("Panels: " + panels + "\nButtons: " + buttons);
        Player player = Object.FindObjectOfType<Player>();
        if (player != null)
        {
            s.AppendLine("Player at " + player.transform.position + ", " + player.CurrentState + (player.enabled ? "" : " (disabled)")
                + ", hp bar " + Width(player.hpBarPlayer) + ", W bar " + player.panelButtonW.localScale.y.ToString("0.##")
                + ", E bar " + player.panelButtonE.localScale.y.ToString("0.##"));
        }
        foreach (EnemyGround golem in Object.FindObjectsOfType<EnemyGround>())
        {
            HpBar bar = golem.transform.Find("HpBar").GetComponent<HpBar>();
            bool visible = golem.transform.Find("Body").GetComponent<Renderer>().enabled;
            s.AppendLine(golem.GetType().Name + " at " + golem.transform.position + ", hp bar " + Width(bar) + (visible ? ", shown" : ", hidden"));
        }
        string effects = string.Join(" ", shown.Where(o => o.GetComponent<LifeTimeDestroyer>() != null).Select(o => o.name.Replace("(Clone)", "")));
        if (effects != "")
        {
            s.AppendLine("Effects: " + effects);
        }
        foreach (IGrouping<float, SquareBehaviour> row in Object.FindObjectsOfType<SquareBehaviour>().GroupBy(t => t.transform.position.z))
        {
            s.AppendLine("Tiles " + string.Concat(row.OrderBy(t => t.transform.position.x).Select(t => Letter(t.Rend.material.color))));
        }
        CameraDampening cam = Object.FindObjectOfType<CameraDampening>();
        if (cam != null)
        {
            s.AppendLine("Camera at " + cam.transform.position);
        }
        return s.ToString();
    }
}

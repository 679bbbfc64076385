using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The start: loads the main menu, then runs frames of 0.02 s on typed commands, one a line, until
/// the input ends or the game quits. Each command but show and wait is followed by one frame.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Host.LoadScene("MainMenu");
        Host.Frame();
        Console.WriteLine("scene MainMenu");
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            string scene = Host.scene;
            string answer;
            try
            {
                answer = Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                answer = null;
            }
            Console.WriteLine(answer ?? "can't read: " + line);
            if (Host.scene != scene)
            {
                // One frame, so that the new scene has started before the next line.
                Host.Frame();
                Console.WriteLine("scene " + Host.scene);
            }
        }
        if (Host.quit)
        {
            Console.WriteLine("the game quit");
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static string Run(string[] words)
    {
        // A name that both maps hold reaches both; the one disabled when the input comes ignores it.
        InputAction[] all = words.Length > 1 ? Scenes.Actions(words[1]) : new InputAction[0];
        InputAction[] actions = all.Where(a => a.enabled).ToArray();
        switch (words.Length > 0 ? words[0] : "")
        {
            case "hold" when all.Length > 0 && words.Length <= 4:
                var value = new Vector2(Number(words[2]), words.Length > 3 ? Number(words[3]) : 0);
                foreach (InputAction action in actions) action.Set(value);
                Host.Frame();
                return words[1] + " held at " + value;
            case "press" when all.Length > 0 && words.Length == 2:
                foreach (InputAction action in actions) action.Press();
                Host.Frame();
                return words[1] + " pressed";
            case "key" when words.Length == 2:
                Host.PressKey(Enum.Parse<KeyCode>(words[1]));
                Host.Frame();
                return words[1] + " down";
            case "click" when words.Length == 2 && words[1].Contains('.'):
                return Click(words[1].Split('.')[0], words[1].Split('.')[1]);
            case "slide" when words.Length == 3:
                Slider slider = Host.Objects.FirstOrDefault(g => g.name == words[1])?.GetComponent<Slider>();
                if (slider == null) return null;
                slider.value = Number(words[2]);
                Host.Frame();
                return words[1] + " at " + slider.value.ToString("F2", CultureInfo.InvariantCulture);
            case "wait" when words.Length == 2:
                Host.Run(Number(words[1]));
                return "waited " + words[1] + " s";
            case "show" when words.Length == 1:
                return Show();
        }
        return null;
    }

    /// <summary>What a UI button wired to the method of the scene's behaviour does.</summary>
    static string Click(string typeName, string methodName)
    {
        Type type = typeof(MenuManager).Assembly.GetType(typeName);
        Component target = type == null ? null : Host.Objects.Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        MethodInfo method = target?.GetType().GetMethod(methodName, Type.EmptyTypes);
        if (method == null) return null;
        method.Invoke(target, null);
        Host.Frame();
        return "clicked " + typeName + "." + methodName;
    }

    // CameraBuilder keeps its preview to itself; on screen it is plain to see.
    static readonly FieldInfo previewField = typeof(CameraBuilder).GetField("preview", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>The car's root blocks counted by type name, in type order.</summary>
    static string Blocks(VoxelGrid grid)
    {
        // The game's own record of a car holds one x,y,z,type,variant entry for each root block.
        return string.Join(", ", TemplateManager.CreateTemplateFromGrid(grid).Split(':', StringSplitOptions.RemoveEmptyEntries)
            .GroupBy(entry => int.Parse(entry.Split(',')[3])).OrderBy(g => g.Key)
            .Select(g => VoxelManager.instance.voxelTypes[g.Key].name + " " + g.Count()));
    }

    /// <summary>What the screen and the speakers would give.</summary>
    static string Show()
    {
        var lines = new System.Collections.Generic.List<string> { "scene " + Host.scene };
        foreach (GameObject go in Host.Objects.Where(g => g.activeInHierarchy))
        {
            Transform parent = go.transform.parent;
            if (go.tag == "Player" || go.tag == "Enemy")
            {
                lines.Add(go.tag + " " + go.name + " at " + go.transform.position + ": " + Blocks(go.GetComponent<VoxelGrid>()));
            }
            else if (go.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text)
            {
                lines.Add("text " + go.name + ": " + text.text?.Replace("\n", " / "));
            }
            else if (go.GetComponent<Slider>() is Slider slider)
            {
                lines.Add("slider " + go.name + ": " + slider.value.ToString("F2", CultureInfo.InvariantCulture));
            }
            else if (go.GetComponent<Image>() is Image image)
            {
                lines.Add("button " + go.name + " (" + image.sprite?.name + ")");
            }
            else if (parent != null && parent.parent == null && parent.gameObject.name == "Canvas")
            {
                lines.Add("panel " + go.name);
            }
            if (go.GetComponent<CameraBuilder>() is CameraBuilder builder && previewField.GetValue(builder) is GameObject preview && preview)
            {
                lines.Add("preview " + preview.name + " at " + preview.transform.localPosition);
            }
            foreach (AudioSource source in go.GetComponents<AudioSource>().Where(s => s.isPlaying))
            {
                lines.Add("sound " + source.clip.name + " at volume " + source.volume.ToString("F2", CultureInfo.InvariantCulture));
            }
        }
        return string.Join(Environment.NewLine, lines);
    }
}

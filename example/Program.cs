// The host: plays Unity's part for the game's scripts through the stand-in in stubs/.
// It builds the scenes (Scenes.cs) and reads one command a line from standard input.
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
    public static void Main()
    {
        Engine.Start(Scenes.All);
        for (string line; !Engine.Quit && (line = Console.ReadLine()) != null;)
        {
            Run(line);
        }
    }

    // press KEY, release KEY, wait SECONDS, click NAME, hover NAME, leave NAME, show
    public static void Run(string line)
    {
        string[] parts = line.Trim().Split(' ', 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "press":
            case "release":
                Engine.Key(arg, parts[0] == "press");
                Engine.Frame();
                break;
            case "wait":
                for (int i = (int)Math.Round(double.Parse(arg, CultureInfo.InvariantCulture) / Engine.Step); i > 0; i--)
                {
                    Engine.Frame();
                }
                break;
            case "click":
                Pointer<IPointerClickHandler>(arg, handler => handler.OnPointerClick(new PointerEventData()));
                break;
            case "hover":
                Pointer<IPointerEnterHandler>(arg, handler => handler.OnPointerEnter(new PointerEventData()));
                break;
            case "leave":
                Pointer<IPointerExitHandler>(arg, handler => handler.OnPointerExit(new PointerEventData()));
                break;
            case "show":
                Show();
                break;
            case "":
                break;
            default:
                Engine.Print($"unknown command: {line}");
                break;
        }
    }

    private static void Pointer<T>(string name, Action<T> send)
    {
        GameObject target = Engine.Find(name);
        if (target == null)
        {
            Engine.Print($"no active object named {name}");
            return;
        }
        foreach (T handler in target.GetComponents<T>())
        {
            send(handler);
        }
        Engine.Frame();
    }

    // Each active object with a visible sprite or text: name, position, sprite, colour, text.
    private static void Show()
    {
        Engine.Print($"scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
        foreach (GameObject g in Engine.Objects.Where(g => g.activeInHierarchy))
        {
            SpriteRenderer sprite = g.GetComponent<SpriteRenderer>();
            TMP_Text text = g.GetComponent<TMP_Text>();
            bool drawn = sprite != null && sprite.enabled, written = text != null && text.enabled;
            if (!drawn && !written) continue;
            Engine.Print($"{Path(g.transform)} {g.transform.position}" +
                         (drawn ? $" sprite={sprite.sprite?.name} color={sprite.color}" : "") +
                         (written ? $" text=\"{text.text}\"" : ""));
        }
    }


    private static string Path(Transform t) => t.parent == null ? t.name : $"{Path(t.parent)}/{t.name}";
}

// The host's UI button: a click calls the method that it is wired to, as Unity's Button.onClick would.
public class Button : MonoBehaviour, IPointerClickHandler
{
    public MonoBehaviour target;
    public string method;

    public void OnPointerClick(PointerEventData eventData)
    {
        target.GetType().GetMethod(method).Invoke(target, null);
    }
}

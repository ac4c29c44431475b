// The example host: does Unity's part for the game's scripts. It registers the placeholder assets
// and the scenes, loads scene 0, runs the frames and reads a player's input from standard input:
//   tap <name>                a Button (click) or Toggle (switch) of that name
//   press <name> / release <name>   a held button, such as Fire, or a joystick
//   drag <joystick> <x> <y>   touch a joystick and drag it by x, y pixels (release ends the touch)
//   set <slider> <value>      move a slider
//   key <KeyCode>             press a key for one frame
//   wait <seconds>            run the frames
//   status                    what the screen shows: level, player, weapon, goal, zombies, messages
//   answer yes|no             answer the native dialog that is open
//   network off|on            take the device off the network, or back on
//   quit
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public const float Frame = 0.02f;

    public static void Main(string[] args)
    {
        Game.Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            try { Console.WriteLine("> " + line + ": " + Command(words)); }
            catch (Exception e) { Console.WriteLine("> " + line + ": " + e.Message); }
            if (Application.isQuitting) break;
        }
        Application.Quit();
    }

    public static string Command(string[] words)
    {
        string name = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                EngineHost.Run(float.Parse(name, System.Globalization.CultureInfo.InvariantCulture), Frame);
                return "waited";
            case "status":
                return Status();
            case "key":
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
                EngineHost.Step(Frame);
                return "pressed";
            case "answer":
                var dialog = UnityEngine.Object.FindObjectOfType<AndroidDialog>();
                if (dialog == null) return "no dialog is open";
                dialog.Answer(name == "yes" ? AndroidDialogResult.YES : AndroidDialogResult.NO);
                EngineHost.Step(Frame);
                return "answered";
            case "network":
                Application.internetReachability = name == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                return "network " + name;
        }
        var target = GameObject.Find(name);
        if (target == null) return "no active object named " + name;
        var pointer = new PointerEventData { position = new Vector2(float.Parse(words.ElementAtOrDefault(2) ?? "0"), float.Parse(words.ElementAtOrDefault(3) ?? "0")) };
        string result;
        switch (words[0])
        {
            case "tap":
                result = Tap(target);
                break;
            case "press":
                foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(new PointerEventData());
                result = "pressed";
                break;
            case "release":
                foreach (var h in target.GetComponents<IEndDragHandler>()) h.OnEndDrag(new PointerEventData());
                foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(new PointerEventData());
                result = "released";
                break;
            case "drag":
                foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(new PointerEventData());
                foreach (var h in target.GetComponents<IDragHandler>()) h.OnDrag(pointer);
                result = "dragged";
                break;
            case "set":
                target.GetComponent<Slider>().value = float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture);
                result = "set";
                break;
            default:
                return "unknown command";
        }
        EngineHost.Step(Frame);
        return result;
    }

    static string Text(string name)
    {
        var g = GameObject.Find(name);
        var t = g == null ? null : g.GetComponent<Text>();
        return t == null ? "-" : t.text;
    }

    public static string Status()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        var zombies = UnityEngine.Object.FindObjectsOfType<AI_Agent_Enemy>().Count(z => z.Health > 0);
        return "scene " + Application.loadedLevelName + (player == null ? "" : ", player at " + player.transform.position + ", health " + Text("Health")
            + ", weapon " + Text("WeaponName") + " " + Text("ClipText") + "/" + Text("AmmoText") + ", kills to go " + Text("KillText")
            + ", time to go " + Text("TimeText") + ", distance " + Text("DistanceText")) + ", zombies " + zombies + ", message " + Text("Text") + ", title " + Text("Title")
            + ", shop goods " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<Item>().Select(i => i.SKU));
    }

    static string Tap(GameObject target)
    {
        var button = target.GetComponent<Button>();
        if (button != null)
        {
            if (!button.interactable) return "not interactable";
            button.onClick.Invoke();
            return "tapped";
        }
        var toggle = target.GetComponent<Toggle>();
        if (toggle != null)
        {
            if (!toggle.interactable) return "not interactable";
            toggle.isOn = !toggle.isOn;
            return toggle.isOn ? "on" : "off";
        }
        return "nothing to tap";
    }
}

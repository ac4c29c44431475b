using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Interactions, the level script, dialogue and messages.
public class InteractionTests : World
{
    static Transform Player { get { return GameObject.FindGameObjectWithTag("Player").transform; } }
    static InteractionManager Manager { get { return Find<InteractionManager>(); } }

    static void MoveTo(float x, float z) { Player.position = new Vector3(x, 0.6f, z); Frames(0.1f); }

    [Fact]
    public void The_interact_button_opens_and_closes_the_nearest_door()
    {
        StartLevel(0);
        Input("tap BriefingOK");
        var door = Find<InteractionTarget_Door_Rotate>();
        Assert.Equal("Unlocked", Named("UI").GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.False(Manager.button.gameObject.activeSelf);
        MoveTo(-10, 0);
        Assert.Equal("Open", Manager.Description.text);
        Assert.Equal(Color.green, Manager.Hand.color);
        Input("press Interact");
        Input("release Interact");
        Assert.Equal("Close", Manager.Description.text);
        Frames(1.2f);
        Assert.Equal(90f, door.transform.Find("Door").localEulerAngles.y, 1);
        Assert.False(door.GetComponent<NavMeshObstacle>().enabled);
        Input("press Interact");
        Frames(1.2f);
        Assert.Equal(0f, door.transform.Find("Door").localEulerAngles.y, 1);
        Assert.True(door.GetComponent<NavMeshObstacle>().enabled);
        MoveTo(0, 0);
        Assert.False(Manager.button.gameObject.activeSelf);
    }

    [Fact]
    public void The_story_script_runs_from_its_dialogue_to_the_end_of_the_level()
    {
        StartLevel(2);
        Assert.Equal(0f, Time.timeScale);
        Input("tap OK");
        var door = Find<InteractionTarget_Door_Rotate>();
        Assert.True(door.isLocked);
        Assert.Equal("Locked", Named("UI").GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.True(Named("Target1").activeSelf);
        Assert.Equal(new Vector3(0, 0, 20), Named("TriggerSign").transform.position);
        MoveTo(0, 19);
        Assert.Null(Named("Target1"));
        Assert.Equal(1, Object.FindObjectsOfType<AI_Agent_Enemy>().Count(z => z.name.Contains("Doctor")));
        MoveTo(-4, 20);
        Assert.Equal("Use", Manager.Description.text);
        Find<InteractionTarget_SendMessage>().InteractSound = Ui.Clip("Medkit_pickup");
        Input("press Interact");
        Assert.Contains(Camera.main.GetComponents<AudioSource>(), a => a.clip != null && a.clip.name == "Medkit_pickup");
        Assert.False(door.isLocked);
        Assert.Null(Named("Switch"));
        Frames(0.2f);
        Assert.Equal(" Goal Complete!", Text("Text"));
    }

    [Fact]
    public void Dialogue_stops_time_until_OK_which_runs_the_next_step()
    {
        StartLevel(2);
        Assert.True(Named("DialoguePanel").activeSelf);
        Assert.Equal("Dr Higgs", Text("ActorName"));
        Assert.Equal("DrHiggs", Named("Actor").GetComponent<Image>().sprite.name);
        Assert.Equal("Get to the lab.", Text("Message"));
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Find<InteractionTarget_Door_Rotate>().isLocked);
        Input("tap OK");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Named("DialoguePanel"));
        Assert.True(Find<InteractionTarget_Door_Rotate>().isLocked);
        Dialogue.GetInstance().ShowDialogue(Dialogue.Actors.Logo, "No such actor");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Named("DialoguePanel"));
    }

    [Fact]
    public void Hold_fills_over_time_drop_cancels_it_and_a_nearer_target_drops_it()
    {
        StartLevel(0);
        Input("tap BriefingOK");
        var door = Find<InteractionTarget_Door_Rotate>();
        door.TimeToFill = 1;
        MoveTo(-9, 0);
        Input("press Interact");
        Frames(0.5f);
        Assert.True(Manager.Cog.gameObject.activeSelf);
        Assert.False(Manager.button.interactable);
        Assert.InRange(Manager.Progress.fillAmount, 0.4f, 0.6f);
        Input("release Interact");
        Frames(1);
        Assert.Equal(0f, Manager.Progress.fillAmount);
        Assert.True(Manager.Hand.gameObject.activeSelf);
        Assert.Equal("Open", Manager.Description.text);

        var lever = new GameObject("Lever");
        lever.transform.position = new Vector3(-11.5f, 0, 0);
        lever.layer = 2;
        lever.AddComponent<BoxCollider>().isTrigger = true;
        lever.GetComponent<BoxCollider>().size = new Vector3(2, 3, 2);
        var send = lever.AddComponent<InteractionTarget_SendMessage>();
        send.text = "Pull";
        Frames(0.1f);
        Input("press Interact");
        Frames(0.5f);
        MoveTo(-11, 0);
        Assert.Equal("Pull", Manager.Description.text);
        Frames(1);
        Assert.NotNull(Named("Lever"));
        Assert.True(Manager.button.interactable);
        send.Disable();
        Assert.Equal("Open", Manager.Description.text);
        Input("press Interact");
        Frames(1.1f);
        Assert.Equal("Close", Manager.Description.text);
    }

    [Fact]
    public void Sliding_door_waits_its_call_delay_once_then_slides_and_locks()
    {
        StartLevel(0);
        Input("tap BriefingOK");
        Material locked = new Material((Shader)null) { name = "Locked" }, open = new Material((Shader)null) { name = "Unlocked" };
        InteractionTarget_Door_Slide door = null;
        EngineHost.Build(() =>
        {
            var root = new GameObject("Lift");
            root.transform.position = new Vector3(0, 0, -15);
            root.layer = 2;
            root.AddComponent<BoxCollider>().isTrigger = true;
            root.GetComponent<BoxCollider>().size = new Vector3(4, 3, 4);
            root.AddComponent<NavMeshObstacle>();
            foreach (var path in new[] { "Doors/DoorLeft", "Doors/DoorRight", "Button1/UI", "Button2/UI" })
            {
                var parent = root.transform.Find(path.Split('/')[0]) ?? new GameObject(path.Split('/')[0]).transform;
                parent.SetParent(root.transform, false);
                var child = new GameObject(path.Split('/')[1]);
                child.transform.SetParent(parent, false);
                if (path.EndsWith("UI")) child.AddComponent<MeshRenderer>();
            }
            door = root.AddComponent<InteractionTarget_Door_Slide>();
            door.Locked = locked;
            door.Unlocked = open;
            door.Wait = new Material((Shader)null) { name = "Wait" };
            door.CallDelay = 2;
        });
        var ui1 = door.transform.Find("Button1/UI").GetComponent<MeshRenderer>();
        var left = door.transform.Find("Doors/DoorLeft");
        MoveTo(0, -15);
        Assert.Equal("Call", Manager.Description.text);
        Input("press Interact");
        Assert.Equal("Wait", ui1.sharedMaterial.name);
        Assert.False(Manager.button.gameObject.activeSelf);
        Frames(1);
        Assert.Equal(0f, left.localPosition.y);
        Frames(2.5f);
        Assert.Equal(-1.2f, left.localPosition.y, 3);
        Assert.Equal(1.2f, door.transform.Find("Doors/DoorRight").localPosition.y, 3);
        Assert.Same(open, ui1.sharedMaterial);
        Assert.False(door.GetComponent<NavMeshObstacle>().enabled);
        MoveTo(0, 0);
        MoveTo(0, -15);
        Assert.Equal("Close", Manager.Description.text);
        Input("press Interact");
        Frames(1.2f);
        Assert.Equal(0f, left.localPosition.y, 3);
        Assert.Equal("Open", Manager.Description.text);
        door.SendMessage("Lock");
        Assert.Same(locked, ui1.sharedMaterial);
        Assert.False(Manager.button.gameObject.activeSelf);
        door.SendMessage("Unlock");
        Assert.Same(open, ui1.sharedMaterial);
    }

    [Fact]
    public void Zombies_break_the_barricade_which_cools_down_then_is_rebuilt_and_destroyed()
    {
        StartLevel(2);
        Input("tap OK");
        var barricade = Find<InteractionTarget_Barricade>();
        var agent = barricade.GetComponent<AI_Agent_Barricade>();
        Assert.Equal(100, agent.Health);
        Assert.False(barricade.Interactable);
        agent.Health = 10;
        Assert.True(barricade.Half.activeSelf);
        Assert.False(barricade.Full.activeSelf);
        MoveTo(10, -6);
        new GameObject("Gate").transform.position = new Vector3(10, 0, 5);
        RespawnManager.GetInstance().SpawnWorkerAtPoint("Gate");
        for (int i = 0; i < 20 && agent.Health > 0; i++) Frames(0.5f);
        Assert.True(agent.Health <= 0);
        Assert.True(barricade.Destroyed.activeSelf);
        Assert.False(barricade.Interactable);
        RespawnManager.GetInstance().PutAllBack();
        EngineHost.Run(59, 1);
        Assert.False(barricade.Interactable);
        EngineHost.Run(2, 1);
        Assert.True(barricade.Interactable);
        MoveTo(10, 0);
        Assert.Equal("Construct", Manager.Description.text);
        Assert.Equal(Color.green, Manager.Hand.color);
        Input("press Interact");
        Assert.Equal(100, agent.Health);
        Assert.True(barricade.Full.activeSelf);
        Assert.Equal("Destroy", Manager.Description.text);
        Assert.Equal(Color.red, Manager.Hand.color);
        Input("press Interact");
        Assert.Equal(0, agent.Health);
        Assert.True(barricade.Destroyed.activeSelf);
        Assert.False(Manager.button.gameObject.activeSelf);
    }

    [Fact]
    public void Script_entries_parse_to_text_bools_numbers_and_vectors_and_skip_comments()
    {
        CommaDecimals();
        var editor = new GameObject("ScriptEditor").AddComponent<ScriptEditor>();
        foreach (var e in new[] { (ScriptEditor.Methods.WaitForAction, ""), (ScriptEditor.Methods.Comment, "a note"), (ScriptEditor.Methods.GoTo, "Target1"),
            (ScriptEditor.Methods.LockDoor, "TrueDoor"), (ScriptEditor.Methods.UnlockDoor, "false"), (ScriptEditor.Methods.ShowDialogue, "12"),
            (ScriptEditor.Methods.GoTo, "1.5"), (ScriptEditor.Methods.GoTo, "1,2,3"), (ScriptEditor.Methods.GoTo, "0.5,2,3.25"), (ScriptEditor.Methods.GoTo, "Door.001") })
            editor.script.Add(new ScriptEditor.Script { methodname = e.Item1, parameters = e.Item2 });
        typeof(ScriptEditor).GetMethod("Init", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, null);
        var entries = (List<ScriptEditor.ScriptEntry>)typeof(ScriptEditor).GetField("LevelScript", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor);
        Assert.Equal(new[] { "WaitForAction", "GoTo", "LockDoor", "UnlockDoor", "ShowDialogue", "GoTo", "GoTo", "GoTo", "GoTo" }, entries.Select(e => e.Method));
        Assert.Equal(new object[] { null, "Target1", "TrueDoor", false, 12f, 1.5f, new Vector3(1, 2, 3), new Vector3(0.5f, 2, 3.25f), "Door.001" }, entries.Select(e => e.Data));
    }

    [Fact]
    public void Script_steps_drive_doors_interaction_spawns_arena_kills_and_moving_targets()
    {
        Boot();
        EngineHost.RegisterScene(4, "Story", () => Scenes.Level(() =>
        {
            new GameObject("Target1").transform.position = new Vector3(0, 0, 20);
            new GameObject("Mover").transform.SetParent(new GameObject("Car").transform, false);
            GameObject.Find("Mover").transform.position = new Vector3(0, 0, -20);
            new GameObject("Switch").AddComponent<InteractionTarget_SendMessage>();
            var editor = new GameObject("ScriptEditor").AddComponent<ScriptEditor>();
            foreach (var e in new[] { ("LockDoor", "Door"), ("UnlockDoor", "Door"), ("Interact", "Door"), ("SpawnPoliceZombie", "SpawnPoint1"), ("SpawnRandomZombie", "SpawnPoint2"),
                ("SpawnDoctorZombie", "Nowhere"), ("Kill", "Male_Police(Clone)"), ("DisableInteraction", "Switch"), ("GoToHidden", "Target1"), ("ArenaOn", ""), ("StopSpawn", ""),
                ("EnableInteraction", "Switch"), ("StartSpawn", ""), ("GoToAIAgent", "Mover"), ("ArenaOff", ""), ("EndOfLevel", "") })
                editor.script.Add(new ScriptEditor.Script { methodname = (ScriptEditor.Methods)System.Enum.Parse(typeof(ScriptEditor.Methods), e.Item1), parameters = e.Item2 });
        }));
        Levels_Manager.GetInstance().LoadLevel(2);
        Frames(1.5f);
        var door = Find<InteractionTarget_Door_Rotate>();
        Assert.False(door.isLocked);
        Assert.Equal(90f, door.transform.Find("Door").localEulerAngles.y, 1);
        var zombies = Object.FindObjectsOfType<AI_Agent_Enemy>();
        Assert.Equal(2, zombies.Length);
        Assert.Equal("Male_Police(Clone)", zombies.Single(z => z.Health <= 0).name); // the random one may be a police zombie too
        Assert.Single(zombies, z => z.Health > 0);
        Assert.False(Find<InteractionTarget_SendMessage>().Interactable);
        var sign = Named("TriggerSign");
        Assert.False(sign.GetComponentInChildren<MeshRenderer>().enabled);
        MoveTo(0, 19);
        Assert.True(Find<InteractionTarget_SendMessage>().Interactable);
        Assert.True(RespawnManager.GetInstance().Arenamode);
        Assert.True(RespawnManager.GetInstance().isSpawn);
        Assert.Same(Named("Car").transform, sign.transform.parent);
        Assert.True(sign.GetComponentInChildren<MeshRenderer>().enabled);
        MoveTo(0, -19);
        Assert.False(RespawnManager.GetInstance().Arenamode);
        Assert.Equal(" Goal Complete!", Text("Text"));
    }

    [Fact]
    public void Messages_show_one_after_another_each_once_with_translated_words()
    {
        var languages = new GameObject("I2Languages").AddComponent<LanguageSource>();
        languages.mLanguages.Add(new LanguageData { Name = "English", Code = "en" });
        languages.mTerms.Add(new TermData { Term = "zombies", Languages = new[] { "walkers" } });
        EngineHost.AddResource("I2Languages", languages.gameObject);
        var box = Scenes.MessageBox();
        box.ShowMessage("Kill 3 zombies");
        Frames(1);
        box.ShowMessage("Second", 2);
        Frames(3.9f);
        Assert.Equal(" Kill 3 walkers!", box.UI.text);
        Frames(0.6f);
        box.ShowMessage("Third", 1);
        var seen = new List<string>();
        for (int i = 0; i < 500; i++)
        {
            Frames(0.02f);
            string shown = box.Handler.activeSelf ? box.UI.text : null;
            if (shown != null && (seen.Count == 0 || seen[seen.Count - 1] != shown)) seen.Add(shown);
        }
        Assert.Equal(new[] { " Second!", " Third!" }, seen);
        Assert.False(box.Handler.activeSelf);
    }
}

// The level scenes and `_MainGameplay` as the host builds them: ground, the gameplay loader, start
// and spawn points, collectables, a door and a barricade; the player rig and the HUD.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public static partial class Scenes
{
    public const int PlayerLayer = 16;

    public static void Register()
    {
        EngineHost.RegisterScene(0, "Menu", Menu);
        EngineHost.RegisterScene(1, "Level1", () => Level(null));
        EngineHost.RegisterScene(2, "Level2", () => Level(null));
        EngineHost.RegisterScene(3, "Arena", () => Level(null));
        EngineHost.RegisterScene(4, "Story", () => Level(Story));
        EngineHost.RegisterScene(5, "_MainGameplay", MainGameplay);
    }

    public static void Level(System.Action extra)
    {
        var ground = Ui.Go("Ground", null, new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>();
        ground.size = new Vector3(400, 1, 400);
        ground.sharedMaterial = Assets.Concrete;
        Ui.Go("LoadGameplay", null, new Vector3(0, 2, 0)).AddComponent<LoadGameplayComponent>();
        Loader();
        for (int i = 0; i < 4; i++)
        {
            var start = Ui.Go("StartPoint" + i, null, new Vector3(i * 4 - 6, 0, 8));
            start.tag = "StartPoint";
        }
        var spawns = new[] { new Vector3(0, 0, 40), new Vector3(30, 0, 20), new Vector3(-30, 0, 20), new Vector3(0, 0, -40) };
        for (int i = 0; i < spawns.Length; i++)
        {
            var point = Ui.Go("SpawnPoint" + i, null, spawns[i]).AddComponent<SpawnPont>();
            point.tag = "SpawnPoint";
            point.SpawnDoctor = point.SpawnWorker = point.SpawnOffice = point.SpawnHomeless = true;
            point.spawnlimit = int.MaxValue; // enough for every kill goal, the arena's endless waves included
            // a wall in front of each spawn point hides it from the middle of the level
            var wall = Ui.Go("Wall" + i, null, spawns[i] - spawns[i].normalized * 4 + Vector3.up * 2);
            wall.transform.LookAt(new Vector3(0, 2, 0));
            wall.AddComponent<BoxCollider>().size = new Vector3(12, 4, 1);
        }
        var collectables = Ui.Go("Collectables").transform;
        var crate = Ui.Go("AmmoCrate", collectables, new Vector3(3, 0.5f, 3)).AddComponent<AmmoCrate>();
        crate.AmmoID = Weapon.AmmoType.HeawyAmmo;
        Trigger(crate.gameObject, Vector3.one);

        var door = Ui.Go("Door", null, new Vector3(-10, 0, 0));
        Trigger(door, new Vector3(4, 3, 4));
        door.AddComponent<NavMeshObstacle>();
        var rotate = door.AddComponent<InteractionTarget_Door_Rotate>();
        rotate.OpenRotation = 90;
        rotate.Locked = new Material((Shader)null) { name = "Locked" };
        rotate.Unlocked = new Material((Shader)null) { name = "Unlocked" };
        rotate.MoveSound = Ui.Clip("Door move");
        rotate.StopSound = Ui.Clip("Door stop");
        Ui.Go("Door", door.transform);
        Ui.Go("UI", Ui.Go("Button1", door.transform).transform).AddComponent<MeshRenderer>();
        Ui.Go("UI", Ui.Go("Button2", door.transform).transform).AddComponent<MeshRenderer>();

        var barricade = Ui.Go("Barricade", null, new Vector3(10, 0, 0));
        Trigger(barricade, new Vector3(4, 3, 2)).tag = "Barricade";
        barricade.layer = 0; // a zombie attacks only what its ray hits: a tagged collider, not on the ignore-raycast layer
        barricade.AddComponent<AI_Agent_Barricade>();
        var b = barricade.AddComponent<InteractionTarget_Barricade>();
        b.Full = Ui.Go("Full", barricade.transform);
        b.Half = Ui.Go("Half", barricade.transform, false);
        b.Destroyed = Ui.Go("Destroyed", barricade.transform, false);

        Ui.Go("_Interaction");
        if (extra != null) extra();
    }

    static GameObject Trigger(GameObject go, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        go.layer = 2;
        return go;
    }

    /// <summary>The story level's script and the objects it names.</summary>
    static void Story()
    {
        var interaction = GameObject.Find("_Interaction").transform;
        Ui.Go("Target1", interaction, false).transform.position = new Vector3(0, 0, 20);
        var button = Ui.Go("Switch", null, new Vector3(-4, 0, 20));
        Trigger(button, new Vector3(3, 3, 3));
        var send = button.AddComponent<InteractionTarget_SendMessage>();
        send.text = "Use";
        send.Receiver = GameObject.Find("Door");
        send.Message = "Unlock";
        send.NextScriptStep = true;

        var editor = Ui.Add<ScriptEditor>("ScriptEditor", null);
        editor.Dialogues.Add(new ScriptEditor.DialogueEntry { actor = Dialogue.Actors.DrHiggs, Text = "Get to the lab." });
        foreach (var step in new[]
        {
            (ScriptEditor.Methods.ShowDialogue, "0"),
            (ScriptEditor.Methods.LockDoor, "Door"),
            (ScriptEditor.Methods.ShowObject, "Target1"),
            (ScriptEditor.Methods.GoTo, "Target1"),
            (ScriptEditor.Methods.HideObject, "Target1"),
            (ScriptEditor.Methods.SpawnDoctorZombie, "SpawnPoint0"),
            (ScriptEditor.Methods.Comment, "the switch unlocks the door and goes on"),
            (ScriptEditor.Methods.WaitForAction, ""),
            (ScriptEditor.Methods.EndOfLevel, ""),
        })
            editor.script.Add(new ScriptEditor.Script { methodname = step.Item1, parameters = step.Item2 });
    }

    public static void MainGameplay()
    {
        var player = Ui.Go("Player");
        player.tag = "Player";
        player.layer = PlayerLayer;
        var controller = player.AddComponent<CharacterController>();
        controller.center = new Vector3(0, 1, 0);
        player.AddComponent<Rigidbody>().isKinematic = true;
        player.AddComponent<CharacterMoveAndLook>().VerticalClamp = 60;

        var camera = Ui.Go("MainCamera", player.transform, new Vector3(0, 1.6f, 0));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        player.AddComponent<DamageRedirect>().Receiver = camera;
        var gun = Ui.Go("GunCamera", camera.transform);
        gun.tag = "GunCamera";
        var bobbing = gun.AddComponent<HandBobbing>();
        bobbing.Amplitude = 0.02f;
        bobbing.Frequency = 2;
        var audio = camera.AddComponent<AudioPlayer>();
        audio.MixerLayer = "Effects";
        audio.Clips = new List<AudioClip> { Ui.Clip("Ammo_pickup"), Ui.Clip("Medkit_pickup"), Ui.Clip("Medkit_use"), Ui.Clip("Bell"), Ui.Clip("Dialogue") };
        Ui.Add<Navigator>("Navigator", camera.transform).Arrow = Ui.Go("Arrow", GameObject.Find("Navigator").transform);
        camera.GetComponentInChildren<Navigator>().speed = 5;

        var hud = Ui.Go("HUD").transform;
        var ingame = Ui.Go("InGameUI", hud).transform;
        var human = camera.AddComponent<Agent_Human>();
        human.WeaponCamera = gun.AddComponent<Camera>();
        human.Gloves = new Material((Shader)null) { name = "Gloves" };
        human.WeaponSlots = new List<Agent_Human.WeaponSlot> { new Agent_Human.WeaponSlot { SlotName = "Light" }, new Agent_Human.WeaponSlot { SlotName = "Heavy" } };
        human.Clip = Ui.Text("ClipText", ingame);
        human.Ammo = Ui.Text("AmmoText", ingame);
        human.ClipSlider = Ui.Slider("ClipSlider", ingame, 0, 30);
        human.GrenadeThrow = Ui.Button("Grenade", ingame, human, "ThrowGrenade");
        human.MedkitUse = Ui.Button("Medkit", ingame, human, "UseMedkit");
        human.WeaponIcon = Ui.Add<Image>("WeaponIcon", ingame);
        Ui.Text("WeaponName", human.WeaponIcon.transform);
        human.GrenadeIcon = Ui.Go("GrenadeIcon", ingame);
        human.GrenadeLauncherIcon = Ui.Go("GrenadeLauncherIcon", ingame, false);
        human.GrenadeFromLauncher = Assets.LauncherGrenade;
        var damage = Ui.Add<Image>("DamageUI", hud, false);
        damage.material = new Material((Shader)null) { name = "Damage" };
        human.DamageUI = damage.gameObject;
        Ui.Button("Reload", ingame, human, "Reload");
        Ui.Button("NextWeapon", ingame, human, "NextWeapon");
        Ui.Button("PrevWeapon", ingame, human, "PrevWeapon");
        var fireLeft = Ui.Hold("FireLeft", ingame, human, "StartFire", "EndFire").gameObject;
        var fireRight = Ui.Hold("FireRight", ingame, human, "StartFire", "EndFire").gameObject;

        var manager = Ui.Add<UIManager>("UIManager", hud);
        manager.InGameUI = ingame.gameObject;
        manager.RadarUI = Ui.Go("RadarUI", hud);
        manager.Pause = Ui.Go("Pause", hud, false);
        manager.Settings = Ui.Go("Settings", hud, false);
        manager.GameOver = human.GameOverUI = Panel("GameOver", hud);
        manager.EndGame = human.EndGameUI = Panel("EndGame", hud);
        manager.LevelComplete = human.LevelCompleteUI = Panel("LevelComplete", hud);
        human.DieUI = Ui.Go("DieUI", hud, false);
        Ui.Button("PauseButton", ingame, manager, "_PauseShow");
        Ui.Button("Resume", manager.Pause.transform, manager, "_PauseHide");
        Ui.Button("SettingsButton", manager.Pause.transform, manager, "_SettingsShow");
        Ui.Button("Quit", manager.Pause.transform, human, "InterruptGame").onClick.AddPersistentListener(manager, "_EndGame");

        var stats = Ui.Add<Statistic_Loader>("Statistics", hud, false);
        manager.Statistics = human.Statistics = stats.gameObject;
        foreach (var f in new[] { "Time", "Shots", "Accuracy", "Kills", "Headshots", "Legshots", "Armshots", "XP" })
            typeof(Statistic_Loader).GetField(f).SetValue(stats, Ui.Text(f, stats.transform));

        var data = Ui.Add<UIData>("UIData", hud);
        data.Health = Ui.Text("Health", ingame);
        data.Medkit = Ui.Text("Medkits", ingame);
        data.Grenades = Ui.Text("Grenades", ingame);
        data.XPSlider = Ui.Slider("XPSlider", ingame, 0, 1000);
        data.Level = Ui.Text("PlayerLevel", ingame);
        data.ClipSize = Ui.Text("ClipSize", ingame);
        data.Ammo = Ui.Text("Ammo", ingame);
        data.Clip = Ui.Slider("Clip", ingame, 0, 30);
        var settings = manager.Settings.transform;
        data.MusicLevel = Ui.Slider("MusicLevel", settings, -20, 0);
        data.SoundLevel = Ui.Slider("SoundLevel", settings, -20, 0);
        data.Sensitivity = Ui.Slider("Sensitivity", settings, 0, 1);
        data.Smooth = Ui.Toggle("Smooth", settings);
        data.AutoFire = Ui.Toggle("AutoFire", settings);
        data.Radar = Ui.Toggle("Radar", settings);
        data.FireButton_Left = fireLeft;
        data.FireButton_Right = fireRight;
        var back = Ui.Button("SettingsBack", settings, data, "UpdateData");
        back.onClick.AddPersistentListener(manager, "_SettingsHide");
        Ui.Go("RadarCamera", hud).tag = "RadarCamera";

        Joystick("JoystickMove", ingame, global::Joystick._ControllerType.Movement).tag = "JoystickMove";
        Joystick("JoystickView", ingame, global::Joystick._ControllerType.View);

        var objectives = Ui.Add<ObjectiveManager>("ObjectiveManager", hud);
        objectives.Briefing = Ui.Go("Briefing", hud, false);
        objectives.Title = Ui.Text("Title", objectives.Briefing.transform);
        objectives.Title.gameObject.AddComponent<Localize>();
        objectives.Description = Ui.Text("Description", objectives.Briefing.transform);
        Ui.Button("BriefingOK", objectives.Briefing.transform, manager, "HideGameObject", objectives.Briefing).onClick.AddPersistentListener(manager, "UnFreezeTime");
        objectives.Distance = Ui.Text("DistanceText", Ui.Go("Distance", ingame).transform);
        objectives.TimeIcon = Ui.Go("TimeIcon", ingame, false);
        objectives.TimeText = Ui.Text("TimeText", ingame);
        objectives.KillIcon = Ui.Go("KillIcon", ingame, false);
        objectives.KillText = Ui.Text("KillText", ingame);
        objectives.TriggerSign = Ui.Go("TriggerSign");
        Ui.Go("Sign", objectives.TriggerSign.transform).AddComponent<MeshRenderer>();

        var interaction = Ui.Add<InteractionManager>("InteractionManager", hud);
        interaction.button = Ui.Button("Interact", ingame, null, null, null, false);
        var hold = interaction.button.gameObject.AddComponent<HoldButton>();
        hold.onDown.AddPersistentListener(interaction, "Interact");
        hold.onUp.AddPersistentListener(interaction, "Drop");
        interaction.Cog = Ui.Add<Image>("Cog", interaction.button.transform, false);
        interaction.Hand = Ui.Add<Image>("Hand", interaction.button.transform);
        interaction.Progress = Ui.Add<Image>("Progress", interaction.button.transform);
        interaction.Description = Ui.Text("Description", interaction.button.transform);
        interaction.Description.gameObject.AddComponent<Localize>();

        MessageBox();
        var dialogue = Ui.Add<Dialogue>("Dialogue", null);
        dialogue.DualogueObject = Ui.Go("DialoguePanel", dialogue.transform, false);
        dialogue.ActorIamge = Ui.Add<Image>("Actor", dialogue.DualogueObject.transform);
        dialogue.ActorName = Ui.Text("ActorName", dialogue.DualogueObject.transform);
        dialogue.Message = Ui.Text("Message", dialogue.DualogueObject.transform);
        dialogue.Message.gameObject.AddComponent<Localize>();
        dialogue.ActorList.Add(new Dialogue.Actor { ActorName = "Dr Higgs", ActorID = global::Dialogue.Actors.DrHiggs, ActorSprite = Ui.Sprite("DrHiggs") });
        Ui.Button("OK", dialogue.DualogueObject.transform, dialogue, "OK");
        Loader();
        // the rig stands aside from the level's loader, whose ray down must reach the ground, not the player
        player.transform.position = new Vector3(0, 0, -100);
    }

    static GameObject Panel(string name, Transform hud)
    {
        var panel = Ui.Go(name, hud, false);
        Ui.Button(name + "Continue", panel.transform, panel.AddComponent<EndGame>(), "toMenu");
        return panel;
    }

    static Joystick Joystick(string name, Transform parent, Joystick._ControllerType type)
    {
        var stick = Ui.Add<Image>(name, parent).gameObject.AddComponent<Joystick>();
        stick.ControllerType = type;
        stick.Pointer = Ui.Add<Image>("Pointer", stick.transform).rectTransform;
        stick.Joystick_Image = Ui.Add<Image>("Image", stick.transform).rectTransform;
        return stick;
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

// Effects, audio, graphics tiers, light probe and material tools, HUD helpers.
public class SystemsTests : World
{
    static void Near(Vector3 e, Vector3 a) { Assert.True((e - a).magnitude < 0.02f, e + " != " + a); }
    static AudioSource[] Src(Component c) { return c.GetComponents<AudioSource>(); }
    static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }
    static GameObject Off(string name) { return Ui.Go(name, null, false); }

    [Fact]
    public void Effects_by_surface_are_pooled_and_recycled()
    {
        Game.Setup();
        var em = EffectManager.GetInstance();
        Frames(0.04f);
        Assert.Equal(9, em.Effects.Count);
        var pool = em.Effects.First(e => e.PMaterial == Assets.Concrete).Pool;
        Assert.Equal(10, pool.Count);
        var wall = Ui.Go("Wall").transform;
        em.InstantiateEffect(Assets.Concrete, V(1, 2, 3), Vector3.right, wall);
        var fx = wall.GetChild(0);
        Assert.Equal(9, pool.Count);
        Assert.True(fx.gameObject.activeSelf && fx.GetComponent<ParticleSystem>().isPlaying);
        Near(V(1, 2, 3), fx.position);
        Near(Vector3.right, fx.forward);
        Frames(3.1f);
        Assert.Equal(10, pool.Count);
        Assert.False(fx.gameObject.activeSelf || fx.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(em.transform, fx.parent);

        pool = em.Effects.First(e => e.PMaterial == Assets.Hole).Pool;
        em.InstantiateEffect(Assets.Hole, Vector3.zero, Vector3.up, null, 10);
        Frames(3.1f);
        Assert.Equal(5, pool.Count);
        em.PutAllBack();
        Assert.Equal(6, pool.Count);
    }

    [Fact]
    public void Effect_pools_sized_and_scaled_by_name()
    {
        CommaDecimals();
        foreach (var n in new[] { "Stone", "Sand", "Glass" }) EngineHost.AddResource("PhysicsMaterials/" + n, new PhysicMaterial(n));
        var stone = Off("Stone_3_2");
        stone.AddComponent<ParticleSystem>();
        stone.AddComponent<EffectController>();
        Ui.Go("Sparks", stone.transform).AddComponent<ParticleSystem>().startSize = 0.5f;
        Ui.Go("Light", stone.transform); // no particles
        EngineHost.AddResource("Effects/Stone_3_2", stone);
        EngineHost.AddResource("Effects/Glass_2_0.5", Off("Glass_2_0.5"));
        var em = EffectManager.GetInstance();
        Frames(0.04f);

        Assert.Equal(new[] { "Stone", "Glass" }, em.Effects.Select(e => e.PMaterial.name));
        var copies = em.Effects[0].Pool;
        Assert.Equal(3, copies.Count);
        Assert.All(copies, c => Assert.Equal(2f, c.GetComponent<ParticleSystem>().startSize));
        Assert.All(copies, c => Assert.Equal(1f, c.transform.GetChild(0).GetComponent<ParticleSystem>().startSize));
        Assert.All(em.Effects[1].Pool, c => Near(Vector3.one * 0.5f, c.transform.localScale));

        for (int i = 0; i < 3; i++) em.InstantiateEffect(em.Effects[1].PMaterial, Vector3.zero, Vector3.up); // the third finds none
        Assert.Empty(em.Effects[1].Pool);
    }

    [Fact]
    public void AudioPlayer_plays_clips_in_turn()
    {
        Game.Setup();
        var player = Off("Speaker").AddComponent<AudioPlayer>();
        player.MixerLayer = "Effects";
        player.Spread = AudioPlayer.AudioSpread._2D;
        player.Clips = new List<AudioClip> { Ui.Clip("Bell"), Ui.Clip("Medkit_use"), Ui.Clip("Medkit_pickup") };
        player.gameObject.SetActive(true);
        var s = Src(player);
        Assert.Equal(2, s.Length);
        Assert.All(s, a => Assert.True(a.outputAudioMixerGroup.name == "Effects" && a.spatialBlend == 0));

        player.PlaySound("Bell");
        Assert.True(s[0].clip.name == "Bell" && s[0].isPlaying);
        player.PlaySoundRandomFiltered("Medkit");
        Assert.StartsWith("Medkit", s[1].clip.name);
        player.PlaySoundRandom();
        Assert.Contains(s[0].clip, player.Clips);

        var errors = new List<string>();
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Error) errors.Add(m); };
        player.PlaySound("Nope");
        player.PlaySoundRandomFiltered("Nope");
        Assert.Equal(new[] { "Cannot play Nope" }, errors);
        Assert.StartsWith("Medkit", s[1].clip.name);
    }

    [Fact]
    public void MusicPlayer_loops_past_intro_and_pauses()
    {
        Game.Setup();
        var music = Ui.Add<MusicPlayer>("Soundtrack", null);
        music.hasIntro = true;
        music.IntroLenth = 1;
        music.Roll = new[] { Row("Intro", 2), Row("A", 3), Row("B", 3) };
        string Playing() { return Src(music).Where(a => a.isPlaying && a.time > 0).Select(a => a.clip.name).Single(); }
        Frames(1f);
        Assert.Equal("Intro", Playing());
        ((UnityEngine.Audio.AudioMixerGroup)Resources.Load("Mixer/Master")).audioMixer.GetFloat("Music", out var level);
        Assert.Equal(-15f, level);
        foreach (var (clip, wait) in new[] { ("A", 2f), ("B", 3f), ("A", 3f) }) // the repeat starts after the intro
        {
            Frames(wait);
            Assert.Equal(clip, Playing());
        }
        Time.timeScale = 0;
        Frames(0.5f);
        Assert.DoesNotContain(Src(music), a => a.isPlaying);
        Time.timeScale = 1;
        Frames(0.1f);
        Assert.Equal("A", Playing());
        Frames(3f);
        Assert.Equal("B", Playing());
    }

    static MusicPlayer.Sequencer Row(string clip, float seconds) { return new MusicPlayer.Sequencer { Sample = Ui.Clip(clip, seconds), RepeatCount = 1 }; }

    [Fact]
    public void Music_fades_in_and_soundtracks_are_random()
    {
        Boot();
        Frames(0.02f);
        var source = Find<BackgroundMusicPlayer>().GetComponent<AudioSource>();
        Assert.True(source.isPlaying && source.loop && source.volume < 0.1f && source.time > 0.1f);
        Assert.Equal("Music", source.outputAudioMixerGroup.name);
        Frames(4f);
        Assert.True(source.volume >= 1);

        int last = -1;
        for (int run = 0; run < 8; run++)
        {
            var root = Off("Soundtracks");
            for (int i = 0; i < 3; i++) Ui.Go("Track" + i, root.transform, false);
            root.AddComponent<ShowRndChildren>();
            root.SetActive(true);
            Frames(0.02f);
            var shown = Enumerable.Range(0, 3).Where(i => root.transform.GetChild(i).gameObject.activeSelf).ToList();
            Assert.Single(shown);
            Assert.NotEqual(last, shown[0]);
            Assert.Equal(last = shown[0], PlayerDataManager.LastSountrack);
        }

        var go = Off("Ambience");
        source = go.AddComponent<AudioSource>();
        source.clip = Ui.Clip("Wind", 10);
        source.volume = 0.5f;
        go.AddComponent<AudioRandomizer>();
        go.SetActive(true);
        Assert.InRange(source.volume, 0.4f, 0.6f);
        Assert.InRange(source.pitch, 0.8f, 1.2f);
        Frames(0.02f);
        Assert.True(source.isPlaying && source.time > 0.1f);
    }

    static object Device(int ram, int vram, int cores, bool mt, int side)
    {
        SystemInfo.systemMemorySize = ram; SystemInfo.graphicsMemorySize = vram;
        SystemInfo.processorCount = cores; SystemInfo.graphicsMultiThreaded = mt;
        Screen.width = side; Screen.height = side / 2;
        var g = Ui.Add<GraphicsOptimizer>("GraphicsOptimizer", null);
        Frames(0.02f);
        return (g.hasLowMemory, g.isLimitSkinnedMeshes, QualitySettings.masterTextureLimit, QualitySettings.blendWeights, QualitySettings.anisotropicFiltering, QualitySettings.particleRaycastBudget);
    }

    [Fact]
    public void Graphics_tiers_by_device_limit_enemies()
    {
        Assert.Equal((true, true, 2, BlendWeights.OneBone, AnisotropicFiltering.Disable, 0), Device(200, 32, 1, false, 480));
        Assert.Equal(8, Off("Respawn").AddComponent<RespawnManager>().MaxActiveEnemies);

        EngineHost.Reset(); // a middle device, its cores unknown
        Assert.Equal((false, true, 1, BlendWeights.FourBones, AnisotropicFiltering.Enable, 0), Device(300, 100, 0, true, 800));
    }

    static Vector3[] Pos(Component c) { return c.GetComponent<LightProbeGroup>().probePositions; }

    static LightProbeFromNavmesh Probes(params Vector3[] tri)
    {
        UnityEngine.AI.NavMesh.triangulation = new UnityEngine.AI.NavMeshTriangulation { vertices = tri, indices = new[] { 0, 1, 2 }, areas = new[] { 0 } };
        return Ui.Add<LightProbeFromNavmesh>("Probes", null);
    }

    [Fact]
    public void Indoor_probes_from_navmesh()
    {
        var gen = Probes(Vector3.zero, V(20, 0, 0), V(0, 0, 20));
        gen.Generate();
        var p = Pos(gen);
        Assert.Equal(16, gen.ProbesCount);
        Assert.Equal(16, p.Length);
        float r = 20 - 10 * Mathf.Sqrt(2);
        foreach (var v in new[] { Vector3.zero, V(20, 0, 0), V(10, 0, 0), V(0, 0, 10),
            V(40 / 3f, 0, 20 / 3f), V(20 / 3f, 0, 40 / 3f), V(r, 0, r) })
            foreach (var y in new[] { 0.1f, 3f })
                Assert.Contains(p, q => (q - v - Vector3.up * y).magnitude < 0.01f);
    }

    [Fact]
    public void Probe_welding_markers_grid_and_cleanup()
    {
        var gen = Probes(Vector3.zero, V(0.5f, 0, 0), V(0, 0, 3));
        gen.Generate();
        Assert.Equal(new[] { V(0, 0.1f, 3), V(0, 3, 3), V(0, 0.1f, 0), V(0, 3, 0) }, Pos(gen));

        Ui.Go("OldPoint").tag = "SpawnPoint";
        gen.GenerateGO();
        gen.GenerateGO();
        var marks = GameObject.FindGameObjectsWithTag("SpawnPoint");
        Assert.Equal(new[] { "Point_100", "Point_101", "Point_102", "Point_103" }, marks.Select(m => m.name).OrderBy(n => n));
        Assert.Contains(marks, m => m.transform.position == V(0, 3, 0));

        // away from the origin: the group's positions are its own, the markers stand in the world
        gen.transform.position = V(100, 0, 0);
        gen.GenerateGO();
        Assert.Contains(GameObject.FindGameObjectsWithTag("SpawnPoint"), m => m.transform.position == V(0, 3, 0));
        gen.GeneratorType = LightProbeFromNavmesh._GenerationType.Outdoor;
        gen.GetComponent<BoxCollider>().size = V(40, 10, 40);
        gen.Generate();
        Assert.Equal(72, Pos(gen).Length);
        Near(V(-20, 0.1f, -20), Pos(gen)[0]);
        Near(V(20, 3, 20), Pos(gen)[71]);
        gen.GetComponent<BoxCollider>().size = V(1, 1, 1); // smaller than the split threshold: one cell
        gen.Generate();
        Assert.Equal(new[] { V(-0.5f, 0.1f, -0.5f), V(-0.5f, 0.1f, 0.5f), V(0.5f, 0.1f, -0.5f), V(0.5f, 0.1f, 0.5f) }, Pos(gen).Take(4));

        var sh = new SphericalHarmonicsL2[2];
        for (int i = 0; i < 9; i++) { sh[0][1, i] = 0.1f / 9; sh[1][2, i] = 1f / 9; }
        LightmapSettings.lightProbes = new LightProbes { positions = new[] { Vector3.one, Vector3.up }, bakedProbes = sh };
        gen.CleanDark();
        Assert.Equal(1, gen.ProbesCount);
        Assert.Equal(new[] { V(-100, 1, 0) }, Pos(gen));
    }

    [Fact]
    public void Material_queues_sorted_and_set()
    {
        var mats = new[] { 3000, 2000, 2450 }.Select(q => new Material(Shader.Find("Std")) { renderQueue = q }).ToArray();
        foreach (var m in mats) Ui.Add<MeshRenderer>("Mesh", null).sharedMaterials = new[] { m, mats[1] };
        var tool = Ui.Add<MaterialQueque>("Queue", null);
        tool.Load();
        Assert.Equal(new[] { mats[1], mats[2], mats[0] }, tool.List.Select(q => q.material));
        tool.Set();
        Assert.Equal(new[] { 2002, 2000, 2001 }, mats.Select(m => m.renderQueue));
    }
    static MeshRenderer Mark<T>(Transform parent, Vector3 offset) where T : Component
    {
        var r = Ui.Add<MeshRenderer>(typeof(T).Name, parent);
        r.material = new Material(Shader.Find("Mark"));
        r.transform.position = Camera.main.transform.position + offset;
        r.gameObject.AddComponent<T>();
        return r;
    }

    [Fact]
    public void Hud_marks_and_compass()
    {
        StartLevel(0);
        Input("tap BriefingOK");
        Camera.main.SendMessage("PlaySound", "Medkit_use");
        Assert.Contains(Src(Camera.main), a => a.isPlaying && a.clip.name == "Medkit_use");
        var compass = Find<Navigator>();
        Assert.False(compass.Arrow.activeSelf);
        Find<ObjectiveManager>().SendMessage("SetGoToTarget", "Door");
        Frames(2f);
        Assert.True(compass.Arrow.activeSelf);
        Near((Named("Door").transform.position - compass.transform.position).normalized, compass.transform.forward);

        var target = Ui.Add<InteractionTarget_SendMessage>("Switch", null).transform;
        var board = Mark<Billboard>(target, V(3, 0, 0));
        board.GetComponent<Billboard>().InEndlessOnly = false;
        var endless = Mark<Billboard>(target, Vector3.zero);
        var radar = Mark<RadarMark>(null, V(0, 0, 6.7f));
        Frames(0.5f);
        Assert.True(endless == null); // endless-only marks leave other levels
        Assert.Equal(Color.green, board.material.GetColor("_Color"));
        Assert.Equal(0f, board.material.GetFloat("_Alpha"));
        Near(Vector3.one, board.transform.localScale);
        Near(Vector3.left, board.transform.forward);
        Assert.Equal(1 - Mathf.Pow(0.25f, 10), radar.material.GetFloat("_Alpha"), 4);

        target.GetComponent<InteractionTarget>().Interactable = false;
        board.transform.position += V(20, 0, 0);
        Frames(0.5f);
        Assert.Equal(Color.red, board.material.GetColor("_Color"));
        Assert.Equal(1f, board.material.GetFloat("_Alpha"));
        Assert.Equal(0f, board.transform.localScale.y);
    }

    [Fact]
    public void Small_hud_helpers()
    {
        Boot();
        var side = Named("SidePanel").GetComponent<RectTransform>();
        Assert.Equal(new Vector2(100, 300) * side.childCount, side.sizeDelta);

        var label = Off("Label");
        var text = label.AddComponent<Text>();
        label.AddComponent<SetUIColor>().ElementTransparency = SetUIColor.UITransparency._50;
        label.SetActive(true);
        Assert.Equal(new Color(250 / 255f, 220 / 255f, 20 / 255f, 0.5f), text.color);
        var fps = Off("FPS").AddComponent<FPSCounter>();
        fps.counter = text;
        fps.gameObject.SetActive(true);
        Frames(0.55f);
        Assert.True(text.text == "50 fps" && text.color == Color.green);
        EngineHost.Run(1.2f, 0.1f);
        Assert.True(text.text == "10 fps" && text.color == Color.red);

        var body = Ui.Go("Zombie", null, V(0, 1, 0)).transform;
        foreach (var n in new[] { "Pelvis Shadow", "Left Shadow", "Right Shadow" }) Ui.Go(n, body);
        Ui.Go("Bip left ankle", body, V(2, 1.3f, 3));
        Ui.Add<SkinnedMeshRenderer>("Mesh", body).rootBone = Ui.Go("root hips", body).transform;
        body.gameObject.AddComponent<CharacterShadows>();
        var spin = Ui.Add<Rotator>("Spin", null);
        spin.Rotate = V(0, 90, 0);
        var flash = Ui.Add<HdeOnTimer>("Flash", null);
        var gone = Ui.Add<Destroyer>("Editor only", null);
        Frames(0.1f);
        Near(V(2, 1.15f, 3), body.Find("Left Shadow").position);
        Assert.True(flash.gameObject.activeSelf && gone == null);
        Frames(0.4f);
        Assert.Equal(45f, spin.transform.eulerAngles.y, 0);
        Assert.False(flash.gameObject.activeSelf);

        var link = Ui.Add<OpenUrl>("Link", null);
        link.url = "https://x.org";
        link.openURL();
        Assert.Equal("https://x.org", Application.lastOpenedURL);
        Input("tap Exit");
        Assert.True(Application.isQuitting);
    }
}

// Scene 0, the main menu, as the host builds it: the objects the menu's scripts find and the
// buttons wired to their handlers.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public static partial class Scenes
{
    public static readonly List<Levels_Manager.Level> LevelList = new List<Levels_Manager.Level>
    {
        Lvl("Kill them", "Level1", false, 2110, "1", 1),   // kill 10, spawn point 1, open
        Lvl("Hold on", "Level2", false, 1111, "2", -1),    // survive 1 minute, locked
        Lvl("The story", "Story", false, 4101, "2", -1),   // story, locked
        Lvl("Arena", "Arena", true, 3110, "3", -1),        // endless arena, open
        Lvl("Soon", "Level1", false, 2112, "4", -1),       // locked for ever
    };

    static Levels_Manager.Level Lvl(string name, string scene, bool arena, int code, string unlock, int next)
    {
        return new Levels_Manager.Level { Name = name, SceneName = scene, isArena = arena, ByteData = code, UnlockIDs = unlock, NextLevelId = next, Icon = Ui.Sprite(name) };
    }

    public static void Menu()
    {
        Ui.Add<Levels_Manager>("Levels_Manager", null).Levels = new List<Levels_Manager.Level>(LevelList);
        Ui.Add<Achievement_Unlocker>("Achievement_Unlocker", null);
        Ui.Add<ErrorLogger>("ErrorLogger", null);
        Ui.Add<GraphicsOptimizer>("GraphicsOptimizer", null);
        Ui.Add<BackgroundMusicPlayer>("BackgroundMusicPlayer", null).Music = Ui.Clip("Menu music", 60);
        Loader();
        MessageBox();

        var ui = Ui.Go("UI").transform;
        var main = Ui.Go("MainMenu", ui).transform;
        var levels = Ui.Add<LoadLevels>("LevelsPanel", ui);
        var select = Ui.Go("LevelSelect", levels.transform, false).transform;
        var template = Ui.Add<Level>("LevelTemplate", select);
        template.gameObject.AddComponent<Image>();
        template.button = template.gameObject.AddComponent<Button>();
        template.image = template.GetComponent<Image>();
        template.text = Ui.Text("Name", template.transform);
        template.localization = template.text.gameObject.AddComponent<Localize>();
        template.Lock = Ui.Go("Lock", template.transform);
        Ui.Text("Text", template.Lock.transform, "Locked");
        levels.l = template;

        Ui.Button("NewGame", main, levels, "NewGame");
        Ui.Button("Continue", main, levels, "Continue");
        Ui.Button("Levels", main, levels, "ShowLevels");
        Ui.Button("Arenas", main, levels, "ShowArenas");
        Ui.Button("Exit", main, Ui.Add<Exit>("ExitHandler", main), "ApplicationExit");

        var side = Ui.Add<UpdatePanelSize>("SidePanel", ui);
        side.gameObject.AddComponent<RectTransform>();
        side.size = new Vector2(100, 300);
        var login = Ui.Add<LoginManager>("Login", main);
        var info = Ui.Go("GPGInfo", ui, false).transform;
        var inner = Ui.Go("GPGInfo", info, false).transform;
        var board = Ui.Add<Leaderboard_Manager>("Table", inner);
        for (int i = 0; i < 5; i++) Row("Row" + i, board.transform);
        board.TopPlayersTitle = Ui.Go("TopPlayersTitle", info);
        board.TopArenaTitle = Ui.Go("TopArenaTitle", info);
        board.Today = Ui.Button("Today", info, board, "SetToday");
        board.Week = Ui.Button("Week", info, board, "SetWeek");
        board.AllTime = Ui.Button("AllTime", info, board, "SetAllTime");
        board.Friends = Ui.Button("Friends", info, board, "SetFriends");
        board.Global = Ui.Button("Global", info, board, "SetAllUsers");
        Ui.Button("CloseLeaderboard", info, info.gameObject, "SetActive", false);

        login.AchievementsButton = Ui.Button("AchievementsButton", side.transform, login, "ShowAchievements").gameObject;
        login.PlayersTop = Ui.Button("PlayersTop", side.transform, board, "UpdatePlayersLeaderboard").gameObject;
        login.ArenaTop = Ui.Button("ArenaTop", side.transform, board, "UpdateArenaLeaderboard").gameObject;
        login.UserInfo = Ui.Go("UserInfo", main);
        login.PlayerName = Ui.Text("PlayerName", login.UserInfo.transform);
        login.Icon = Rank("Icon", login.UserInfo.transform);
        login.Leaderboard = info.gameObject;
        login.LoginTip = Ui.Go("LoginTip", main);
        login.LogoutTip = Ui.Go("LogoutTip", main);
        Ui.Button("LoginLogout", main, login, "LoginLogout");

        Shop(ui, main.gameObject);
    }

    static void Row(string name, Transform table)
    {
        var row = Ui.Add<GPGRow>(name, table).transform;
        foreach (var cell in new[] { "Position", "Name", "Score" }) Ui.Text(cell, row).gameObject.AddComponent<SetUIColor>();
        Rank("Rank", row);
    }

    static RankIcon Rank(string name, Transform parent)
    {
        var icon = Ui.Add<RankIcon>(name, parent);
        icon.gameObject.AddComponent<VerticalLayoutGroup>();
        for (int i = 0; i < 5; i++) Ui.Add<Image>("I" + i, icon.transform);
        return icon;
    }

    /// <summary>The loader every scene shows: Loader/Panel with the message and the slider.</summary>
    public static void Loader()
    {
        var panel = Ui.Go("Panel", Ui.Go("Loader").transform, false).transform;
        Ui.Text("Message", panel).gameObject.AddComponent<Localize>();
        Ui.Slider("Slider", panel, 0, 1);
    }

    public static MessageBox MessageBox()
    {
        var box = Ui.Add<MessageBox>("MessageBox", null);
        box.Handler = Ui.Go("Handler", box.transform, false);
        box.UI = Ui.Text("Text", box.Handler.transform);
        return box;
    }

    static void Shop(Transform ui, GameObject main)
    {
        var shopUI = Ui.Add<ShopUI>("ShopUI", ui);
        var shop = Ui.Go("ShopPanel", ui, false).transform;
        shopUI.ToShow = new[] { shop.gameObject };
        shopUI.ToHide = new[] { main };
        shopUI.OfflineMode = Ui.Go("OfflineMode", shop, false);
        Ui.Button("Shop", main.transform, shopUI, "EnterShop");
        Ui.Button("Back", shop, shopUI, "ExitShop");

        var goods = Ui.Add<AllGoodsLoader>("Goods", shop);
        goods.Scroll = goods.gameObject.AddComponent<RectTransform>();
        goods.WeaponRoot = Ui.Go("WeaponRoot", shop).transform;
        var cell = Ui.Go("Cell", goods.transform, false);
        cell.AddComponent<Image>();
        var item = cell.AddComponent<Item>();
        cell.AddComponent<Button>().onClick.AddPersistentListener(item, "ChangeToThis");
        foreach (var mark in new[] { "Equip", "Buy", "Armed" }) Ui.Go(mark, cell.transform);
        Ui.Text("Name", cell.transform);
        goods.Template = cell;

        var info = Ui.Add<ShopGoodsInfo>("Info", shop);
        var t = info.transform;
        info.Title = Ui.Text("Title", t);
        info.AlreadyHave = Ui.Go("AlreadyHave", t);
        info.ClassSlot = Ui.Go("ClassSlot", t);
        info.Class = Ui.Text("Class", info.ClassSlot.transform);
        info.Class.gameObject.AddComponent<Localize>();
        info.Slot = Ui.Text("Slot", info.ClassSlot.transform);
        info.Slot.gameObject.AddComponent<Localize>();
        info.Sights = Ui.Add<ListBox>("Sights", t);
        info.Sights.gameObject.AddComponent<Selectable>();
        for (int i = 0; i < 4; i++) Ui.Button("Sight" + i, info.Sights.transform, info.Sights, "SelectOption", i);
        info.BuySight = Ui.Button("BuySight", t, info, "GoToSight").gameObject;
        info.DefaultBlack = Ui.Sprite("Black");
        info.DefaultIron = Ui.Sprite("Iron");
        info.DefaultOptical = Ui.Sprite("Optical");
        info.Silencer = Ui.Toggle("Silencer", Ui.Go("SilencerGroup", t).transform);
        info.BuySilencer = Ui.Button("BuySilencer", t, info, "GoToSilencer").gameObject;
        info.Laser = Ui.Toggle("Laser", Ui.Go("LaserGroup", t).transform);
        info.BuyLaser = Ui.Button("BuyLaser", t, info, "GoToLaser").gameObject;
        info.Grenade = Ui.Toggle("Launcher", Ui.Go("LauncherGroup", t).transform);
        info.BuyGrenade = Ui.Button("BuyLauncher", t, info, "GoToGrenade").gameObject;
        info.Caliber = Stat("Caliber", t, out info.CaliberSlider, 20);
        info.Accuracy = Stat("Accuracy", t, out info.AccuracySlider, 100);
        info.Distance = Stat("Distance", t, out info.DistanceSlider, 1000);
        info.FireRate = Stat("FireRate", t, out info.FireRateSlider, 1500);
        info.ReloadTime = Stat("ReloadTime", t, out info.ReloadTimeSlider, 10);
        info.Ammunition = Stat("Ammunition", t, out info.AmmunitionSlider, 500);
        info.Weight = Stat("Weight", t, out info.WeightSlider, 20);
        info.PriceValue = Ui.Text("Price", t);
        info.EquipButton = Ui.Button("Equip", t, info, "EquipThis").gameObject;
        info.EquipButtonComponent = info.EquipButton.GetComponent<Button>();
        info.EquipTextComponent = Ui.Text("EquipText", info.EquipButton.transform);
        info.EquipTextComponent.gameObject.AddComponent<Localize>();
        info.BuyButton = Ui.Button("Buy", t, info, "PurchaseThis").gameObject;
        Ui.Button("Prev", t, info, "Prev");
        Ui.Button("Next", t, info, "Next");
    }

    static Text Stat(string name, Transform parent, out Slider slider, float max)
    {
        var row = Ui.Go(name + "Row", parent).transform;
        var values = Ui.Go("Values", row).transform;
        slider = Ui.Slider(name + "Slider", values, 0, max);
        return Ui.Text(name, values);
    }
}

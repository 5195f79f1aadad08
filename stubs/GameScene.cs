// Stand-in for the game's Unity scene and prefabs, which are not written as Unity files: builds in
// code, in their plainest form, the objects, pools, prefabs and Resources that the scripts look up,
// with blank placeholder art and silent sounds. It also passes on the player's taps, clicks and
// choices, as Unity's input does.
using System;
using PathologicalGames;
using UnityEngine;
using Object = UnityEngine.Object;

public static class GameScene
{
    private static readonly string[] audioNames =
    {
        "bgm", "item1", "item2", "item3", "ui_clear1", "ui_clear2", "ui_clear3",
        "ui_click", "ui_window", "ui_start", "ui_victory", "ui_defeat"
    };

    /// <summary>
    /// Ends any running scene, then builds the scene; the first frame starts GameManager.
    /// </summary>
    public static void Build()
    {
        PlayerLoop.Restart();
        Resources.assets.Clear();
        Resources.assets[PathTools.GetPathByUIType(MenuUI_Prefab_Type_Enum.UI_Prefab_Type_MainMenuUI)] = Prefab("MainMenuPanel", MainMenuPanel);
        Resources.assets[PathTools.GetPathByGamePrefabType(GameUI_Prefab_Type_Enum.Game_Prefab_Type_MainGameUI)] = Prefab("MainGamePanel", MainGamePanel);
        Resources.assets[PathTools.GetPathByPopupType(Popup_Prefab_Type_Enum.Popup_Prefab_Type_PausePopup)] = Prefab("PausePopup", PausePopup);
        Resources.assets[PathTools.GetPathByPopupType(Popup_Prefab_Type_Enum.Popup_Prefab_Type_GameOverPopup)] = Prefab("GameOverPopup", GameOverPopup);
        Resources.assets[PathTools.GetPathByPopupType(Popup_Prefab_Type_Enum.Popup_Prefab_Type_GiftPopup)] = Prefab("GiftPopup", GiftPopup);
        foreach (var audioName in audioNames)
        {
            Resources.assets["Audios/" + audioName] = new AudioClip(audioName, 0.5f);
        }
        Localization.knownLanguages = new[] { "English", "Chinese" };
        Localization.language = "English";

        new GameObject("Main Camera").AddComponent<Camera>();

        var uiRoot = new GameObject("UI Root");
        var uiPool = Child(uiRoot.transform, "UISpawnPool").AddComponent<SpawnPool>();
        uiPool.prefabs["WinPopup"] = Prefab("WinPopup", WinPopup);
        uiPool.prefabs["BonusPopup"] = Prefab("BonusPopup", BonusPopup);
        for (int i = 1; i <= 5; i++)
        {
            uiPool.prefabs["Effect_CubeExplosion" + i] = Prefab("Effect_CubeExplosion" + i, () => Particles("Effect_CubeExplosion", 1f));
        }
        uiPool.prefabs["Effect_CubeLight"] = Prefab("Effect_CubeLight", CubeLight);
        uiPool.prefabs["Effect_Star"] = Prefab("Effect_Star", Star);
        uiPool.prefabs["Effect_SwitchColor"] = Prefab("Effect_SwitchColor", SwitchColor);
        uiPool.prefabs["Effect_Lightning"] = Prefab("Effect_Lightning", Lightning);
        uiPool.prefabs["Effect_Firework"] = Prefab("Effect_Firework", () => Particles("Effect_Firework", 2f));
        uiPool.prefabs["Effect_AddScore"] = Prefab("Effect_AddScore", () => Effect("Effect_AddScore", 1f));

        var cubeRoot = new GameObject("CubeRoot");
        Child(cubeRoot.transform, "CubeSpawnPool").AddComponent<SpawnPool>().prefabs["Cube"] = Prefab("Cube", CubePrefab);

        var gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        gameManager.cubeColorList = new[] { 20, 20, 20, 20, 20 };
        gameManager.originalCubeColorList = new[] { 20, 20, 20, 20, 20 };
        gameManager.cubeColorRandomList = new[] { 0f, 0f, 0f, 0f, 0f };
    }

    /// <summary>A tap on the cube in that cell, row 0 at the bottom; false where there is none.</summary>
    public static bool Tap(int row, int column)
    {
        var cubes = GameManager.Instance.GetCubeManager().AllCubeList;
        var cube = cubes == null ? null : cubes.Find(c => c.row == row && c.column == column);
        if (cube == null)
        {
            return false;
        }
        cube.gameObject.SendMessage("Select");
        return true;
    }

    /// <summary>A button press: the method of the named object's script; false where there is none.</summary>
    public static bool Click(string objectName, string method, string value = null)
    {
        var go = GameObject.Find(objectName);
        if (go == null)
        {
            return false;
        }
        go.SendMessage(method, value);
        return true;
    }

    /// <summary>Picks an item of the named popup list; false where there is none.</summary>
    public static bool Choose(string objectName, string item)
    {
        var go = GameObject.Find(objectName);
        var list = go == null ? null : go.GetComponent<UIPopupList>();
        if (list == null)
        {
            return false;
        }
        list.value = item;
        return true;
    }

    private static GameObject Prefab(string name, Func<GameObject> build)
    {
        return new GameObject(name, build);
    }

    /// <summary>A prefab's root: inactive until Instantiate, so its scripts wake with their fields set.</summary>
    private static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    private static GameObject Child(Transform parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>A child with a T, listed in the panel's onSceneItems under its key.</summary>
    private static T Item<T>(UIManagerBase panel, Transform parent, string key, string member, bool active = true) where T : Component
    {
        var go = Child(parent, key, active);
        var component = typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
        panel.onSceneItems.Add(new UIManagerBase.MyDictionay(key, new PropertyReference(component, member)));
        return component;
    }

    private static T Tween<T>(GameObject go, float duration, float delay = 0f) where T : UITweener
    {
        var tween = go.AddComponent<T>();
        tween.enabled = false;
        tween.duration = duration;
        tween.delay = delay;
        return tween;
    }

    private static GameObject MainMenuPanel()
    {
        var root = Root("MainMenuPanel");
        var panel = root.AddComponent<MainMenuUIManager>();
        Item<UILabel>(panel, root.transform, "diamond", "text");
        Item<UILabel>(panel, root.transform, "lastlevel", "text");
        var grid = Item<UIGrid>(panel, root.transform, "btngrid", "repositionNow");
        var loadGame = Item<UISprite>(panel, grid.transform, "btn_loadgame", null);
        Item<UISprite>(panel, loadGame.transform, "reborn", null);
        var language = Child(root.transform, "LanguagePopup");
        language.AddComponent<UIPopupList>();
        language.AddComponent<LanguageSelection>();
        return root;
    }

    private static GameObject MainGamePanel()
    {
        var root = Root("MainGamePanel");
        var panel = root.AddComponent<MainGameUIManager>();
        panel.targetTS = Tween<TweenScale>(Item<UILabel>(panel, root.transform, "target", "text").gameObject, 0.3f);
        panel.targetTS.from = Vector3.one * 1.3f;
        Item<UILabel>(panel, root.transform, "level", "text");
        panel.scoreTS = Tween<TweenScale>(Item<UILabel>(panel, root.transform, "score", "text").gameObject, 0.2f);
        panel.scoreTS.from = Vector3.one * 1.2f;
        Item<UILabel>(panel, root.transform, "diamond", "text");
        panel.itemsTP = new TweenPosition[3];
        panel.itemsTS = new TweenScale[3];
        for (int i = 1; i <= 3; i++)
        {
            var item = Child(root.transform, "item" + i);
            item.transform.localPosition = new Vector3(200 * i - 400, -520);
            var tp = panel.itemsTP[i - 1] = Tween<TweenPosition>(item, 0.3f);
            tp.style = UITweener.Style.PingPong;
            tp.from = item.transform.localPosition;
            tp.to = tp.from + Vector3.up * 20;
            var ts = panel.itemsTS[i - 1] = Tween<TweenScale>(item, 0.3f);
            ts.style = UITweener.Style.PingPong;
            ts.to = Vector3.one * 1.1f;
            var count = Item<UISprite>(panel, item.transform, "item" + i + "count", null);
            Item<UILabel>(panel, count.transform, "item" + i + "num", "text");
            Item<UISprite>(panel, item.transform, "item" + i + "price", null);
            Item<UISprite>(panel, item.transform, "item" + i + "using", null, false);
        }
        var item1Popup = Item<UISprite>(panel, root.transform, "item1popup", null, false);
        Item<Transform>(panel, item1Popup.transform, "item1pos", "localPosition");
        var item2Popup = Item<UISprite>(panel, root.transform, "item2popup", null, false);
        Item<Transform>(panel, item2Popup.transform, "selectcubepos", "localPosition");
        var colorSelect = Item<Transform>(panel, item2Popup.transform, "colorselectpos", "localPosition");
        for (int i = 1; i <= 4; i++)
        {
            Item<UISprite>(panel, colorSelect, "cube" + i + "color", "spriteName").transform.localPosition = new Vector3(70 * i - 175, 70);
        }
        return root;
    }

    private static GameObject PausePopup()
    {
        var root = Root("PausePopup");
        var panel = root.AddComponent<PausePopup>();
        Item<UISprite>(panel, root.transform, "sound", "spriteName");
        Item<UISprite>(panel, root.transform, "music", "spriteName");
        return root;
    }

    private static GameObject GameOverPopup()
    {
        var root = Root("GameOverPopup");
        var panel = root.AddComponent<GameOverPopup>();
        Item<UILabel>(panel, root.transform, "reward", "text");
        Item<UISprite>(panel, root.transform, "failed", null, false);
        return root;
    }

    private static GameObject GiftPopup()
    {
        var root = Root("GiftPopup");
        var panel = root.AddComponent<GiftPopup>();
        var gifts = new Transform[6];
        for (int i = 1; i <= 5; i++)
        {
            gifts[i] = Item<UISprite>(panel, root.transform, "gift" + i, null, false).transform;
        }
        Item<UISprite>(panel, gifts[1], "price1", "color");
        Item<UISprite>(panel, gifts[1], "notice1", null);
        Item<UISprite>(panel, gifts[1], "notice2", null, false);
        Item<UISprite>(panel, gifts[2], "price2", "color");
        Item<UISprite>(panel, gifts[5], "notice3", null);
        Item<UISprite>(panel, gifts[5], "notice4", null, false);
        for (int i = 1; i <= 2; i++)
        {
            var exit = Item<UISprite>(panel, root.transform, "exitbtn" + i, null, false);
            Item<UISprite>(panel, exit.transform, "exitbtn" + i + "color", "color");
        }
        return root;
    }

    private static GameObject WinPopup()
    {
        var root = Root("WinPopup");
        var panel = root.AddComponent<WinPopup>();
        Tween<TweenScale>(Item<UISprite>(panel, root.transform, "root", null).gameObject, 0.3f).from = Vector3.zero;
        return root;
    }

    private static GameObject BonusPopup()
    {
        var root = Effect("BonusPopup", 1.5f);
        var panel = root.AddComponent<BonusPopup>();
        Item<UILabel>(panel, root.transform, "count", "text");
        Item<UILabel>(panel, root.transform, "score", "text");
        Item<UISprite>(panel, root.transform, "bomb", null, false);
        return root;
    }

    /// <summary>An effect that AutoRelase returns to the pool after its lifetime.</summary>
    private static GameObject Effect(string name, float lifeTime)
    {
        var root = Root(name);
        root.AddComponent<AutoRelase>().lifeTime = lifeTime;
        return root;
    }

    private static GameObject Particles(string name, float lifeTime)
    {
        var root = Effect(name, lifeTime);
        root.AddComponent<ParticleSystem>();
        return root;
    }

    private static GameObject CubeLight()
    {
        var root = Effect("Effect_CubeLight", 1f);
        var effect = root.AddComponent<Effect_CubeLight>();
        var score = Child(root.transform, "score");
        effect.score = score.AddComponent<UILabel>();
        effect.ta = Tween<TweenAlpha>(score, 0.8f);
        effect.ta.to = 0f;
        return root;
    }

    /// <summary>The star flies to the score; its flight ends in OnTweenFinished.</summary>
    private static GameObject Star()
    {
        var root = Effect("Effect_Star", 1.5f);
        var star = root.AddComponent<Effect_Star>();
        star.ps = root.AddComponent<ParticleSystem>();
        star.tp = Tween<TweenPosition>(root, 0.6f, 0.3f);
        star.tp.to = new Vector3(0, 560);
        star.tp.onFinished.Add(new EventDelegate(star.OnTweenFinished));
        var cube = Child(root.transform, "cube");
        star.cube = cube.AddComponent<UISprite>();
        star.cubeTp = Tween<TweenPosition>(cube, 0.3f);
        return root;
    }

    private static GameObject SwitchColor()
    {
        var root = Effect("Effect_SwitchColor", 1f);
        var effect = root.AddComponent<Effect_SwitchColor>();
        effect.tp = Tween<TweenPosition>(root, 0.4f);
        effect.ts = Tween<TweenScale>(root, 0.4f);
        effect.ts.from = Vector3.one * 1.5f;
        effect.cube = Child(root.transform, "cube").AddComponent<UISprite>();
        return root;
    }

    private static GameObject Lightning()
    {
        var root = Effect("Effect_Lightning", 1f);
        var lightning = Child(root.transform, "lightning");
        lightning.AddComponent<UISprite>();
        root.AddComponent<Effect_Lightning>().lightning = lightning.transform;
        return root;
    }

    private static GameObject CubePrefab()
    {
        var root = Root("Cube");
        var cube = root.AddComponent<Cube>();
        cube.bg = Child(root.transform, "bg").AddComponent<UISprite>();
        cube.cubeBg = cube.bg.gameObject;
        cube.cubeTP = Tween<TweenPosition>(root, 0.3f);
        cube.cubeTS = Tween<TweenScale>(root, 0.3f);
        cube.cubeTS.from = Vector3.one * 0.5f;
        cube.beginningCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.8f, 1.1f), new Keyframe(1f, 1f));
        cube.movingCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, -0.1f), new Keyframe(1f, 1f));
        cube.cubeBgTSCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        var light = Child(root.transform, "light");
        light.AddComponent<UISprite>();
        cube.cubeLightTA = Tween<TweenAlpha>(light, 0.5f);
        cube.cubeLightTA.to = 0f;
        return root;
    }
}

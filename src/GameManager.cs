/*
 * Central game controller. On Start it creates and wires the save, audio, status, cube and
 * camera-shake components and the two spawn pools, then exposes them through getters that other
 * code reaches via the singleton. It drives the level flow: StartGame or Restart begins play,
 * GameStatus reports a reached target through GameCompleted, GameOver opens the end popup, and
 * Settle chooses between NextLevel and GameFailed. Many flags are static, so all code shares them.
 * The Save*Data methods copy progress into gameData, and Save writes it out.
 */
using Common;
using UnityEngine;
using PathologicalGames;

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// When set in the inspector, Start wipes all PlayerPrefs before the save is loaded.
    /// </summary>
    public bool clearData;
    public bool testData;
    /// <summary>
    /// Nonzero makes a new game start at this level instead of level 1 (see GameStatus.NewGame).
    /// </summary>
    public int testLevel;

    private SaveManager saveManager;
    private AudioManager audioManager;
    private GameData gameData;
    private GameStatus gameStatus;
    private CubeManager cubeManager;
    private SpawnPool cubeSpawnPool;
    private SpawnPool uiSpawnPool;
    private CameraShake cameraShake;

    public static GameObject UIRoot;
    public static GameObject CubeRoot;

    private MainGameUIManager mainGameUIManager;
    private Transform winPopup;
    private GameOverPopup gameOverPopup;

    public static bool firstOpen = true;

    public static bool newGame;

    public static bool gameOver;

    public static bool isGaming;

    public static bool cubeIsMoving;

    public static Cube usingItem1Cube;
    public static bool isUsingItem1;

    public static Cube usingItem2Cube;
    public static bool isUsingItem2;

    /// <summary>
    /// Filled by GameStatus for the current level; originalCubeColorList holds a separate copy of
    /// the same values.
    /// </summary>
    public int[] cubeColorList;
    public int[] originalCubeColorList;
    public float[] cubeColorRandomList;

    public static bool giftPopupIsOpen;
    /// <summary>
    /// Time.time reference for the gift popup; zero disables it, otherwise Update offers the gift
    /// once 30 seconds have passed.
    /// </summary>
    public static float giftPopupTimer;

    private void Start()
    {
        PurchaseManager.InitAD();

        if (clearData)
        {
            MyDebug.Log("DELETE SAVE");
            PlayerPrefs.DeleteAll();
        }

        UIRoot = GameObject.Find("UI Root");
        CubeRoot = GameObject.Find("CubeRoot");

        gameObject.AddComponent<PurchaseManager>();

        saveManager = gameObject.AddComponent<SaveManager>();
        audioManager = gameObject.AddComponent<AudioManager>();
        // Data must be loaded before the PlayBGM call below, which reads the music switch from it.
        gameData = saveManager.Load();
        gameStatus = gameObject.AddComponent<GameStatus>();
        cubeManager = gameObject.AddComponent<CubeManager>();
        cubeSpawnPool = PoolManager.Pools["CubeSpawnPool"];
        uiSpawnPool = PoolManager.Pools["UISpawnPool"];
        cameraShake = Camera.main.gameObject.AddComponent<CameraShake>();

        MainMenuUIManager.ShowMainMenuUI();

        audioManager.PlayBGM(Audio_Type_Enum.Audio_Type_Bgm);
    }

    public AudioManager GetAudioManager()
    {
        return audioManager;
    }

    public GameData GetGameData()
    {
        return gameData;
    }

    public GameStatus GetGameStatus()
    {
        return gameStatus;
    }

    public CubeManager GetCubeManager()
    {
        return cubeManager;
    }

    public SpawnPool GetCubeSpawnPool()
    {
        return cubeSpawnPool;
    }

    public SpawnPool GetUISpawnPool()
    {
        return uiSpawnPool;
    }

    public MainGameUIManager GetMainGameUIManager()
    {
        return mainGameUIManager;
    }

    public GameOverPopup GetGameOverPopup()
    {
        return gameOverPopup;
    }

    public void Save()
    {
        saveManager.Save(gameData);
    }

    public void SaveLevelData()
    {
        gameData.lastLevel = gameStatus.currentLevel;
        gameData.lastScore = gameStatus.currentScore;
        gameData.lastData = cubeManager.AllCubeDataList;
    }

    public void SaveNextLevelData()
    {
        gameData.lastLevel = gameStatus.currentLevel + 1;
        gameData.lastScore = gameStatus.currentScore;
        gameData.lastData.Clear();
    }

    /// <summary>
    /// Stores the score from the level's start rather than the current one, and clears the board
    /// data, so a resumed game replays this level from that score.
    /// </summary>
    public void SaveHighestLevelData()
    {
        gameData.lastLevel = gameStatus.currentLevel;
        gameData.lastScore = gameStatus.originalScore;
        gameData.lastData.Clear();
    }

    public void StartGame(bool _newGame)
    {
        newGame = _newGame;
        gameOver = false;

        gameStatus.NewGame();
        mainGameUIManager = MainGameUIManager.ShowMainGameUI();
        // Cube setup runs as a coroutine, so the board may not be ready when StartGame returns.
        StartCoroutine(cubeManager.InitCubeList());

        usingItem1Cube = null;
        isUsingItem1 = false;

        usingItem2Cube = null;
        isUsingItem2 = false;
    }

    public void GameCompleted()
    {
        // GameStatus may report the target reached many times, e.g. on every AddScore past it;
        // this null check keeps a single win popup.
        if (!winPopup)
        {
            winPopup = WinPopup.ShowWinPopup();
        }
    }

    public void GameOver()
    {
        isGaming = false;
        gameOver = true;

        gameOverPopup = GameOverPopup.ShowGameOverPopup();
    }

    public void Settle()
    {
        gameOverPopup.AddRewardScore();

        cubeManager.Reset();

        gameOver = false;

        // Victory counts the pending reward: with gameOverReward 3800, a score of 6500 against a
        // target of 10000 passes (10300 >= 10000).
        if (gameStatus.currentScore + gameStatus.gameOverReward >= gameStatus.targetScore)
        {
            audioManager.PlayAudio(Audio_Type_Enum.Audio_Type_UIVictory);
            uiSpawnPool.Spawn("Effect_Firework");
            // The next level starts 4 seconds later, leaving time for the firework effect.
            Invoke("NextLevel", 4);
        }
        else
        {
            audioManager.PlayAudio(Audio_Type_Enum.Audio_Type_UIDefeat);
            GameFailed();
        }
    }

    public void NextLevel()
    {
        if (winPopup)
        {
            uiSpawnPool.Despawn(winPopup);
            winPopup = null;
        }

        gameStatus.NextLevel();
        mainGameUIManager.UpdateUI();
        gameOverPopup.Close();
        StartCoroutine(cubeManager.InitCubeList());
    }

    public void GameFailed()
    {
        gameOverPopup.GameOver();
    }

    public void Restart()
    {
        // Restart begins from level 1 (or testLevel) and reuses the main game UI that is already
        // open.
        newGame = true;
        gameOver = false;

        gameStatus.NewGame();
        StartCoroutine(cubeManager.InitCubeList());
        mainGameUIManager.UpdateUI();

        usingItem1Cube = null;
        isUsingItem1 = false;

        usingItem2Cube = null;
        isUsingItem2 = false;
    }

    public void Reborn()
    {
        // Restores the score held when the level began and reloads the same level.
        gameStatus.Reborn();
        mainGameUIManager.UpdateUI();
        gameOverPopup.Close();
        StartCoroutine(cubeManager.InitCubeList());
    }

    public void BackToMenu()
    {
        mainGameUIManager.Close();
        cubeManager.Reset();

        if (winPopup)
        {
            uiSpawnPool.Despawn(winPopup);
            winPopup = null;
        }
    }

    public void Shake(float time, float _shakeFactor)
    {
        cameraShake.StartShake(time, _shakeFactor);
    }

    private void Update()
    {
        // Runs each frame while the gift popup is closed and 30 seconds have passed since
        // giftPopupTimer was set; the SDK switch must be nonzero for the popup to show.
        if(!GameManager.giftPopupIsOpen && GameManager.giftPopupTimer != 0 && Time.time - GameManager.giftPopupTimer >= 30)
        {
            PurchaseManager.GetSDKSwitch();

            if (PurchaseManager.sdkswitch != 0)
            {
                GiftPopup.ShowGiftPopup(2, () =>
                {
                    // Reward: 200 diamonds plus 10 each of item1 and item3; the item UI is
                    // refreshed only if the main game UI exists.
                    audioManager.PlayAudio(Audio_Type_Enum.Audio_Type_UIWindow);
                    gameStatus.ReceiveDiamond(200);
                    gameData.item1Count += 10;
                    gameData.item3Count += 10;
                    if (mainGameUIManager)
                    {
                        mainGameUIManager.UpdateItemCount();
                    }
                });

            }
        }

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return))
        {

            // Escape or Return asks the Android activity to exit through its Exit method.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("Exit");
                }
            }
        }
    }

    private void OnDestroy()
    {
        // A level in progress is captured into gameData before the final Save.
        if (isGaming)
        {
            SaveLevelData();
        }
        Save();
    }
}

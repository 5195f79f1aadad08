/*
 * Tracks the current level, score and target, and on each level start decides how many cubes of
 * each color the board gets. Levels run in cycles of 30, split into six grades of five levels
 * each. When the grade changes, CalcCubeDistribution randomly builds five color distributions, one
 * per level of the grade, and pushes the current level's one into GameManager. Score and diamond
 * changes are broadcast through static events, and reaching the target calls
 * GameManager.GameCompleted. NewGame, NextLevel and Reborn all end in StartGame, which resets
 * originalScore and the game-over reward.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

public class GameStatus : MonoBehaviour
{
    public int currentLevel;
    public int currentScore;
    public int originalScore;
    public int targetScore;

    public int currentGrade;
    /// <summary>
    /// -1 forces the distribution to be built on the first level played.
    /// </summary>
    public int lastGrade = -1;

    private int loop;
    private int level;
    private int special;

    /// <summary>
    /// Per-grade center values for the lowest and highest of each level's five counts; the index is
    /// currentGrade (0 to 5).
    /// </summary>
    private int[] minCubeCount = new int[6] { 14, 14, 16, 15, 15, 17 };
    private int[] maxCubeCount = new int[6] { 26, 26, 25, 25, 25, 24 };

    /// <summary>
    /// Random spread around those centers: index 0 for most grades, index 1 for grades 2 and 5.
    /// </summary>
    private int[] floatCubeCount = new int[2] { 3, 2 };


    public int gameOverReward;

    /// <summary>
    /// Per-grade base for cubeColorRandomList, lowered by cubeCorrectionRate for each completed
    /// 30-level loop.
    /// </summary>
    private float[] cubeRate = new float[6] { 0,  -0.1f,  -0.2f,  0.1f,  0.1f,  -0.2f};

    private float cubeCorrectionRate = -0.2f;

    private int correctionRateLevel = 30;

    private List<List<int>> cubeColorList = new List<List<int>>();

    public delegate void UpdateScore(int score);
    public static event UpdateScore UpdateScoreEvent;

    public delegate void UpdateDiamond(int diamond);
    public static event UpdateDiamond UpdateDiamondEvent;

    public void NewGame()
    {
        if (GameManager.newGame)
        {
            // testLevel 0 means a normal start at level 1; any other value starts at that level.
            // Both start with a target of 1000.
            if (Singleton<GameManager>.Instance.testLevel == 0)
            {
                currentLevel = 1;
                currentScore = 0;
                targetScore = 1000;
            }
            else
            {
                currentLevel = Singleton<GameManager>.Instance.testLevel;
                currentScore = 0;
                targetScore = 1000;
            }
        }
        else
        {
            currentLevel = Singleton<GameManager>.Instance.GetGameData().lastLevel;
            currentScore = Singleton<GameManager>.Instance.GetGameData().lastScore;
            // When resuming a saved game, the win popup opens at once if the saved score already
            // meets the level's target.
            targetScore = Tools.CalcTargetScoreByLevel(Singleton<GameManager>.Instance.GetGameData().lastLevel);

            if(currentScore >= targetScore)
            {
                Singleton<GameManager>.Instance.GameCompleted();
            }
        }

        StartGame();
    }

    public void NextLevel()
    {
        currentLevel ++;
        targetScore = Tools.CalcTargetScoreByLevel(currentLevel);

        if (currentScore >= targetScore)
        {
            Singleton<GameManager>.Instance.GameCompleted();
        }

        StartGame();
    }

    public void Reborn()
    {
        currentScore = originalScore;
        targetScore = Tools.CalcTargetScoreByLevel(currentLevel);

        StartGame();
    }

    private void StartGame()
    {
        GameManager.isGaming = true;

        // Grade is the 5-level block within the 30-level cycle: level 12 gives ((12-1)%30)/5 = 2,
        // and level 31 gives 0.
        currentGrade = ((currentLevel - 1) % correctionRateLevel) / 5;

        // With testData set the distribution is not rebuilt, so GameManager keeps whatever color
        // arrays it already holds.
        if (!Singleton<GameManager>.Instance.testData)
        {
            CalcCubeDistribution();
        }

        originalScore = currentScore;
        // Fixed bonus that Settle adds to the score when judging the level at game over.
        gameOverReward = 3800;
    }

    private void CalcCubeDistribution()
    {
        // Position within the grade, 0 to 4: level 12 gives 11%5 = 1.
        level = ((currentLevel - 1) % correctionRateLevel) % 5;

        // Distributions are rebuilt only on the first level or when the grade changes, so all five
        // levels of a grade share one set.
        if (lastGrade == -1 || lastGrade != currentGrade)
        {
            // Counts completed 30-level cycles: level 31 gives 1.
            loop = (currentLevel - 1) / correctionRateLevel;

            if (currentGrade == 2 || currentGrade == 5)
            {
                special = 1;
            }
            else
            {
                special = 0;
            }

            lastGrade = currentGrade;

            int[] firstRolls;
            while (true)
            {
                // Random.Range on ints excludes its upper bound, so for grade 0 with spread 3 each
                // roll is 11 to 16. The batch is redrawn until its average lies within 0.5 of the
                // center, i.e. 13.5 to 14.5.
                firstRolls = new int[5]
{
                Random.Range(minCubeCount[currentGrade] - floatCubeCount[special], minCubeCount[currentGrade] + floatCubeCount[special]),
                Random.Range(minCubeCount[currentGrade] - floatCubeCount[special], minCubeCount[currentGrade] + floatCubeCount[special]),
                Random.Range(minCubeCount[currentGrade] - floatCubeCount[special], minCubeCount[currentGrade] + floatCubeCount[special]),
                Random.Range(minCubeCount[currentGrade] - floatCubeCount[special], minCubeCount[currentGrade] + floatCubeCount[special]),
                Random.Range(minCubeCount[currentGrade] - floatCubeCount[special], minCubeCount[currentGrade] + floatCubeCount[special]),
};

                int total = 0;
                for (int i = 0; i < firstRolls.Length; i++)
                {
                    total += firstRolls[i];
                }

                float average = (float)total / firstRolls.Length;

                if (average >= minCubeCount[currentGrade] - 0.5f && average <= minCubeCount[currentGrade] + 0.5f)
                {
                    break;
                }
            }

            int[] secondRolls;
            while (true)
            {
                // The high counts use the same scheme: grade 0 rolls 23 to 28 and needs an average
                // of 25.5 to 26.5.
                secondRolls = new int[5]
{
                Random.Range(maxCubeCount[currentGrade] - floatCubeCount[special], maxCubeCount[currentGrade] + floatCubeCount[special]),
                Random.Range(maxCubeCount[currentGrade] - floatCubeCount[special], maxCubeCount[currentGrade] + floatCubeCount[special]),
                Random.Range(maxCubeCount[currentGrade] - floatCubeCount[special], maxCubeCount[currentGrade] + floatCubeCount[special]),
                Random.Range(maxCubeCount[currentGrade] - floatCubeCount[special], maxCubeCount[currentGrade] + floatCubeCount[special]),
                Random.Range(maxCubeCount[currentGrade] - floatCubeCount[special], maxCubeCount[currentGrade] + floatCubeCount[special]),
};


                int total = 0;
                for (int i = 0; i < secondRolls.Length; i++)
                {
                    total += secondRolls[i];
                }

                float average = (float)total / secondRolls.Length;
                if (average >= maxCubeCount[currentGrade] - 0.5f && average <= maxCubeCount[currentGrade] + 0.5f)
                {
                    break;
                }
            }

            // Pairs each low roll with a high roll, giving one [low, high] list per level of the
            // grade.
            cubeColorList = new List<List<int>>
            {
                new List<int>
                {
                firstRolls[0],
                secondRolls[0],
                },

                new List<int>
                {
                firstRolls[1],
                secondRolls[1],
                },

                new List<int>
                {
                firstRolls[2],
                secondRolls[2],
                },

                new List<int>
                {
                firstRolls[3],
                secondRolls[3],
                },

                 new List<int>
                {
                firstRolls[4],
                secondRolls[4],
                }
            };

            int index = 0;
            bool isFind;
            while(index < cubeColorList.Count)
            {
                do
                {
                    isFind = false;
                    // Three more counts fill each list so that all five sum to 100. The first two
                    // are drawn in [low, high] inclusive, and the remainder is kept only if it
                    // also falls in that range; otherwise all three are redrawn. E.g. low 14, high
                    // 26 leaves 60; draws of 20 and 20 leave 20, giving [14, 26, 20, 20, 20].
                    int left = 100 - cubeColorList[index][0] - cubeColorList[index][1];

                    int random1 = 0;
                    int random2 = 0;
                    int lastNumber = 0;

                    random1 = Random.Range(cubeColorList[index][0], cubeColorList[index][1] + 1);
                    left -= random1;

                    random2 = Random.Range(cubeColorList[index][0], cubeColorList[index][1] + 1);
                    left -= random2;

                    lastNumber = left;
                    if (lastNumber >= cubeColorList[index][0] && lastNumber <= cubeColorList[index][1])
                    {
                        cubeColorList[index].Add(random1);
                        cubeColorList[index].Add(random2);
                        cubeColorList[index].Add(lastNumber);
                    }
                    else
                    {
                        isFind = true;
                    }
                }
                while (isFind);

                index++;
            }
        }

        // Each array gets its own copy of the same five counts for this level.
        Singleton<GameManager>.Instance.cubeColorList = cubeColorList[level].ToArray();
        Singleton<GameManager>.Instance.originalCubeColorList = cubeColorList[level].ToArray();
        // Five equal rates, each cubeRate[grade] plus -0.2 per loop: level 42 (grade 2, loop 1)
        // gives -0.2 - 0.2 = -0.4.
        Singleton<GameManager>.Instance.cubeColorRandomList = new float[] { cubeRate[currentGrade] + (cubeCorrectionRate * loop),  cubeRate[currentGrade] + (cubeCorrectionRate * loop),  cubeRate[currentGrade] + (cubeCorrectionRate * loop),  cubeRate[currentGrade] + (cubeCorrectionRate * loop) , cubeRate[currentGrade] + (cubeCorrectionRate * loop)};
    }

    public void AddScore(int score)
    {
        currentScore += score;

        UpdateScoreEvent(currentScore);

        // Checked on every addition, so GameCompleted can be called many times once the target is
        // passed.
        if (currentScore >= targetScore)
        {
            Singleton<GameManager>.Instance.GameCompleted();
        }
    }

    public void UseDiamond(int diamond)
    {
        MyDebug.Log("UseDiamond " + diamond);
        // Changes the game data in memory; GameManager.Save persists it.
        Singleton<GameManager>.Instance.GetGameData().diamond -= diamond;

        UpdateDiamondEvent(Singleton<GameManager>.Instance.GetGameData().diamond);
    }

    public void ReceiveDiamond(int diamond)
    {
        MyDebug.Log("ReceiveDiamond " + diamond);
        Singleton<GameManager>.Instance.GetGameData().diamond += diamond;

        UpdateDiamondEvent(Singleton<GameManager>.Instance.GetGameData().diamond);
    }
}

/*
 * Builds, runs and clears a 10-by-10 board of coloured cubes where same-colour clusters are
 * removed. A new board is generated cube by cube, with colour odds weighted by per-colour counts
 * and nudged by per-colour reroll biases, or it is rebuilt from saved data. Cubes live in a flat
 * list, a parallel data list, and row and column lists. A tap flood-fills the shared result list,
 * clusters of two or more are destroyed, and ReFreshCubeList compacts columns and checks for
 * remaining moves. Items add a bomb, a recolour and a repeating shuffle, and Update shows a hint
 * after four idle seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Several methods share the result, sortedResult and searchDone scratch fields, so a second flood
/// fill or clear started midway overwrites the lists of the first one.
/// </summary>
public class CubeManager: MonoBehaviour
{

    /// <summary>
    /// Holds every live cube in board order. AllCubeDataList holds each cube's cubeData and is
    /// added to and removed from in step with it.
    /// </summary>
    public List<Cube> AllCubeList;
    public List<CubeData> AllCubeDataList;
    /// <summary>
    /// Both lists start as ten inner lists. ReFreshCubeList and Random delete inner lists that
    /// become empty, so an inner list's index can fall below the row or column number it started
    /// with.
    /// </summary>
    private List<List<Cube>> RowCubeList;
    private List<List<Cube>> ColumnCubeList;

    /// <summary>
    /// Maps a cluster size to every cluster of that size and is rebuilt by CubeGroupStatistics.
    /// cubeGroupList holds the same clusters flat and is used to skip a seed that already belongs
    /// to a recorded cluster.
    /// </summary>
    private Dictionary<int, List<List<Cube>>> cubeGroupDic = new Dictionary<int, List<List<Cube>>>();
    private List<List<Cube>> cubeGroupList = new List<List<Cube>>();
    /// <summary>
    /// Holds the cluster currently highlighted as a hint. StopPrompt sets it to null, and both
    /// StartPrompt and StopPrompt accept null.
    /// </summary>
    private List<Cube> promptCubeList = new List<Cube>();

    private CubeComparer cubeComparer;
    /// <summary>
    /// The result list is filled by LoopFindNearByCubes or Bomb, then read by the destroy effects
    /// and ReFreshCubeList. sortedResult is whatever list was last passed to SortNearByCubes,
    /// sorted in place rather than copied.
    /// </summary>
    private List<Cube> result;
    private List<Cube> sortedResult;

    /// <summary>
    /// Holds the cubes already expanded by the current flood fill. Without it, the recursion would
    /// bounce between two same-colour neighbours forever.
    /// </summary>
    private List<Cube> searchDone;

    /// <summary>
    /// Holds the start time of the idle hint countdown. 0 means the countdown is off.
    /// </summary>
    public float promptStartTime;

    /// <summary>
    /// Five RGB colours built from 0–255 components divided by 255; for example 248/255 ≈ 0.973.
    /// </summary>
    public Color[] cubeColorValueList = new Color[]
    {
        new Color(248f / 255f, 42f / 255f, 45f / 255f),
        new Color(248f / 255f, 220f / 255f, 44f / 255f),
        new Color(171f / 255f, 248f / 255f, 44f / 255f),
        new Color(42f / 255f, 187f / 255f, 248f / 255f),
        new Color(215f / 255f, 44f / 255f, 248f / 255f)
    };

    /// <summary>
    /// A coroutine that fills the board after a 0.25 s delay and leaves GameManager.cubeIsMoving
    /// set. GameStart must follow to lower the flag and start the hint timer.
    /// </summary>
    public IEnumerator InitCubeList()
    {

        yield return new WaitForSeconds(0.25f);
        
        GameManager.cubeIsMoving = true;

        AllCubeList = new List<Cube>();
        AllCubeDataList = new List<CubeData>();

        // A generated cube numbered i (1 to 100) goes to row list (i-1)/10 and column list
        // (i-1)%10, so cube 23 lands in row 2, column 2.
        RowCubeList = new List<List<Cube>>
        {
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>()
        };
        ColumnCubeList = new List<List<Cube>>
        {
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>()
        };

        cubeComparer = new CubeComparer();

        // The hint timer stays off until GameStart.
        promptStartTime = 0;
        
        //if 是新游戏或游戏数据为null或无数据
        if (GameManager.newGame || Singleton<GameManager>.Instance.GetGameData().lastData == null || Singleton<GameManager>.Instance.GetGameData().lastData.Count == 0)
        {

            // Integer Random.Range excludes its upper bound, so the first colour is 1 to 5.
            // cubeColorList is indexed by colour minus one and is decremented for each cube placed
            // in that colour.
            int startColor = UnityEngine.Random.Range(1, 5 + 1);
            Cube c = Cube.Create(1, startColor, -1, -1);
            AllCubeList.Add(c);
            AllCubeDataList.Add(c.cubeData);
            RowCubeList[0].Add(c);
            ColumnCubeList[0].Add(c);
            Singleton<GameManager>.Instance.cubeColorList[startColor - 1]--;

            int random = 0;
            int color = 0;
            int temp = 0;
            // Draws a colour index weighted by the counts left in cubeColorList. random runs from
            // 1 to 100 minus the cubes already placed, and the first index whose running total
            // reaches it wins. For example, with counts 3, 0, 5 and random 4, the totals are 3, 3,
            // 8, so index 2 is chosen. If random exceeds the whole total, color stays 0.
            Action pickColor = () =>
            {
                random = UnityEngine.Random.Range(1, 101 - AllCubeList.Count);
                color = 0;
                temp = 0;
                for (int j = 0; j < Singleton<GameManager>.Instance.cubeColorList.Length; j++)
                {
                    temp += Singleton<GameManager>.Instance.cubeColorList[j];
                    if (random <= temp)
                    {
                        color = j;
                        break;
                    }
                }
            };
            // Cubes 2 to 10 fill the first row, so each has only a left neighbour,
            // AllCubeList[i-2].
            for (int i = 2; i <= 10; i++)
            {
                pickColor();

                // cubeColorRandomList holds a signed reroll chance per colour. A negative value
                // rerolls with chance |value| when the pick matches the neighbour's colour; a
                // positive value rerolls with chance value when it differs. In this row the bias
                // of the picked colour is used.
                if (color + 1 == AllCubeList[i - 2].color && Singleton<GameManager>.Instance.cubeColorRandomList[color] < 0f && UnityEngine.Random.Range(0f, 1f) <= Mathf.Abs(Singleton<GameManager>.Instance.cubeColorRandomList[color])
                    || color + 1 != AllCubeList[i - 2].color && Singleton<GameManager>.Instance.cubeColorRandomList[color] > 0f && UnityEngine.Random.Range(0f, 1f) <= Singleton<GameManager>.Instance.cubeColorRandomList[color])
                {
                    // Only one reroll is made, and its result is kept whatever colour it gives.
                    pickColor();
                }
                c = Cube.Create(i, color + 1, -1, -1);
                AllCubeList.Add(c);
                AllCubeDataList.Add(c.cubeData);
                RowCubeList[(i -1)/ 10].Add(c);
                ColumnCubeList[(i - 1) % 10].Add(c);
                Singleton<GameManager>.Instance.cubeColorList[color]--;
            }
            // The first cube of each later row compares only with the cube above,
            // AllCubeList[i-11]. Every other cube compares with both the left cube and the cube
            // above, using each neighbour's own colour bias.
            for (int i = 11; i <= 100; i++)
            {
                pickColor();

                if (i % 10 == 1)
                {
                    float rand = Singleton<GameManager>.Instance.cubeColorRandomList[AllCubeList[i - 11].color - 1];
                    if (color + 1 == AllCubeList[i - 11].color && rand < 0f && UnityEngine.Random.Range(0f, 1f) <= Mathf.Abs(rand)
                        || color + 1 != AllCubeList[i - 11].color && rand > 0f && UnityEngine.Random.Range(0f, 1f) <= rand)
                    {
                        pickColor();
                    }
                }
                else
                {
                    float rand1 = Singleton<GameManager>.Instance.cubeColorRandomList[AllCubeList[i - 2].color - 1];
                    float rand2 = Singleton<GameManager>.Instance.cubeColorRandomList[AllCubeList[i - 11].color - 1];
                    // All four branches are the cases where both neighbours' rules call for a
                    // reroll test.
                    if (color + 1 == AllCubeList[i - 2].color && rand1 < 0f && color + 1 == AllCubeList[i - 11].color && rand2 < 0f
                        || color + 1 == AllCubeList[i - 2].color && rand1 < 0f && color + 1 != AllCubeList[i - 11].color && rand2 > 0f
                        || color + 1 != AllCubeList[i - 2].color && rand1 > 0f && color + 1 == AllCubeList[i - 11].color && rand2 < 0f
                        || color + 1 != AllCubeList[i - 2].color && rand1 > 0f && color + 1 != AllCubeList[i - 11].color && rand2 > 0f)
                    {
                        float rand1_Abs = Mathf.Abs(rand1);
                        float rand2_Abs = Mathf.Abs(rand2);
                        // This is the chance that at least one of two independent tests fires,
                        // equal to 1-(1-a)(1-b). With a=0.5 and b=0.4 it is 0.2+0.3+0.2 = 0.7.
                        if (UnityEngine.Random.Range(0f, 1f) <= rand1_Abs * rand2_Abs + rand1_Abs * (1f - rand2_Abs) + rand2_Abs * (1f - rand1_Abs))
                        {
                            pickColor();
                        }
                    }
                    else if (color + 1 == AllCubeList[i - 2].color && rand1 < 0f
                        || color + 1 != AllCubeList[i - 2].color && rand1 > 0f)
                    {
                        // Only the left neighbour's rule applies here.
                        float rand1_Abs = Mathf.Abs(rand1);
                        if (UnityEngine.Random.Range(0f, 1f) <= rand1_Abs)
                        {
                            pickColor();
                        }
                    }
                    else if (color + 1 == AllCubeList[i - 11].color && rand2 < 0f
                            || color + 1 != AllCubeList[i - 11].color && rand2 > 0f)
                    {
                        // Only the upper neighbour's rule applies here.
                        float rand2_Abs = Mathf.Abs(rand2);
                        if (UnityEngine.Random.Range(0f, 1f) <= rand2_Abs)
                        {
                            pickColor();
                        }
                    }
                }
                c = Cube.Create(i, color + 1, -1, -1);
                AllCubeList.Add(c);
                AllCubeDataList.Add(c.cubeData);
                RowCubeList[(i-1)/ 10].Add(c);
                ColumnCubeList[(i-1) % 10].Add(c);
                Singleton<GameManager>.Instance.cubeColorList[color] -= 1;
            }

            // Records the clusters of the fresh board and picks an initial promptCubeList; nothing
            // is highlighted yet.
            CubeGroupStatistics();
        }
        //否则载入存档
        else
        {
            // Saved entries carry their row and column, so they index the row and column lists
            // directly. cubeColorList is not changed on this path.
            for (int i = 0; i < Singleton<GameManager>.Instance.GetGameData().lastData.Count; i++)
            {
                Cube c = Cube.Create(i + 1, Singleton<GameManager>.Instance.GetGameData().lastData[i].color, Singleton<GameManager>.Instance.GetGameData().lastData[i].row, Singleton<GameManager>.Instance.GetGameData().lastData[i].column);
                AllCubeList.Add(c);
                AllCubeDataList.Add(c.cubeData);
                RowCubeList[Singleton<GameManager>.Instance.GetGameData().lastData[i].row].Add(c);
                ColumnCubeList[Singleton<GameManager>.Instance.GetGameData().lastData[i].column].Add(c);
            }
        }
    }

    /// <summary>
    /// Ends the input block set by InitCubeList and arms the four-second hint countdown.
    /// </summary>
    public void GameStart()
    {
        GameManager.cubeIsMoving = false;
        promptStartTime = Time.time;
    }
    //方块群组，同色相连算同组
    private void CubeGroupStatistics()
    {
        // Flood-fills from every cube, so each cluster is filled once per member. A cluster is
        // recorded only when no stored cluster already holds its seed, which keeps one copy of
        // each. It then logs counts per size and points promptCubeList at the first cluster of the
        // largest size.
        cubeGroupDic = new Dictionary<int, List<List<Cube>>>();
        cubeGroupList = new List<List<Cube>>();
        for (int i = 0; i < AllCubeList.Count; i++)
        {
            result = new List<Cube> {AllCubeList[i]};
            searchDone = new List<Cube>();
            LoopFindNearByCubes(AllCubeList[i]);
            if (cubeGroupList.Find(c => c.Contains(result[0])) == null)
            {
                cubeGroupList.Add(result);
                if (!cubeGroupDic.ContainsKey(result.Count))
                {
                    cubeGroupDic.Add(result.Count, new List<List<Cube>> {result});
                }
                else
                {
                    cubeGroupDic[result.Count].Add(result);
                }
            }
        }

        int bigCount = 0;
        foreach (var pair in cubeGroupDic)
        {
            if (pair.Key == 1)
            {
                MyDebug.Log("单独颜色相同组合数量"+pair.Value.Count+"个");
            }
            else
            {
                StringBuilder sb;
                sb = new StringBuilder(pair.Key + "个颜色相同组合数量" + pair.Value.Count + "个 : ");
                for (int i = 0; i < pair.Value.Count; i++)
                {
                    sb.Append(pair.Value[i][0].colorType);
                    sb.Append(" ");
                }

                MyDebug.Log(sb);
            }

            // Dictionary order is not sorted by size, so the running maximum is what keeps the
            // largest key. When only single cubes remain, the hint is a one-cube list, which
            // StartPrompt ignores.
            if (bigCount < pair.Key)
            {
                bigCount = pair.Key;
                promptCubeList = pair.Value[0];
            }
        }
    }

    /// <summary>
    /// Returns the up, left, right and down neighbours that share the cube's colour, found by
    /// scanning AllCubeList for the matching row and column. This makes it depend on those fields
    /// being current. Edge cubes simply get no match on the outer side.
    /// </summary>
    private List<Cube> FindAroundCubes(Cube cube)
    {
        List<Cube> aroundCubes = new List<Cube>();

        Cube up = AllCubeList.Find(c => c.row == cube.row - 1 && c.column == cube.column);
        if (up != null && up.color == cube.color)
        {
            aroundCubes.Add(up);
        }
        Cube left = AllCubeList.Find(c => c.row == cube.row && c.column == cube.column - 1);
        if (left != null && left.color == cube.color)
        {
            aroundCubes.Add(left);
        }
        Cube right = AllCubeList.Find(c => c.row == cube.row && c.column == cube.column + 1);
        if (right != null && right.color == cube.color)
        {
            aroundCubes.Add(right);
        }
        Cube down = AllCubeList.Find(c => c.row == cube.row + 1 && c.column == cube.column);
        if (down != null && down.color == cube.color)
        {
            aroundCubes.Add(down);
        }

        return aroundCubes;
    }

    /// <summary>
    /// Acts as the tap handler: it flood-fills the cluster from the cube, and a lone cube does
    /// nothing. A cluster of 2 or more blocks input, cancels the hint, shows the bonus popup from 3
    /// cubes, picks a clear sound for 2, for 3–4 or for 5 and more, and runs Lightning from 9
    /// cubes, Normal otherwise.
    /// </summary>
    public IEnumerator FindNearByCubes(Cube cube)
    {

        result = new List<Cube> {cube};
        searchDone = new List<Cube>();
        LoopFindNearByCubes(cube);


        if (result.Count > 1)
        {
            GameManager.cubeIsMoving = true;
            
            promptStartTime = 0;
            
            StopPrompt();

            if (result.Count >= 3)
            {
                BonusPopup.ShowBonusPopup(false, result);
            }
            
            //音效
            if (result.Count >= 5)
            {
                Singleton<GameManager>.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_Clear3);
            }
            else if (result.Count >= 3)
            {
                Singleton<GameManager>.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_Clear2);
            }
            else
            {
                Singleton<GameManager>.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_Clear1);
            }

            //第9个以上的方块消除时触发闪电效果
            if (result.Count >= 9)
            {
                // Waits for the effect, which starts ReFreshCubeList at its end without awaiting
                // it, so input is unblocked only when that refresh finishes.
                yield return StartCoroutine(Lightning(result));

            }
            //第9个以下的方块消除时触发普通效果
            else
            {
                yield return StartCoroutine(Normal(result));

            }
        }
    }
    
    /// <summary>
    /// A recursive depth-first fill that marks the cube done before visiting its neighbours. Each
    /// same-colour neighbour not yet in result is added, and every neighbour is recursed into.
    /// Recursion depth is at most the cluster size.
    /// </summary>
    private void LoopFindNearByCubes(Cube cube)
    {
        if (searchDone.Contains(cube))
        {
            return;
        }

        List<Cube> aroundCubes = FindAroundCubes(cube);
        searchDone.Add(cube);

        for (int i = 0; i < aroundCubes.Count; i++)
        {
            if (!result.Contains(aroundCubes[i]))
            {
                result.Add(aroundCubes[i]);
            }

            LoopFindNearByCubes(aroundCubes[i]);
        }
    }

    /// <summary>
    /// Sorts the given list in place with CubeComparer and stores a reference to it in
    /// sortedResult, so the caller's list is reordered too.
    /// </summary>
    private void SortNearByCubes(List<Cube> list)
    {
        sortedResult = list;
        sortedResult.Sort(cubeComparer);
    }

    /// <summary>
    /// Removes the cubes in result, then compacts the board. Empty row lists are dropped, each
    /// cube's row becomes its index within its column list, and positions are refreshed. After 0.16
    /// s, empty columns are dropped and each cube's column becomes its column list's index. It
    /// finally checks for remaining moves, lowers cubeIsMoving and restarts the hint timer.
    /// </summary>
    private IEnumerator ReFreshCubeList(List<Cube> list)
    {
        // The row list is found by search because row lists are compacted separately from row
        // numbers. The column list can be indexed directly, since column numbers are kept equal to
        // list positions.
        for (int i = result.Count - 1; i >= 0; i--)
        {
            AllCubeList.Remove(result[i]);
            AllCubeDataList.Remove(result[i].cubeData);

            RowCubeList.Find(r => r.Contains(result[i])).Remove(result[i]);
            ColumnCubeList[result[i].column].Remove(result[i]);
        }

        // Runs backwards so that a removal does not shift indices still to be visited.
        for (int i = RowCubeList.Count - 1; i >= 0; i--)
        {
            if (RowCubeList[i].Count == 0)
            {
                RowCubeList.Remove(RowCubeList[i]);
            }
        }

        for (int i = 0; i < ColumnCubeList.Count; i++)
        {
            for (int j = 0; j < ColumnCubeList[i].Count; j++)
            {
                // A cube whose row differs from its place in the column takes index j, and
                // originalRow keeps the old value. For example, removing the cube at index 1 of a
                // column moves the cube at index 2 to row 1.
                if (ColumnCubeList[i][j].row != j)
                {
                    ColumnCubeList[i][j].originalRow = ColumnCubeList[i][j].row;
                    ColumnCubeList[i][j].row = j;
                    ColumnCubeList[i][j].cubeData.row = j;
                }
            }
        }

        for (int i = 0; i < AllCubeList.Count; i++)
        {
            AllCubeList[i].RefreshPosition();
        }

        // Lets the row moves play before any columns shift.
        yield return new WaitForSeconds(0.16f);

        bool needColumnMove = false;

        // If column 3 empties, the later columns 4–9 become 3–8 in the renumbering loop below.
        for (int i = ColumnCubeList.Count - 1; i >= 0; i--)
        {
            if (ColumnCubeList[i].Count == 0)
            {
                needColumnMove = true;
                ColumnCubeList.Remove(ColumnCubeList[i]);
            }
        }

        for (int i = 0; i < ColumnCubeList.Count; i++)
        {
            for (int j = 0; j < ColumnCubeList[i].Count; j++)
            {
                if (ColumnCubeList[i][j].column != i)
                {
                    ColumnCubeList[i][j].originalColumn = ColumnCubeList[i][j].column;
                    ColumnCubeList[i][j].column = i;
                    ColumnCubeList[i][j].cubeData.column = i;
                }
            }
        }

        // The second refresh and wait happen only when a column actually closed.
        if (needColumnMove)
        {
            for (int j = 0; j < AllCubeList.Count; j++)
            {
                AllCubeList[j].RefreshPosition();
            }

            yield return new WaitForSeconds(0.16f);
        }

        // This can trigger game over; cubeIsMoving is still lowered afterwards.
        CheckAvailableCubes();
        GameManager.cubeIsMoving = false;
        promptStartTime = Time.time;
    }

    /// <summary>
    /// Zeroing promptStartTime stops Update from calling this again until something restarts the
    /// timer. It rebuilds the clusters and highlights promptCubeList only when it has two or more
    /// cubes.
    /// </summary>
    private void StartPrompt()
    {
        promptStartTime = 0;
        promptCubeList = new List<Cube>();
        CubeGroupStatistics();
        if (promptCubeList != null && promptCubeList.Count > 1)
        {
            for (int i = 0; i < promptCubeList.Count; i++)
            {
                promptCubeList[i].StartPrompt();
            }
        }
    }

    /// <summary>
    /// Clears the highlight and nulls the list, so a second call does nothing.
    /// </summary>
    private void StopPrompt()
    {
        if (promptCubeList != null && promptCubeList.Count > 0)
        {
            for (int i = 0; i < promptCubeList.Count; i++)
            {
                promptCubeList[i].StopPrompt();
            }

            promptCubeList = null;
        }
    }

    //检测是否还有可消除方块
    private bool CheckAvailableCubes(bool useitem3 = false)
    {
        // r starts as "no move left" and turns false at the first cube with a same-colour
        // neighbour. With useitem3 the caller only gets the answer. Otherwise a board with no move
        // calls GameOver and starts ClearCube. The return value is true when a move exists.
        bool r = true;
        for (int i = 0; i < AllCubeList.Count; i++)
        {
            if (FindAroundCubes(AllCubeList[i]).Count > 0)
            {
                r = false;
                break;
            }
        }

        if (useitem3)
        {
            return !r;
        }

        if (r)
        {
            Singleton<GameManager>.Instance.GameOver();
            StartCoroutine(ClearCube());
            MyDebug.Log("GameOver!");
        }

        return !r;
    }

    /// <summary>
    /// Sorts the remaining cubes, which reorders AllCubeList itself, and destroys them from last to
    /// first, passing each its order number and true. Only the first ten destroys get a sound, a
    /// shake, a reward score update and a 0.15 s pause; the rest go in the same frame. A final
    /// sound, a shake and a 1 s wait come before Settle.
    /// </summary>
    private IEnumerator ClearCube()
    {
        int count = 0;
        
        SortNearByCubes(AllCubeList);

        for (int i = sortedResult.Count - 1; i >= 0; i--)
        {
            sortedResult[i].Destroy(sortedResult.Count - 1 - i, true);
            count++;
            if (count <= 10)
            {
                Singleton<GameManager>.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_Clear1);
                Singleton<GameManager>.Instance.Shake(0.1f, 2.5f);
                Singleton<GameManager>.Instance.GetGameOverPopup().UpdateRewardScore();
                yield return new WaitForSeconds(0.15f);
            }
        }

        Singleton<GameManager>.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_Clear1);
        Singleton<GameManager>.Instance.Shake(0.1f, 2.5f);
        yield return new WaitForSeconds(1f);
        
        Singleton<GameManager>.Instance.Settle();
    }

    /// <summary>
    /// Despawns every pooled cube and restores ten empty row and column lists and an off hint
    /// timer. It leaves cubeColorList and cubeIsMoving unchanged.
    /// </summary>
    public void Reset()
    {
        Singleton<GameManager>.Instance.GetCubeSpawnPool().DespawnAll();
        AllCubeList = new List<Cube>();
        AllCubeDataList = new List<CubeData>();
        RowCubeList = new List<List<Cube>>
        {
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>()
        };
        ColumnCubeList = new List<List<Cube>>
        {
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>(),
            new List<Cube>()
        };
        promptStartTime = 0;
    }
    
    /// <summary>
    /// Fires once four seconds pass since a non-zero promptStartTime, unless the game is over.
    /// </summary>
    void Update()
    {
        if (promptStartTime != 0 && Time.time - promptStartTime >= 4 && !GameManager.gameOver)
        {
            StartPrompt();
        }
    }

    //炸弹效果
    public void Bomb(Cube cube)
    {
        // Collects the cube and each of its up to eight surrounding cubes, whatever their colour,
        // so edge and corner cubes give fewer. It then blocks input, cancels the hint, shows the
        // bonus popup from 3 cubes, and starts Normal without waiting before closing the item
        // popup.
        Singleton<GameManager>.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_Item1);
        result = new List<Cube>{cube};

        Cube c = AllCubeList.Find(c1 => c1.row == cube.row - 1 && c1.column == cube.column - 1);
        if (c != null)
        {
            result.Add(c);
        }
        Cube c2 = AllCubeList.Find(c1 => c1.row == cube.row - 1 && c1.column == cube.column);
        if (c2 != null)
        {
            result.Add(c2);
        }
        Cube c3 = AllCubeList.Find(c1 => c1.row == cube.row - 1 && c1.column == cube.column + 1);
        if (c3 != null)
        {
            result.Add(c3);
        }
        Cube c4 = AllCubeList.Find(c1 => c1.row == cube.row && c1.column == cube.column - 1);
        if (c4 != null)
        {
            result.Add(c4);
        }
        Cube c5 = AllCubeList.Find(c1 => c1.row == cube.row && c1.column == cube.column + 1);
        if (c5 != null)
        {
            result.Add(c5);
        }
        Cube c6 = AllCubeList.Find(c1 => c1.row == cube.row + 1 && c1.column == cube.column - 1);
        if (c6 != null)
        {
            result.Add(c6);
        }
        Cube c7 = AllCubeList.Find(c1 => c1.row == cube.row + 1 && c1.column == cube.column);
        if (c7 != null)
        {
            result.Add(c7);
        }
        Cube c8 = AllCubeList.Find(c1 => c1.row == cube.row + 1 && c1.column == cube.column + 1);
        if (c8 != null)
        {
            result.Add(c8);
        }

        GameManager.cubeIsMoving = true;
        promptStartTime = 0;
        StopPrompt();
        if (result.Count >= 3)
        {
           BonusPopup.ShowBonusPopup(true,result);
        }
        StartCoroutine(Normal(result));
        Singleton<GameManager>.Instance.GetMainGameUIManager().CloseItem1Popup();
    }

    //换色效果
    public IEnumerator SwitchColor(int color)
    {
        // Recolours GameManager.usingItem2Cube after 0.5 s with input blocked, then restarts the
        // hint timer. Clusters and available moves are not recomputed here.
        Singleton<GameManager>.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_Item2);
        GameManager.cubeIsMoving = true;
        yield return new WaitForSeconds(0.5f);
        StopPrompt();
        GameManager.usingItem2Cube.SwitchColor(color);
        Singleton<GameManager>.Instance.GetMainGameUIManager().CloseItem2Popup();
        promptStartTime = Time.time;
        GameManager.cubeIsMoving = false;
    }

    //洗牌效果
    public IEnumerator Random()
    {
        // Repeats until the board has a move. Each pass shuffles the cubes and refills the rows
        // and columns to their previous lengths, so the board shape stays the same while cubes
        // trade places.
        Singleton<GameManager>.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_Item3);
        while (true)
        {
            
            GameManager.cubeIsMoving = true;
            StopPrompt();
            List<Cube> randomList = Tools.RandomList(AllCubeList);
            AllCubeList = new List<Cube>();
            AllCubeDataList = new List<CubeData>();

            // Row and column lengths from before the shuffle serve as capacities for the refill.
            List<int> rowCountList = new List<int>();
            for (int i = 0; i < RowCubeList.Count; i++)
            {
                rowCountList.Add(RowCubeList[i].Count);
            }

            RowCubeList = new List<List<Cube>>
            {
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>(),
            };


            List<int> columnCountList = new List<int>();
            for (int i = 0; i < ColumnCubeList.Count; i++)
            {
                columnCountList.Add(ColumnCubeList[i].Count);
            }

            ColumnCubeList = new List<List<Cube>>
            {
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>(),
                new List<Cube>()
            };

            // Each cursor advances when its current row or column is full. With column counts 3
            // and 1, shuffled cubes 0–2 go to column 0 and cube 3 to column 1. A cursor moves at
            // most one step per cube, so each recorded count is expected to be above zero.
            int row = 0;
            int column = 0;
            for (int i = 0; i < randomList.Count; i++)
            {
                AllCubeList.Add(randomList[i]);
                AllCubeDataList.Add(randomList[i].cubeData);

                if (rowCountList[row] == 0)
                {
                    row++;
                }

                RowCubeList[row].Add(randomList[i]);
                rowCountList[row]--;

                if (columnCountList[column] == 0)
                {
                    column++;
                }

                ColumnCubeList[column].Add(randomList[i]);
                columnCountList[column]--;
            }

            for (int i = RowCubeList.Count - 1; i >= 0; i--)
            {
                if (RowCubeList[i].Count == 0)
                {
                    RowCubeList.Remove(RowCubeList[i]);
                }
            }

            for (int i = ColumnCubeList.Count - 1; i >= 0; i--)
            {
                if (ColumnCubeList[i].Count == 0)
                {
                    ColumnCubeList.Remove(ColumnCubeList[i]);
                }
            }

            // Rewrites the row and column fields to match list positions, saving the old values in
            // originalRow and originalColumn.
            for (int i = 0; i < ColumnCubeList.Count; i++)
            {
                for (int j = 0; j < ColumnCubeList[i].Count; j++)
                {
                    if (ColumnCubeList[i][j].row != j)
                    {
                        ColumnCubeList[i][j].originalRow = ColumnCubeList[i][j].row;
                        ColumnCubeList[i][j].row = j;
                        ColumnCubeList[i][j].cubeData.row = j;
                    }

                    if (ColumnCubeList[i][j].column != i)
                    {
                        ColumnCubeList[i][j].originalColumn = ColumnCubeList[i][j].column;
                        ColumnCubeList[i][j].column = i;
                        ColumnCubeList[i][j].cubeData.column = i;
                    }
                }
            }

            for (int j = 0; j < AllCubeList.Count; j++)
            {
                AllCubeList[j].RefreshPosition(true);
            }

            yield return new WaitForSeconds(0.5f);

            GameManager.cubeIsMoving = false;
            promptStartTime = Time.time;

            // Stops once a move exists; otherwise it waits a frame and shuffles again.
            if (CheckAvailableCubes(true))
            {
                break;
            }
            
            yield return new WaitForEndOfFrame();
        }

        Singleton<GameManager>.Instance.GetMainGameUIManager().DisableItemUsingEffect(3);
    }

    /// <summary>
    /// Sorts the cluster in place and destroys it from last to first with order numbers 0 upward,
    /// 0.02 s apart. After 0.5 s it starts ReFreshCubeList without waiting for it; five cubes take
    /// about 0.6 s before the refresh starts.
    /// </summary>
    private IEnumerator Normal(List<Cube> list)
    {
        SortNearByCubes(list);

        for (int i = sortedResult.Count - 1; i >= 0; i--)
        {
            sortedResult[i].Destroy(sortedResult.Count - 1 - i, false);
            yield return new WaitForSeconds(0.02f);
        }
        
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(ReFreshCubeList(sortedResult));
    }

    /// <summary>
    /// Spawns one bolt per distinct row when the cluster spans at least as many rows as columns,
    /// otherwise one per distinct column. After 0.75 s it destroys the whole cluster in one frame
    /// in reverse list order, waits 0.5 s and starts ReFreshCubeList.
    /// </summary>
    private IEnumerator Lightning(List<Cube> list)
    {
        List<int> rows = new List<int>();
        List<int> columns = new List<int>();
        for (int i = 0; i < list.Count; i++)
        {
            if (!(rows.Contains(list[i].row)))
            {
                rows.Add(list[i].row);
            }

            if (!(columns.Contains(list[i].column)))
            {
                columns.Add(list[i].column);
            }
        }

        if (rows.Count >= columns.Count)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                var effect_Lightning = Singleton<GameManager>.Instance.GetUISpawnPool().Spawn("Effect_Lightning");
                // Row 2 gives a y offset of 70*2-411 = -271.
                effect_Lightning.GetComponent<Effect_Lightning>().Build(Vector3.up * (70 * rows[i] - 411), true);
            }
        }
        else
        {
            for (int i = 0; i < columns.Count; i++)
            {
                var effect_Lightning = Singleton<GameManager>.Instance.GetUISpawnPool().Spawn("Effect_Lightning");
                // Column 3 gives x = 70*3-315 = -105, with y fixed at -37.
                effect_Lightning.GetComponent<Effect_Lightning>().Build(new Vector3(70 * columns[i] - 315, -37), false);
            }
        }

        yield return new WaitForSeconds(0.75f);

        for (int i = list.Count - 1; i >= 0; i--)
        {
            list[i].Destroy(list.Count - 1 - i, false);
        }

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(ReFreshCubeList(list));
    }
    
    //风暴效果未使用
    private IEnumerator Storm(List<Cube> list)
    {
        // Sorts and reverses the list, groups the cubes by row, and spawns one storm effect per
        // row in ascending row order, alternating the left flag starting with true. The cubes are
        // handed to the effects rather than destroyed here, and ReFreshCubeList starts after 1.5
        // s.
        SortNearByCubes(list);

        sortedResult.Reverse();

        Dictionary<int, List<Cube>> dic = new Dictionary<int, List<Cube>>();

        for (int i = sortedResult.Count - 1; i >= 0; i--)
        {
            if (!dic.ContainsKey(sortedResult[i].row))
            {
                dic[sortedResult[i].row] = new List<Cube>();
            }

            dic[sortedResult[i].row].Add(sortedResult[i]);
        }

        Dictionary<int, List<Cube>> sortedDic = dic.OrderBy(p => p.Key).ToDictionary(p => p.Key, o => o.Value);

        bool left = true;
        foreach (var pair in sortedDic)
        {
            var effect_Storm = Singleton<GameManager>.Instance.GetUISpawnPool().Spawn("Effect_Storm");
            effect_Storm.GetComponent<Effect_Storm>().Build(sortedResult,pair.Value,left);
            left = !left;
        }
        
        yield return new WaitForSeconds(1.5f);
        StartCoroutine(ReFreshCubeList(sortedResult));
    }
}

using System.Collections.Generic;
using System.Text;

/// <summary>
/// Scores, targets and the bitmap-font text of numbers.
/// </summary>
public static class Tools
{
    /// <summary>
    /// The cube removed in place index (0 first) scores 10 * index + 5, so a group of n gives
    /// 5 * n * n; a bonus cube (colour 5) scores double.
    /// </summary>
    public static int CalcScore(int index, bool bonus)
    {
        return (10 * index + 5) * (bonus ? 2 : 1);
    }

    /// <summary>
    /// 1000 at level 1, and 2000 more for each level after it.
    /// </summary>
    public static int CalcTargetScoreByLevel(int level)
    {
        return 1000 + 2000 * (level - 1);
    }

    public static string ParseScoreNumberToBitmap(int number)
    {
        return ParseNumberToBitmap(1, number);
    }

    public static string ParseLevelNumberToBitmap(int number)
    {
        return ParseNumberToBitmap(2, number);
    }

    public static string ParseDiamondNumberToBitmap(int number)
    {
        return ParseNumberToBitmap(3, number);
    }

    public static string ParseTargetScoreNumberToBitmap(int number)
    {
        return ParseNumberToBitmap(4, number);
    }

    /// <summary>
    /// Each digit d becomes the symbol "font_d" of that bitmap font: 1 score, 2 level, 3 diamond,
    /// 4 target.
    /// </summary>
    private static string ParseNumberToBitmap(int font, int number)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char digit in number.ToString())
        {
            sb.Append(font).Append('_').Append(digit);
        }
        return sb.ToString();
    }

    /// <summary>
    /// A new list of the same items in random order.
    /// </summary>
    public static List<T> RandomList<T>(List<T> list)
    {
        List<T> left = new List<T>(list);
        List<T> result = new List<T>();
        while (left.Count > 0)
        {
            int i = UnityEngine.Random.Range(0, left.Count);
            result.Add(left[i]);
            left.RemoveAt(i);
        }
        return result;
    }
}

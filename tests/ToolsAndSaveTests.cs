/*
 * Unit checks of the Tools number helpers and of the SaveManager round trip through PlayerPrefs,
 * including refusal of serialized data of a foreign type. Parallel test runs are switched off
 * because all tests share the game's statics, the scene and one prefs file per process.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ToolsAndSaveTests
{
    [Fact]
    public void ScoresGrowWithTheRemovalOrderAndDoubleForTheBonusColour()
    {
        int group = 0;
        for (int i = 0; i < 4; i++)
        {
            group += Tools.CalcScore(i, false);
        }
        // The four removals add up to 5 × 4 × 4 = 80, so a group of n scores 5 × n × n.
        Assert.Equal(5 * 4 * 4, group);
        Assert.Equal(2 * Tools.CalcScore(3, false), Tools.CalcScore(3, true));
    }

    [Fact]
    public void TargetsStartAt1000AndRiseBy2000ALevel()
    {
        Assert.Equal(1000, Tools.CalcTargetScoreByLevel(1));
        Assert.Equal(3000, Tools.CalcTargetScoreByLevel(2));
        // Targets follow 1000 + 2000 × (level − 1); for level 10 that is 1000 + 18000 = 19000.
        Assert.Equal(19000, Tools.CalcTargetScoreByLevel(10));
    }

    [Fact]
    public void NumbersAreWrittenInTheirBitmapFonts()
    {
        // Each digit is written with its font's prefix, so 125 becomes 1_1, 1_2 and 1_5.
        Assert.Equal("1_11_21_5", Tools.ParseScoreNumberToBitmap(125));
        Assert.Equal("2_0", Tools.ParseLevelNumberToBitmap(0));
        Assert.Equal("3_13_0", Tools.ParseDiamondNumberToBitmap(10));
        Assert.Equal("4_34_04_04_0", Tools.ParseTargetScoreNumberToBitmap(3000));
    }

    [Fact]
    public void ABoardIsSavedAndLoadedBackThroughPlayerPrefs()
    {
        var saveManager = Game.Start().GetComponent<SaveManager>();
        var data = new GameData { diamond = 7, lastLevel = 3, lastScore = 4200, music = false };
        data.lastData.Add(new CubeData { color = 5, row = 1, column = 2 });
        saveManager.Save(data);

        // Every field set before saving, including a cube in the board list, comes back from Load
        // unchanged.
        var loaded = saveManager.Load();
        Assert.Equal(7, loaded.diamond);
        Assert.Equal(3, loaded.lastLevel);
        Assert.Equal(4200, loaded.lastScore);
        Assert.False(loaded.music);
        var cube = Assert.Single(loaded.lastData);
        Assert.Equal((5, 1, 2), (cube.color, cube.row, cube.column));
    }

    [Fact]
    public void SaveDataOfAnotherTypeIsRefusedByTheBinder()
    {
        var stream = new MemoryStream();
#pragma warning disable SYSLIB0011
        // A List<string> serialized and Base64-encoded has the form of saved content but the wrong
        // type, so DeserializeProperties must throw.
        new BinaryFormatter().Serialize(stream, new List<string> { "not a save" });
#pragma warning restore SYSLIB0011
        var content = Convert.ToBase64String(stream.ToArray());
        Assert.Throws<SerializationException>(() => Game.Start().GetComponent<SaveManager>().DeserializeProperties(content));
    }
}

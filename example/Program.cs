// The start: does Unity's part (builds the scene, runs frames, passes on taps and clicks) and reads
// the player's commands, one a line, printing the screen after each.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // Build must run before the lookup below, since the GameManager object exists only once
        // the scene is built.
        GameScene.Build();
        // Each argument NAME=VALUE sets that field of the GameManager script, as Unity's inspector does.
        var gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        // An argument with no '=' or with more than one splits into other than two parts and is
        // reported, not applied; so is a name that is no public field of GameManager.
        foreach (var pair in args.Select(a => a.Split('=')))
        {
            var field = typeof(GameManager).GetField(pair[0]);
            if (field == null || pair.Length != 2)
            {
                Console.WriteLine("not an inspector setting: " + string.Join("=", pair));
                continue;
            }
            // The text is converted to the field's type with the invariant culture, so a float is
            // written with a dot, such as 0.5, on any system.
            field.SetValue(gameManager, Convert.ChangeType(pair[1], field.FieldType, CultureInfo.InvariantCulture));
        }
        // These first frames run after the fields are set, so GameManager starts with them, and
        // the board prints once before any command is read.
        PlayerLoop.Run(2f);
        PrintScreen();
        string line;
        while (!PlayerLoop.quit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            // A command that Run refuses prints the usage and lets no time pass, so the screen is
            // not printed again.
            if (!Run(words))
            {
                Console.WriteLine("commands: tap ROW COL | click OBJECT METHOD [ARG] | choose OBJECT ITEM | key NAME | wait SECONDS | quit");
                continue;
            }
            // Each accepted command is followed by two seconds of frames, so moves and effects
            // play out before the screen is printed.
            PlayerLoop.Run(2f);
            PrintScreen();
        }
        if (!PlayerLoop.quit)
        {
            PlayerLoop.Quit();
        }
    }

    private static bool Run(string[] words)
    {
        // A guard that fails, such as tap with one number or with a word that is no integer, drops
        // to the false at the end, the same as an unknown word.
        switch (words[0])
        {
            case "tap" when words.Length == 3 && int.TryParse(words[1], out var row) && int.TryParse(words[2], out var column):
                if (!GameScene.Tap(row, column))
                {
                    Console.WriteLine("no cube there");
                }
                return true;
            case "click" when words.Length >= 3:
                if (!GameScene.Click(words[1], words[2], words.Length > 3 ? words[3] : null))
                {
                    Console.WriteLine("no open object " + words[1]);
                }
                return true;
            case "choose" when words.Length == 3:
                if (!GameScene.Choose(words[1], words[2]))
                {
                    Console.WriteLine("no open list " + words[1]);
                }
                return true;
            // KeyCode names match in any case, so escape and Escape both work; Enum.TryParse also
            // accepts a number as the key's value.
            case "key" when words.Length == 2 && Enum.TryParse<KeyCode>(words[1], true, out var key):
                PlayerLoop.PressKey(key);
                return true;
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                PlayerLoop.Run(seconds);
                return true;
            case "quit":
                PlayerLoop.Quit();
                return true;
        }
        return false;
    }

    /// <summary>The board, top row first, then each open panel with its visible items.</summary>
    private static void PrintScreen()
    {
        if (PlayerLoop.quit)
        {
            Console.WriteLine("(quit)");
            return;
        }
        var cubes = GameManager.Instance.GetCubeManager().AllCubeList;
        if (cubes != null && cubes.Count > 0)
        {
            // Rows go from 9 down to 0 so that row 0 prints last, at the bottom, as Tap counts
            // rows; the board is always ten by ten.
            for (int row = 9; row >= 0; row--)
            {
                var sb = new StringBuilder();
                for (int column = 0; column < 10; column++)
                {
                    var cube = cubes.Find(c => c.row == row && c.column == column);
                    sb.Append(cube == null ? "." : cube.color.ToString());
                }
                Console.WriteLine(row + " " + sb);
            }
            // Two spaces stand under the row digit and its space, so the column digits line up for
            // rows 0 to 9.
            Console.WriteLine("  0123456789");
        }
        var uiRoot = GameObject.Find("UI Root").transform;
        foreach (var panel in uiRoot.GetComponentsInChildren<UIManagerBase>())
        {
            // Only items active in the hierarchy show; an item with no member name prints its key
            // alone, others key=value read through the reference.
            var items = panel.onSceneItems.Where(i => i.Value.target.gameObject.activeInHierarchy)
                .Select(i => i.Value.name == null ? i.Key : i.Key + "=" + i.Value.Get());
            Console.WriteLine("[" + panel.name + "] " + string.Join(" ", items));
        }
        foreach (var list in uiRoot.GetComponentsInChildren<UIPopupList>())
        {
            Console.WriteLine("[" + list.name + "] " + list.value + " of " + string.Join(",", list.items));
        }
    }
}

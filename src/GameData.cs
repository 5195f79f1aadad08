/*
 * Holds everything saved between sessions. lastData keeps the board's cubes for resuming, and
 * sound and music default to on.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameData {

	public int diamond;
	public int item1Count;
	public int item2Count;
	public int item3Count;

	public int lastLevel;
	public int lastScore;
	public int highScore;
	public List<CubeData> lastData = new List<CubeData>();

	public bool sound = true;
	public bool music = true;

}

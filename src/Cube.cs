/*
 * Cube is a pooled board tile. Create spawns it and Init gives it a color, a grid cell and a
 * drop-in animation. Select routes taps to matching or to item popups, and RefreshPosition
 * animates the tile to a new row or column. Destroy spawns effects and returns the tile to the
 * pool. CubeData mirrors color, row and column so the board can be saved.
 */
using Common;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class CubeData {

	public int color;
	public int row;
	public int column;
}

public class Cube : MonoBehaviour {

	public enum ColorType {
		Nothing,
		Red,//1
		Yellow,//2
		Green,//3
		Blue,//4
		Purple//5
	}

	public ColorType colorType;
	public int color;

	public int index;
	public int row;
	public int originalRow;
	public int column;
	public int originalColumn;

	public CubeData cubeData;

	public UISprite bg;
	public TweenPosition cubeTP;
	public TweenScale cubeTS;
	public AnimationCurve beginningCurve;
	public AnimationCurve movingCurve;
	public GameObject cubeBg;
	public TweenScale cubeBgTS;
	public AnimationCurve cubeBgTSCurve;
	public TweenAlpha cubeLightTA;

	public static Cube Create(int index,int color,int row,int column){
		Transform t = Singleton<GameManager>.Instance.GetCubeSpawnPool ().Spawn ("Cube");
		t.name = "Cube"+index;
		Cube cube = t.GetComponent<Cube> ();
		cube.index = index;
		cube.color = color;
		cube.row = row;
		cube.column = column;
		cube.Init ();

		return cube;
	}

	private void Init(){
		// Color 6 means a random color; the int overload of Random.Range excludes 6, so the result
		// is 1 to 5, matching Red through Purple.
		if(color==6)
			color = Random.Range (1, 6);
		colorType = (ColorType)color;

		// A row or column of -1 is derived from a 1-based index on a 10-wide grid: index 23 gives
		// row 2, column 2.
		if (row == -1)
			row = (index - 1) / 10;
		if (column == -1)
			column = (index - 1) % 10;
		originalRow = row;
		originalColumn = column;
		// A pooled cube gets new data, so the CubeData that a saved board still holds is not overwritten.
		cubeData = new CubeData ();
		cubeData.color = color;
		cubeData.row = row;
		cubeData.column = column;

		bg.spriteName = "cube" + color;
		// Cells are 70 units apart. The cube starts 800 above its cell, and the tween drops it in
		// from a random x at height 780.
		transform.localPosition = new Vector2 (70 * column,70 * row)+Vector2.up*800;
		cubeTP.from = new Vector3 (Random.Range (0, 630),780,0);
		cubeTP.ResetToBeginning ();
		cubeTP.to = new Vector2 (70 * column,70 * row);
		// Higher rows wait longer, so the board fills from row 0 upward; row 3 starts after 0.55
		// to 0.6 seconds.
		cubeTP.delay = row*0.1f + Random.Range (0f, 0.05f) + 0.25f;
		cubeTP.duration = 0.3f;
		cubeTP.animationCurve = beginningCurve;

		// Only the last cube to spawn starts the game when it lands: index 100 on a new board,
		// otherwise the saved cube count. A pooled cube may still hold that listener from before.
		cubeTP.onFinished.Clear ();
		if ((index == (GameManager.newGame||Singleton<GameManager>.Instance.GetGameData().lastData==null||Singleton<GameManager>.Instance.GetGameData().lastData.Count==0 ? 100 : Singleton<GameManager>.Instance.GetGameData().lastData.Count))) {
			cubeTP.AddOnFinished (()=>{
				Singleton<GameManager>.Instance.GetCubeManager().GameStart();
			});
		}
		cubeTP.PlayForward();

		cubeTS.ResetToBeginning ();
		cubeTS.PlayForward ();

		cubeLightTA.ResetToBeginning ();
		cubeLightTA.delay = index / 100;
		cubeLightTA.PlayForward ();

	}

	public void Select(){
		// Taps are ignored while cubes move or after game over. In an item mode the tap opens that
		// item's popup for this cube instead of starting a match search.
		if (GameManager.cubeIsMoving || GameManager.gameOver)
			return;
		if (GameManager.isUsingItem1) {
			Singleton<GameManager>.Instance.GetMainGameUIManager().SwitchItem1Popup (true, this);
		} else if (GameManager.isUsingItem2) {
			Singleton<GameManager>.Instance.GetMainGameUIManager().SwitchItem2Popup (true, this);
		} else {
			StartCoroutine (Singleton<GameManager>.Instance.GetCubeManager ().FindNearByCubes (this));
		}
	}

	public void RefreshPosition(bool item3 = false){
		// The cube only tweens when it is away from its cell; item3 moves are slower and use the
		// beginning curve.
		if (transform.localPosition != new Vector3 (70 * column, 70 * row, 0)) {
			cubeTP.from = transform.localPosition;
			cubeTP.ResetToBeginning ();
			cubeTP.to = new Vector2 (70 * column, 70 * row);
			cubeTP.delay = 0;
			cubeTP.duration = item3 ? 0.35f : 0.15f;
			if (!item3) {
				// The middle key dips deeper the farther the cube has moved from where it spawned:
				// originalRow 5 now at row 3 gives (10-5+3)/10 * -0.4 = -0.32.
				movingCurve.MoveKey (1, new Keyframe (0.2f, originalRow != row ? (10 - originalRow + row) / 10f * -0.4f : (10 - originalColumn + column) / 10f * -0.4f));
			}
			cubeTP.animationCurve = item3 ? beginningCurve : movingCurve;
			cubeTP.onFinished.Clear ();
			cubeTP.PlayForward ();
		}
	}

	public void SwitchColor(int color){
		// Also updates cubeData, so a later save keeps the new color.
		this.color = color;
		cubeData.color = color;
		bg.spriteName = "cube" + color;
	}

	public void StartPrompt(){
		// Adds or reuses a TweenScale on cubeBg that pulses between 1 and 0.9. StopPrompt removes
		// it, and OnDisable calls StopPrompt, so a despawned cube stops pulsing.
		cubeBgTS = UITweener.Begin<TweenScale> (cubeBg,0.5f,0f);
		cubeBgTS.from = Vector3.one;
		cubeBgTS.to = Vector3.one * 0.9f;
		cubeBgTS.style = UITweener.Style.PingPong;
		cubeBgTS.animationCurve = cubeBgTSCurve;
		cubeBgTS.PlayForward ();
	}

	public void StopPrompt(){
		if (cubeBgTS) {
			cubeBgTS.transform.localScale = Vector3.one;
			Destroy(cubeBgTS);
		}
	}

	/// <summary>
	/// When settle is set, the light effect gets -1 and shows no score, and no star is spawned, so
	/// no score is added. Otherwise the star adds the score for this index. The (-315,-411) offset
	/// places effects over the cube, as the other effects do.
	/// </summary>
	public void Destroy(int index, bool settle){
		cubeLightTA.enabled = false;
		Transform t = Singleton<GameManager>.Instance.GetUISpawnPool ().Spawn ("Effect_CubeExplosion" + color);
		t.localPosition = transform.localPosition + new Vector3 (-315, -411);
		Transform t2 = Singleton<GameManager>.Instance.GetUISpawnPool ().Spawn ("Effect_CubeLight");
		t2.localPosition = transform.localPosition + new Vector3 (-315, -411);
		t2.GetComponent<Effect_CubeLight>().Build (color,settle?-1:index);
		if (!settle) {
			Transform t3 = Singleton<GameManager>.Instance.GetUISpawnPool ().Spawn ("Effect_Star");
			t3.localPosition = transform.localPosition + new Vector3 (-315, -411);
			t3.GetComponent<Effect_Star>().Build (color,index);
		}
		transform.localScale = Vector3.zero;
		Singleton<GameManager> .Instance.GetCubeSpawnPool().Despawn (transform);

	}

	void OnDisable(){
		StopPrompt ();
	}
}
/// <summary>
/// Orders cubes by row ascending, and within a row by column descending.
/// </summary>
public class CubeComparer : IComparer<Cube>{
	public int Compare(Cube cube1,Cube cube2){
		if (cube1.row != cube2.row) {
			return cube1.row.CompareTo (cube2.row);
		} else {
			return -cube1.column.CompareTo (cube2.column);
		}

	}
}

/*
 * Flies a star from the cube's spot while its sprite flies to a random offset, with particles
 * tinted to the cube's color. The score is computed in Build but only added when OnTweenFinished
 * runs, which also pulses the score display.
 */
using Common;
using UnityEngine;

public class Effect_Star : MonoBehaviour {

	public TweenPosition tp;
	public UISprite cube;
	public ParticleSystem ps; 
	public TweenPosition cubeTp;
	private int score;
	

	public void Build(int color,int index){
		cube.enabled = true;

		tp.from = transform.localPosition;
		tp.ResetToBeginning ();
		tp.PlayForward ();

		cube.spriteName = "cube_star" + color;
		ParticleSystem.MainModule main = ps.main;
		// Colors are 1-based, so color 1 reads entry 0.
		main.startColor = Singleton<GameManager>.Instance.GetCubeManager().cubeColorValueList [color - 1];
		cubeTp.ResetToBeginning ();
		cubeTp.to = new Vector3(Random.Range(-200,200)
			,Random.Range(0,200)
			,0);
		cubeTp.PlayForward ();
			
		score = Tools.CalcScore(index, color == 5);
	}


	public void OnTweenFinished(){
		Singleton<GameManager>.Instance.GetMainGameUIManager ().ScoreScale ();
		Singleton<GameManager>.Instance.GetGameStatus ().AddScore (score);
		cube.enabled = false;
	}

}

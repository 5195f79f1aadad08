/*
 * Shows a cube's score label, blank when index is -1, then replays the fade tween.
 */
using UnityEngine;

public class Effect_CubeLight : MonoBehaviour {

	public UILabel score;
	public TweenAlpha ta;


	public void Build(int color,int index){
		score.text = index==-1 ? string.Empty : "1_+" + Tools.ParseScoreNumberToBitmap (Tools.CalcScore (index, color == 5));
		ta.ResetToBeginning ();
		ta.PlayForward ();
	}

}

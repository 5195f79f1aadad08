/*
 * Flies a sprite of the new color from pos onto the target cube's spot while scaling it.
 */
using UnityEngine;

public class Effect_SwitchColor : MonoBehaviour {

	public TweenPosition tp;
	public TweenScale ts;
	public UISprite cube;

	public void Build(Vector3 pos,Cube _cube,int color){
		tp.from = pos;
		tp.ResetToBeginning ();
		tp.to = _cube.transform.localPosition + new Vector3 (-315,-411);
		tp.PlayForward ();
		ts.ResetToBeginning ();
		ts.PlayForward ();
		cube.spriteName = "cube" + color;
	}
}

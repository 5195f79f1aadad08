/*
 * Places a lightning bolt at pos; horizontal bolts turn 90 degrees about z and stretch 2.9 instead
 * of 3.37.
 */
using UnityEngine;

public class Effect_Lightning : MonoBehaviour {

	public Transform lightning;
	private float horizontalScale=2.9f;
	private float verticalScale=3.37f;

	public void Build(Vector3 pos, bool _horizontal){
		transform.localPosition = pos;
		lightning.localEulerAngles = _horizontal ? Vector3.forward * 90 : Vector3.zero;
		lightning.localScale = _horizontal ? new Vector3 (1, horizontalScale, 1) : new Vector3(1, verticalScale, 1);
	}
}

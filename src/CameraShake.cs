/*
 * Jitters this object's local position for a set time. StartShake sets the timer and strength,
 * Update calls Shake each frame until the time runs out, and then the position snaps back to zero.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

	private bool isShake;
	private float shakeFactor;
	private Vector3 tempShakeFactor;
	private float shakeTime;
	private float tempShakeTime;

	void Update(){
		Shake ();
	}

	public void Shake(){
		if (isShake) {

			if (tempShakeTime > 0) {
				tempShakeFactor = Vector3.zero;

				tempShakeTime -= Time.deltaTime;


				if (tempShakeTime <= 0) {
					transform.localPosition = Vector3.zero;
					isShake = false;
				} else {
					// Picks a random point inside a sphere of radius shakeFactor, flattened to the
					// x-y plane so the shake never moves in depth.
					tempShakeFactor = Random.insideUnitSphere * shakeFactor;
					tempShakeFactor.z = 0;
					transform.localPosition = tempShakeFactor;
				}
			}
		} else {
			transform.localPosition = Vector3.zero;
		}
	}

	public void StartShake(float time,float _shakeFactor){
		isShake = true;
		shakeTime = time;
		tempShakeTime = shakeTime;
		shakeFactor = _shakeFactor;
	}

	public void StopShake(){
		isShake = false;
	}

}

/*
 * Sweeps a storm across the row of the given cubes, from one screen side to the other, and
 * destroys each cube as the storm reaches it. The passed list is emptied in place, and allCubes
 * gives each cube's score index.
 */
using UnityEngine;
using System.Collections.Generic;

public class Effect_Storm : MonoBehaviour {

	public TweenPosition tp;

	private List<Cube> allCubes;
	private List<Cube> cubes;
	private bool left;

	public void Build(List<Cube> _allCubes,List<Cube> _cubes,bool _left){
		allCubes = _allCubes;
		cubes = _cubes;
		left = _left;

		tp.from = left ? 
			(Vector3.right * -600 + Vector3.up * (cubes[0].transform.localPosition.y-411)) : 
			(Vector3.right * 600 + Vector3.up * (cubes[0].transform.localPosition.y-411));
		tp.ResetToBeginning ();
		tp.to = left ? 
		(Vector3.right * 600 + Vector3.up * (cubes[0].transform.localPosition.y-411)) : 
		(Vector3.right * -600 + Vector3.up * (cubes[0].transform.localPosition.y-411));
		tp.PlayForward ();

	}


	void Update(){
		if (cubes.Count > 0) {
			for (int i = 0; i < cubes.Count; i++) {
				// Only cubes[0] is tested, so at most one cube, the first, is destroyed per frame,
				// once the storm is within 20 units of it.
				if((left&&transform.localPosition.x>=cubes[0].transform.localPosition.x - 315 - 20) || (!left&&transform.localPosition.x<=cubes[0].transform.localPosition.x - 315 + 20)){
					cubes [i].Destroy (allCubes.IndexOf (cubes [i]),false);
					cubes.Remove (cubes [i]);
					break;
				}
			}
		}

	}

}

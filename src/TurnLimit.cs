using UnityEngine;

public class TurnLimit : MonoBehaviour {
	public float distance = 4f;
	public float layDown = 2;
	
	
	// Use this for initialization
	void Start () {
		bool r = false;
		// Child objects alternate right and left, starting on the left, all lowered by layDown.
		foreach(Transform t in transform)
		{
			if(r)
			t.localPosition = new Vector3(distance, -layDown, 0);
			else
			t.localPosition = new Vector3(-distance, -layDown, 0);
			
			r = !r;
		}
	}
	
	// Update is called once per frame
	void Update () {

	}
}

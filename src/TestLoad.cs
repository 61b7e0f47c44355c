using UnityEngine;

public class TestLoad : MonoBehaviour {

	public GameObject pullDown;
	void Awake(){
	}

	// Use this for initialization
	void Start () {
	
	}
	
	void OnGUI()
	{
		// A test button that loads the named vehicle scene through PullDownAtlas.
		if (GUI.Button(new Rect(200,200,100,50),"Load Car"))
		pullDown.GetComponent<PullDownAtlas>().LoadLevelScene("TracktorCarNew");
	}
	
	// Update is called once per frame
	void Update () {

	
	}
}

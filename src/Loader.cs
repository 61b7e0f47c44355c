using UnityEngine;

public class Loader : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// Opens the scene recorded as last visited as soon as this loader scene starts.
		var sceneName = SceneManager.Instanse.LastLevel;
		
		Application.LoadLevel(sceneName);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}

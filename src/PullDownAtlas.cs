using UnityEngine;

public class PullDownAtlas : MonoBehaviour
{
	/// <summary>
	/// Records the scene and opens the loader scene, whose Loader then opens it.
	/// </summary>
	public void LoadLevelScene(string sceneName)
	{
		SceneManager.Instanse.LastLevel = sceneName;
		Application.LoadLevel("Loader");
	}
}

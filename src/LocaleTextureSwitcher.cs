/*
 * Swaps the shared material's main texture for the copy in the needed locale's .lproj folder, in
 * edit mode as well as play mode.
 */
using UnityEngine;

[AddComponentMenu("Sprites/LocaleTextureSwitcher")]
[ExecuteInEditMode]
public class LocaleTextureSwitcher : MonoBehaviour 
{
	public string			currentTextureLocale;
	public string			texturePath;
	
	void Awake()
	{
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		
		if(meshRenderer.sharedMaterial.mainTexture != null 
			&& NeededTextureLocale() != currentTextureLocale)
		{
			string textureName = meshRenderer.sharedMaterial.mainTexture.name;
			// A texturePath of "Tex/en.lproj/", switching from en to de, with texture "door",
			// loads "Tex/de.lproj/door".
			string newPath = texturePath.Replace((currentTextureLocale + ".lproj"), (NeededTextureLocale() + ".lproj")) + textureName;
			
			Texture2D t = (Texture2D) Resources.Load(newPath);
			if(t == null)
			{
				Debug.Log("Missing texture " + newPath);
				return;
			}
			// Changing sharedMaterial affects every renderer that uses this material.
			meshRenderer.sharedMaterial.mainTexture = t;
			Resources.UnloadUnusedAssets();
			// This is updated only after a successful load, so a missing texture keeps the old
			// locale.
			currentTextureLocale = NeededTextureLocale();
		}	
	}
	
	
	public static string NeededTextureLocale()
	{
		return Localization.Instance.GetLocaleId();
	}

	void Start ()
	{
	}
	
	void Update(){}
}

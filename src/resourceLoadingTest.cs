/*
 * On Awake, logs one pixel of the shared material's current texture, unloads that texture and
 * loads a replacement from Resources. Because sharedMaterial is changed, every renderer using that
 * material shows the new texture.
 */
using UnityEngine;

public class resourceLoadingTest : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		MeshRenderer 	meshRenderer = GetComponent<MeshRenderer>();
		
		if(meshRenderer.sharedMaterial.mainTexture != null)
		{
			Debug.Log("here s my pixel "+ ((Texture2D)meshRenderer.sharedMaterial.mainTexture).GetPixel(500, 400));
			Resources.UnloadAsset( meshRenderer.sharedMaterial.mainTexture );
			meshRenderer.sharedMaterial.mainTexture=null;
		}

		meshRenderer.sharedMaterial.mainTexture = (Texture2D)Resources.Load ("Textures/AnimateTest/cocos/tractorTexture@2x~ipad");

		
	}
	
	void Start () {


	}
	void Update () {

	}
	//-------------------------------------EasyTochEvents---------------------------------
	//0-Enable
	void OnEnable(){
		// The tap handler does nothing; the subscription is undone in OnDisable and OnDestroy.
		EasyTouch.On_SimpleTap+=tapped;
	}
	//0-Tapped
	void tapped(Gesture g){

	}
	//99-disable
	void OnDisable(){
		EasyTouch.On_SimpleTap-=tapped;
	}
	//99-Destroy
	void OnDestroy(){
		EasyTouch.On_SimpleTap-=tapped;
	}
	//------------------------------------!EasyTochEvents---------------------------------
}

/*
 * Fetches an XML ad description from the configured server, downloads the image it names, and
 * shows it as a sprite near the top-right screen corner; tapping the sprite opens the ad's link.
 * Start launches LoadAdv, which fills _imagePath and _url and then calls ShowAdv. ShowAdv only
 * raises _updatePosition, and the next Update places the sprite from its new bounds and adds a
 * collider. A failure while parsing or reading the texture ends the coroutine quietly and nothing
 * is shown.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class Advertisement : MonoBehaviour
{
    [SerializeField] private string _serverName = "http://203.0.113.10:8080";
    private string _imagePath = string.Empty;
    private WWW _wwwAdv;
    private WWW _wwwImage;
    private Texture2D _advTexture;
    private string _url;
    private bool _updatePosition;

    // Use this for initialization
    void Start () {
	    
        //  Backing down on the position
        gameObject.transform.position = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        StartCoroutine(LoadAdv(_serverName + "/adv2/carsinsandbox"));
	}
	
    void OnEnable()
    {
        EasyTouch.On_SimpleTap += OnSimpleTap;
    }

    void OnDisable()
    {
        // Removing a handler that is no longer attached does nothing, so OnDestroy repeating this
        // removal has no effect.
        EasyTouch.On_SimpleTap -= OnSimpleTap;
    }

    void OnDestroy()
    {
        EasyTouch.On_SimpleTap -= OnSimpleTap;
    }

    private void OnSimpleTap(Gesture gesture)
    {
        if (gesture.pickObject == gameObject)
            Application.OpenURL(_url);
    }

    private IEnumerator LoadAdv(string url) {
        _wwwAdv = new WWW(url);
        yield return _wwwAdv;

        if (_wwwAdv == null) yield break;

        XmlDocument document = new XmlDocument();
        // With no resolver, the parser fetches no external DTDs or entities that the response
        // refers to.
        document.XmlResolver = null;

        try {
            document.LoadXml(_wwwAdv.text);
            XmlNodeList advNodeList = document.GetElementsByTagName("adv");

            foreach (XmlNode node in advNodeList) {
                if (node.NodeType == XmlNodeType.Element) {
                    XmlAttribute xmlAttribute = null;

                    if (node.Attributes != null) {
                        xmlAttribute = node.Attributes["imageipadhd"];
                    } 
                    
                    // Each adv element must carry imageipadhd or loading stops; with several adv
                    // elements, the last one's values are kept.
                    if (xmlAttribute == null) {
                        yield break;
                    }
                    _imagePath = xmlAttribute.Value;

                    if (node.Attributes != null) {
                        xmlAttribute = node.Attributes["link"];
                    }

                    if (xmlAttribute != null) {
                        _url = xmlAttribute.Value;
                    }
                }
            }
        }
        catch (System.Exception) { yield break; }

        // The image path from the XML is appended directly to the server address, so it is read as
        // a path on that same server.
        _wwwImage = new WWW(_serverName + _imagePath);
        yield return _wwwImage;

        try {
            _advTexture = _wwwImage.texture;
        }
        catch (System.Exception) { yield break; }

        ShowAdv(_advTexture);
    }

    void ShowAdv(Texture2D texture)
    {
        if (texture != null)
        {
            gameObject.AddComponent<Physics2dSprite>();
            gameObject.renderer.material.shader = Shader.Find("Unlit/Transparent");
            gameObject.renderer.material.mainTexture = texture;

            //  I need to update the position, because we have just set scale
            _updatePosition = true;
        }
    }

    void Update()
    {
        if (_updatePosition)
        {
            // The initializer leaves z at 0, a distance of zero from the camera; x and y are then
            // pulled in by half the renderer bounds so the sprite is not centered on the screen
            // edge.
            Vector3 newPosition = Camera.mainCamera.ScreenToWorldPoint(new Vector3
            {
                x = Screen.width,
                y = Screen.height - gameObject.renderer.bounds.size.y
            });

            newPosition.x -= gameObject.renderer.bounds.size.x / 2;
            newPosition.y -= gameObject.renderer.bounds.size.y / 2;
            // If the point comes back at a camera z of -10, this gives -10 - (-10 + 2) = -2.
            newPosition.z -= Camera.mainCamera.transform.position.z + 2;

            gameObject.transform.position = newPosition;

            // The collider is added only after scaling and placement so it fits the sprite as
            // shown, and clearing the flag limits this step to one run.
            gameObject.AddComponent<BoxCollider>();
            _updatePosition = false;
        }
    }
}

// The start: does the engine's part on the engine stand-in. It builds one small scene in code, runs
// frames, tilts the device, taps the door and the ad, and prints what the game's components did.
// Usage: dotnet run --project example -- [ad server, default http://127.0.0.1:8080]
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		string adServer = args.Length > 0 ? args[0] : "http://127.0.0.1:8080";
		Screen.width = 1024;
		Screen.height = 768;

		GameObject cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
		cameraObject.transform.position = new Vector3(0, 0, -10);
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<Physics2dCamera>();
		new GameObject("EasyTouch").AddComponent<EasyTouch>();

		GameObject car = Build("Car", o =>
		{
			GameObject centre = new GameObject("CenterOfMass");
			centre.transform.parent = o.transform;
			centre.transform.localPosition = new Vector3(0, -0.3f, 0);
			o.AddComponent<CarBodyController>().CenterOfMass = centre;
			AccelerometerDrive drive = o.AddComponent<AccelerometerDrive>();
			Host.SetField(drive, "_maxForce", 20f);
			Host.SetField(drive, "_maxSpeed", 5f);
		});
		car.transform.position = new Vector3(-2, -2, 0);

		// A door atlas of two frames side by side: "closed", then "open". It plays them once on its own.
		GameObject door = Build("Door", o =>
		{
			o.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent")) { mainTexture = new Texture2D(256, 128) };
			AtlasSprite atlas = o.AddComponent<AtlasSprite>();
			atlas.frameNames = new[] { "closed", "open" };
			Host.SetField(atlas, "frameCoords", new[] { new Rect(0, 0, 0.5f, 1), new Rect(0.5f, 0, 0.5f, 1) });
			AnimateAtlas animation = o.AddComponent<AnimateAtlas>();
			animation.firstFrame = 1;
			animation.lastFrame = 2;
			animation.playAutomatically = true;
			DoorsSound sound = o.AddComponent<DoorsSound>();
			Host.SetField(sound, "_openSound", AudioClip.Create("door open", 22050, 1, 44100, false));
			Host.SetField(sound, "_closeSound", AudioClip.Create("door close", 22050, 1, 44100, false));
			o.AddComponent<BoxCollider>();
		});
		door.transform.position = new Vector3(1, -1, 0);

		GameObject ad = Build("Advertisement", o => Host.SetField(o.AddComponent<Advertisement>(), "_serverName", adServer));

		// Twenty frames tilted in landscape left, then level while the ad loads.
		Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
		Input.acceleration = new Vector3(0, -0.5f, 0);
		for (int i = 0; i < 20; i++) Host.RunFrame(1 / 60f);
		Console.WriteLine("car x velocity: {0:F2}", car.rigidbody.velocity.x);
		Input.acceleration = Vector3.zero;
		Stopwatch clock = Stopwatch.StartNew();
		while (!ad.GetComponent<BoxCollider>() && clock.Elapsed.TotalSeconds < 5)
		{
			Host.RunFrame(1 / 60f);
			Thread.Sleep(5);
		}

		Tap(new Vector2(640, 256));
		AudioSource doorSound = door.GetComponent<AudioSource>();
		float frameX = door.GetComponent<MeshFilter>().mesh.uv[0].x;
		Console.WriteLine("door frame: {0}, sound: {1} (playing: {2})", frameX < 0.5f ? "closed" : "open", doorSound.clip ? doorSound.clip.name : "none", doorSound.isPlaying);

		bool shown = ad.GetComponent<BoxCollider>();
		Console.WriteLine("ad shown: {0}", shown ? "yes" : "no (is the ad server stand-in running at " + adServer + "?)");
		if (shown)
		{
			Tap(new Vector2(1000, 750));
			Console.WriteLine("ad link opened: {0}", Application.openedURL);
		}
	}

	// Builds an object inactive, so its fields are set before Awake and OnEnable, as a scene load does.
	static GameObject Build(string name, Action<GameObject> setup)
	{
		GameObject o = new GameObject(name);
		o.SetActive(false);
		setup(o);
		o.SetActive(true);
		return o;
	}

	static void Tap(Vector2 screen)
	{
		Input.mousePosition = screen;
		Input.fingerDown = true;
		Host.RunFrame(1 / 60f);
		Input.fingerDown = false;
		Host.RunFrame(1 / 60f);
	}
}

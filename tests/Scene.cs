/*
 * Builds a fresh scene for each test. The constructor resets the shared static state, sets a 1024
 * × 768 screen, adds the camera and EasyTouch, and runs one frame so they start up. The helpers
 * then drive input one frame at a time. Parallel tests are turned off because Host, Screen, Input
 * and ConnectedBody are static.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A scene built on the engine stand-in: a main camera with Physics2dCamera and an EasyTouch object.
/// The screen is 1024 × 768, so the camera shows 3 units above and below its centre, 128 px a unit.
/// </summary>
public abstract class Scene : IDisposable
{
	protected readonly GameObject cameraObject;

	protected Scene()
	{
		Host.Clear();
		// Cleared so that a body dragged in an earlier test is not followed.
		EasyTouchDrag.ConnectedBody = null;
		Screen.width = 1024;
		Screen.height = 768;
		cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
		cameraObject.transform.position = new Vector3(0, 0, -10);
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<Physics2dCamera>();
		new GameObject("EasyTouch").AddComponent<EasyTouch>();
		Frames(1);
	}

	public void Dispose() { Host.Clear(); }

	// Builds an object inactive, so setup can set serialized fields before Awake and OnEnable.
	protected static GameObject Build(string name, Action<GameObject> setup)
	{
		GameObject o = new GameObject(name);
		o.SetActive(false);
		setup(o);
		o.SetActive(true);
		return o;
	}

	/// <summary>
	/// Arguments alternate field name and value, e.g. "distance", 3f, and each pair is set through
	/// Host.SetField after AddComponent.
	/// </summary>
	protected static T Add<T>(GameObject o, params object[] fieldsAndValues) where T : Component
	{
		T component = o.AddComponent<T>();
		for (int i = 0; i < fieldsAndValues.Length; i += 2) Host.SetField(component, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
		return component;
	}

	protected static Material Textured(GameObject o, int width, int height)
	{
		MeshRenderer renderer = o.GetComponent<MeshRenderer>() ?? o.AddComponent<MeshRenderer>();
		return renderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent")) { mainTexture = new Texture2D(width, height) };
	}

	protected static void Frames(int count, float deltaTime = 1 / 60f)
	{
		for (int i = 0; i < count; i++) Host.RunFrame(deltaTime);
	}

	/// <summary>
	/// Sets the input and then runs a frame, so the scripts read it during that frame.
	/// </summary>
	protected static void Finger(float x, float y, bool down)
	{
		Input.mousePosition = new Vector3(x, y, 0);
		Input.fingerDown = down;
		Frames(1);
	}

	protected static void Tap(Vector2 screen)
	{
		Finger(screen.x, screen.y, true);
		Finger(screen.x, screen.y, false);
	}

	protected static Vector2 ScreenOf(Vector3 world)
	{
		Camera camera = Camera.main;
		// World units per pixel are 2 × 3 / 768 = 1/128, so world x 1 with the camera at x 0 maps
		// to 128 + 512 = 640.
		float unit = 2 * camera.orthographicSize / Screen.height;
		return new Vector2((world.x - camera.transform.position.x) / unit + Screen.width / 2f, (world.y - camera.transform.position.y) / unit + Screen.height / 2f);
	}

	protected static T Private<T>(object target, string field)
	{
		// Walks up the base types because GetField does not return private fields declared in a
		// base class.
		for (Type t = target.GetType(); ; t = t.BaseType)
		{
			var info = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
			if (info != null) return (T)info.GetValue(target);
		}
	}
}

// Plain stand-in of the Unity engine: the host-set state (time, screen, one finger, tilt), the
// application, the log and GUI buttons. Application records what it is given: there are no scene
// files and no browser.
using System;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get { return (float)Host.time; } }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
	}

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public static class Input
	{
		public static DeviceOrientation deviceOrientation { get; set; }
		public static Vector3 acceleration { get; set; }
		// The one finger, in screen pixels from the bottom left, and whether it is down.
		public static Vector3 mousePosition { get; set; }
		public static bool fingerDown { get; set; }
		internal static bool wasDown;

		public static bool GetMouseButton(int button) { return button == 0 && fingerDown; }
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }
		public static string loadedLevelName { get; internal set; }
		public static string openedURL { get; internal set; }

		public static void LoadLevel(string name) { loadedLevelName = name; }
		public static void OpenURL(string url) { openedURL = url; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class GUI
	{
		// True in the frame the finger is released inside the rect; GUI y is measured from the top.
		public static bool Button(Rect position, string text)
		{
			Vector2 finger = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			return Input.wasDown && !Input.fingerDown && position.Contains(finger);
		}
	}
}

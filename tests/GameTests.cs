/*
 * Covers game flow: stars won and lost through task triggers, the countdown timer, the car-loading
 * button and loader, the car XML reader, locale texture switching and a texture swap on a shared
 * material. Tests that change static state such as Resources.folder, the UI culture or Console
 * output restore it in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Scene
{
	static AudioClip Clip(string name) { return AudioClip.Create(name, 441, 1, 44100, false); }

	// A 4 × 7 sheet: frame (column, row) shows at offset ((column - 1) / 4, 1 - row / 7).
	static GameObject StarPrefab()
	{
		GameObject star = new GameObject("Star");
		star.SetActive(false);
		GameObject animated = new GameObject("AnimatedStar");
		animated.transform.parent = star.transform;
		Textured(animated, 512, 896);
		animated.AddComponent<Animation>();
		// Each frame is a quarter of the width and one seventh of the height, matching the 4 × 7
		// grid.
		Add<Animate>(animated, "rowCount", 7, "columnCount", 4, "_widthFrameInPercents", 25f, "_heightFrameInPercents", 100 / 7f);
		return star;
	}

	[Fact]
	public void GoalsInTaskTriggersAddStarsThatFadeWithSoundsUntilTheFanfare()
	{
		GameObject[] trigers = Enumerable.Range(1, 3).Select(i => new GameObject("Triger" + i)).ToArray();
		GameObject[] goals = Enumerable.Range(1, 4).Select(i => new GameObject("Goal" + i)).ToArray();
		foreach (GameObject triger in trigers) triger.AddComponent<GameTriger>();
		GameObject ending = new GameObject("Ending");
		ending.AddComponent<ParticleSystem>().enableEmission = false;
		ending.SetActive(false);
		AudioClip win = Clip("win"), lose = Clip("lose"), fanfare = Clip("fanfare");
		// Task 1 needs goals 1 and 3 and is a checkout task; tasks 0 and 2 each need the goal with
		// their own index.
		Task[] tasks = Enumerable.Range(0, 3).Select(i => new Task { triger = trigers[i], goalObjects = i == 1 ? new[] { goals[1], goals[3] } : new[] { goals[i] }, checkout = i == 1 }).ToArray();
		Build("Score", o => Add<ScoreController>(o, "_overallStars", 3, "_starPrefab", StarPrefab(), "_starsEndingPrefab", ending,
			"_starWinSound", win, "_starLoseSound", lose, "_fanFar", fanfare, "Tasks", tasks));
		Frames(2);
		AudioSource sound = GameObject.Find("Main Camera/StarSoundSource").GetComponent<AudioSource>();
		Func<int, Vector2> offset = i => GameObject.Find("Star" + i + "/AnimatedStar").renderer.sharedMaterial.mainTextureOffset;
		// Each touch adds a fresh BoxCollider to goal i and sends it to trigger i, so touch(1,
		// ...) only ever uses goal 1.
		Action<int, bool> touch = (i, enter) => trigers[i].SendMessage(enter ? "OnTriggerEnter" : "OnTriggerExit", goals[i].AddComponent<BoxCollider>());

		touch(0, true);
		Frames(1);
		Assert.True(GameObject.Find("Star0/AnimatedStar").GetComponent<Animation>().isPlaying);
		Assert.Same(win, sound.clip);
		Assert.True(sound.isPlaying);
		Frames(30);
		// (0.75, 1 - 3/7) is frame (4, 3), where a won star's run ends.
		Assert.Equal(new Vector2(0.75f, 1 - 3 / 7f), offset(0));

		touch(0, true);
		touch(1, true);
		Frames(30);
		Assert.Equal(new Vector2(0.75f, 1 - 3 / 7f), offset(1));
		// Leaving a checkout goal takes the star back: Star1 runs on to frame (4, 7), offset
		// (0.75, 0), with the lose sound, and Star2 has not started.
		touch(1, false);
		Frames(30);
		Assert.Equal(new Vector2(0.75f, 0), offset(1));
		Assert.Same(lose, sound.clip);
		Assert.False(GameObject.Find("Star2/AnimatedStar").GetComponent<Animation>().isPlaying);

		touch(1, true);
		touch(2, true);
		// With all three tasks met the fanfare plays and the ending burst is cloned under the
		// camera and emits, though its template was inactive with emission off.
		Frames(60);
		Assert.Same(fanfare, sound.clip);
		Assert.Equal(new Vector2(0.75f, 1 - 3 / 7f), offset(2));
		ParticleSystem burst = GameObject.Find("Main Camera/Ending(Clone)").GetComponent<ParticleSystem>();
		Assert.True(burst.enableEmission && burst.isPlaying);

		// A checkout goal that enters at the maximum gives no star, so leaving takes none; the full row then fades from its end.
		trigers[1].SendMessage("OnTriggerEnter", goals[3].AddComponent<BoxCollider>());
		trigers[1].SendMessage("OnTriggerExit", goals[3].GetComponent<BoxCollider>());
		Frames(30);
		Assert.Equal(new Vector2(0.75f, 1 - 3 / 7f), offset(2));
		touch(1, false);
		Frames(30);
		Assert.Equal(new Vector2(0.75f, 0), offset(2));
	}

	[Fact]
	public void TheTimerCountsDownInTheBottomRightCornerAndFiresAtZero()
	{
		int gone = 0;
		GameObject label = Build("Timer", o =>
		{
			o.AddComponent<MeshRenderer>();
			o.AddComponent<TextMesh>();
			o.transform.parent = cameraObject.transform;
			Add<TaskTimer>(o, "_time", 1f).TimeIsGone += () => gone++;
		});
		TaskTimer timer = label.GetComponent<TaskTimer>();
		TextMesh text = label.GetComponent<TextMesh>();
		Frames(1);
		// Parented to the camera, the label sits at local (4, -3, 1), the bottom-right corner.
		Assert.Equal(new Vector3(4, -3, 1), label.transform.localPosition);

		timer.RunTimer();
		Frames(1, 0.25f);
		// The expected text uses ToString("F"), so it follows the current culture's decimal mark.
		Assert.Equal((0.75f).ToString("F"), text.text);
		Frames(4, 0.25f);
		// Four more quarter-seconds run past zero, yet the text stops at zero and TimeIsGone fires
		// once.
		Assert.Equal((0f).ToString("F"), text.text);
		Assert.Equal(1, gone);

		// A new run starts again from 1: after 0.5 s it shows 0.5, and after StopTimer two more
		// half-seconds change nothing.
		timer.RunTimer();
		Frames(1, 0.5f);
		timer.StopTimer();
		Frames(2, 0.5f);
		Assert.Equal((0.5f).ToString("F"), text.text);
		Assert.Equal(1, gone);
	}

	[Theory]
	[InlineData(250, 768 - 225, "TracktorCarNew")]
	[InlineData(150, 768 - 225, null)]
	public void TheLoadCarButtonRecordsTheCarSceneThatTheLoaderThenOpens(float x, float y, string opened)
	{
		SceneManager.Instanse.LastLevel = null;
		GameObject pullDown = new GameObject("PullDown");
		pullDown.AddComponent<PullDownAtlas>();
		Build("TestLoad", o => Add<TestLoad>(o, "pullDown", pullDown));

		// y is 225 below the top of a 768-high screen; (250, 543) hits the car button and loads
		// Loader, (150, 543) loads nothing.
		Tap(new Vector2(x, y));
		Assert.Equal(opened == null ? null : "Loader", Application.loadedLevelName);

		// After one frame the Loader opens the scene recorded in SceneManager.Instanse.LastLevel,
		// or nothing when none was recorded.
		new GameObject("Loader").AddComponent<Loader>();
		Frames(1);
		Assert.Equal(opened, SceneManager.Instanse.LastLevel);
		Assert.Equal(opened, Application.loadedLevelName);
	}

	// A Resources folder of the test's own, with the given folder in it.
	static string Resources(string folder)
	{
		string root = Path.Combine(Path.GetTempPath(), "resources-" + Guid.NewGuid());
		Directory.CreateDirectory(Path.Combine(root, folder));
		// Returns the root after pointing the static Resources.folder at it, so callers must
		// restore the old folder.
		return UnityEngine.Resources.folder = root;
	}

	[Fact]
	public void CarsAreReadWithTheFramesOfAllTheirParts()
	{
		string xml = "<cars><car name='Tractor' nameScene='TracktorCarNew'><body><frame name='b1'/><frame name='b2'/></body><wheel><frame name='w1'/></wheel></car><car name='Bus' nameScene='Bus'/></cars>";
		string folder = UnityEngine.Resources.folder;
		File.WriteAllText(Path.Combine(Resources("Xml"), "Xml/cars.xml"), xml);
		try
		{
			List<Icons> cars = new XMLParser().ReadCarsFromXml("Xml/cars");

			Assert.Equal(new[] { "Tractor", "Bus" }, cars.Select(c => c.name));
			Assert.Equal("TracktorCarNew", cars[0].nameScene);
			// The frames of a car's body and wheel come out as one list.
			Assert.Equal(new[] { "b1", "b2", "w1" }, cars[0].frames);
			// A missing asset ends in NullReferenceException rather than an empty list.
			Assert.Throws<NullReferenceException>(() => new XMLParser().ReadCarsFromXml("Xml/missing"));
		}
		finally
		{
			UnityEngine.Resources.folder = folder;
		}
	}

	[Theory]
	[InlineData(true, "de")]
	[InlineData(false, "en")]
	public void TheLocaleTextureSwitcherTakesTheCurrentLanguagesTextureOrLogsItsAbsence(bool present, string kept)
	{
		string folder = UnityEngine.Resources.folder;
		CultureInfo culture = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
		// The original folder was saved first because the copy below reads its source texture from
		// it after Resources() switches the static folder.
		string resources = Resources("Textures/de.lproj");
		if (present) File.Copy(Path.Combine(folder, "Textures/AnimateTest/cocos/tractorTexture@2x~ipad.png"), Path.Combine(resources, "Textures/de.lproj/sign.png"));
		TextWriter output = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			Texture2D english = new Texture2D(8, 8) { name = "sign" };
			GameObject sign = Build("Sign", o =>
			{
				o.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { mainTexture = english };
				Add<LocaleTextureSwitcher>(o, "currentTextureLocale", "en", "texturePath", "Textures/en.lproj/");
			});

			Texture shown = sign.renderer.sharedMaterial.mainTexture;
			Assert.Equal(kept, sign.GetComponent<LocaleTextureSwitcher>().currentTextureLocale);
			// With the German texture present the switcher swaps it in and takes de as its locale;
			// otherwise it keeps the English texture and logs the missing path once.
			Assert.Equal(present, shown != english);
			Assert.Equal("sign", shown.name);
			Assert.Equal(present ? "" : "Missing texture Textures/de.lproj/sign" + Environment.NewLine, log.ToString());
		}
		finally
		{
			Console.SetOut(output);
			CultureInfo.CurrentUICulture = culture;
			UnityEngine.Resources.folder = folder;
		}
	}

	[Fact]
	public void TheTextureSwapLogsAPixelUnloadsTheOldTextureAndPutsTheTractorOnTheSharedMaterial()
	{
		Texture2D old = new Texture2D(8, 8);
		Material shared = new Material(Shader.Find("Diffuse")) { mainTexture = old };
		TextWriter output = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			// Other shares the material with Swap, so a texture set on the shared material shows
			// on Other too.
			Build("Other", o => o.AddComponent<MeshRenderer>().sharedMaterial = shared);
			Build("Swap", o =>
			{
				o.AddComponent<MeshRenderer>().sharedMaterial = shared;
				o.AddComponent<resourceLoadingTest>();
			});
		}
		finally
		{
			Console.SetOut(output);
		}

		Assert.StartsWith("here s my pixel RGBA(0.000, 0.000, 0.000, 0.000)", log.ToString());
		// The old texture has been destroyed, which Unity's == null reports.
		Assert.True(old == null);
		Assert.Equal("tractorTexture@2x~ipad", GameObject.Find("Other").renderer.sharedMaterial.mainTexture.name);
	}
}

/*
 * Checks the sprite-sheet animators Animate and AnimateAtlas and the controllers built on them by
 * stepping frames and reading which frame the material offset or mesh UVs show. Sheet and Atlas
 * build textured objects with colliders so taps can hit them, and Seen records each change of a
 * read value across frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AnimationTests : Scene
{
	// A 4 × 4 sheet: frame (column, row) from the top left shows at offset ((column - 1) / 4, 1 - row / 4).
	static GameObject Sheet(string name, params object[] fields)
	{
		return Build(name, o =>
		{
			Textured(o, 512, 512);
			o.AddComponent<BoxCollider>();
			// The extra name/value pairs are appended after the grid defaults, so a test can add
			// fields or name a default again, as the siren does with rowCount.
			Add<Animate>(o, new object[] { "rowCount", 4, "columnCount", 4, "_widthFrameInPercents", 25f, "_heightFrameInPercents", 25f }.Concat(fields).ToArray());
		});
	}

	static Vector2 Offset(GameObject o) { return o.renderer.sharedMaterial.mainTextureOffset; }

	// What read shows over the frames, each change once.
	static List<T> Seen<T>(System.Func<T> read, int frames)
	{
		List<T> seen = new List<T>();
		for (int i = 0; i < frames; i++)
		{
			Frames(1);
			// A value that comes back after a different one is recorded again, so a cycle such as
			// 1, 2, 1 stays visible; repeats in a row are dropped.
			if (seen.Count == 0 || !seen[seen.Count - 1].Equals(read())) seen.Add(read());
		}
		return seen;
	}

	static List<Vector2> Offsets(GameObject o, int frames) { return Seen(() => Offset(o), frames); }

	[Fact]
	public void AGridAnimationPlaysOnceFromItsFirstToItsLastFrame()
	{
		// Frames run left to right and wrap to the next row: (2,1), (3,1), (4,1), (1,2), (2,2),
		// (3,2), which by the offset rule give the six expected values, e.g. (4,1) gives (0.75,
		// 0.75).
		GameObject sheet = Sheet("Sheet", "playAutomatically", true, "FirstFrameX", 2, "LastFrameX", 3, "LastFrameY", 2);

		List<Vector2> seen = Offsets(sheet, 20);

		Assert.Equal(new[] { new Vector2(0.25f, 0.75f), new Vector2(0.5f, 0.75f), new Vector2(0.75f, 0.75f), new Vector2(0, 0.5f), new Vector2(0.25f, 0.5f), new Vector2(0.5f, 0.5f) }, seen);
		// After its last frame the animation is no longer running.
		Assert.False(sheet.GetComponent<Animate>()._animateIsRun);
		Assert.Equal(new Vector2(0.25f, 0.25f), sheet.renderer.material.mainTextureScale);
		Assert.Equal(new Vector3(0.25f, 0.25f, 1), sheet.transform.localScale);
	}

	[Fact]
	public void AGridAnimationRepeatsAndPingPongs()
	{
		GameObject repeat = Sheet("Repeat", "playAutomatically", true, "repeat4ver", true, "LastFrameX", 2, "LastFrameY", 1);
		List<Vector2> repeated = Offsets(repeat, 12);
		GameObject pingPong = Sheet("PingPong", "playAutomatically", true, "ping_pong", true, "LastFrameX", 4, "LastFrameY", 4);
		List<Vector2> bounced = Offsets(pingPong, 60);

		// Frames (1,1) and (2,1) alternate, shown as offsets 0 and 0.25 on the top row.
		Assert.Equal(new[] { new Vector2(0, 0.75f), new Vector2(0.25f, 0.75f), new Vector2(0, 0.75f), new Vector2(0.25f, 0.75f) }, repeated.Take(4));
		// Index 15 is the sixteenth and last frame (4,4); index 16 is (3,4) on the way back, and
		// the run ends on (1,1) and stops.
		Assert.Equal(new Vector2(0.75f, 0), bounced[15]);
		Assert.Equal(new Vector2(0.5f, 0), bounced[16]);
		Assert.Equal(new Vector2(0, 0.75f), bounced.Last());
		Assert.False(pingPong.GetComponent<Animate>()._animateIsRun);
	}

	[Fact]
	public void ATapRunsTheTappedAnimationAndTogglesTheSiren()
	{
		GameObject touched = Sheet("Touched", "runTouch", true, "LastFrameX", 2);
		GameObject other = Sheet("Other", "runTouch", true, "LastFrameX", 2);
		touched.transform.position = new Vector3(-2, 0, 0);
		other.transform.position = new Vector3(2, 0, 0);
		// With sirena on, a tap starts a 1, 2, 3, 2 cycle that never reaches frame 4, and a second
		// tap puts it back on frame 1.
		GameObject siren = Sheet("Siren", "sirena", true, "LastFrameX", 3, "rowCount", 1, "Speed", 0.05f);
		siren.transform.position = new Vector3(0, 2, 0);
		Frames(1);

		Tap(ScreenOf(touched.transform.position));
		Frames(3);
		// Only the tapped sheet advances to frame 2; the other stays on frame 1.
		Assert.Equal(new Vector2(0.25f, 0.75f), Offset(touched));
		Assert.Equal(new Vector2(0, 0.75f), Offset(other));

		Tap(ScreenOf(siren.transform.position));
		List<Vector2> cycle = Offsets(siren, 30);
		Assert.Equal(new[] { new Vector2(0, 0.75f), new Vector2(0.25f, 0.75f), new Vector2(0.5f, 0.75f), new Vector2(0.25f, 0.75f) }, cycle.Take(4));
		Assert.DoesNotContain(new Vector2(0.75f, 0.75f), cycle);

		Tap(ScreenOf(siren.transform.position));
		Assert.Equal(new Vector2(0, 0.75f), Offset(siren));
	}

	[Fact]
	public void ABackLightShowsFrameTwoOnlyWhileMovingLeft()
	{
		GameObject light = Sheet("BackLight", "backLight", true);
		Frames(1);

		// Moving left from 0 to -1 shows frame 2; moving right to 1 shows frame 1 again.
		light.transform.position = new Vector3(-1, 0, 0);
		Frames(1);
		Assert.Equal(new Vector2(0.25f, 0.75f), Offset(light));

		light.transform.position = new Vector3(1, 0, 0);
		Frames(1);
		Assert.Equal(new Vector2(0, 0.75f), Offset(light));
	}

	// An atlas of four frames side by side; frame i covers x from (i - 1) / 4 on its texture.
	static GameObject Atlas(string name, System.Action<GameObject> more)
	{
		return Build(name, o =>
		{
			Textured(o, 512, 128);
			o.AddComponent<BoxCollider>();
			AtlasSprite atlas = Add<AtlasSprite>(o, "frameCoords", Enumerable.Range(0, 4).Select(i => new Rect(i / 4f, 0, 0.25f, 1)).ToArray());
			atlas.frameNames = new[] { "f1", "f2", "f3", "f4" };
			more(o);
		});
	}

	/// <summary>
	/// Turns the first UV's u back into a frame number: u 0.5 gives 0.5 × 4 + 1 = 3.
	/// </summary>
	static int Frame(GameObject o) { return (int)System.Math.Round(o.GetComponent<MeshFilter>().mesh.uv[0].x * 4) + 1; }

	static List<int> FramesSeen(GameObject o, int frames) { return Seen(() => Frame(o), frames); }

	[Fact]
	public void AnAtlasAnimationShowsNamedFramesByTemplateOrByIndex()
	{
		GameObject byName = Atlas("ByName", o => Add<AnimateAtlas>(o, "playAutomatically", true, "firstFrame", 1, "lastFrame", 3));
		Assert.Equal(new[] { 1, 2, 3 }, FramesSeen(byName, 10));

		GameObject byTemplate = Atlas("ByTemplate", o => Add<AnimateAtlas>(o, "playAutomatically", true, "repeat4ver", true, "ping_pong", true, "FrameTemplate", "f{0}", "firstFrame", 2, "lastFrame", 4));
		// Ping-pong with repeat bounces between frames 2 and 4 without stopping.
		Assert.Equal(new[] { 2, 3, 4, 3, 2, 3 }, FramesSeen(byTemplate, 10).Take(6));
		Assert.Equal(new Vector3(-0.5f, -0.5f, 0), byName.GetComponent<MeshFilter>().mesh.vertices[0]);
	}

	[Fact]
	public void AnAtlasAnimationRunsOnATapAndRunAnimateGoesBothWays()
	{
		GameObject door = Atlas("Door", o => Add<AnimateAtlas>(o, "runTouch", true, "firstFrame", 1, "lastFrame", 4));
		AnimateAtlas animation = door.GetComponent<AnimateAtlas>();
		Frames(1);

		Tap(ScreenOf(door.transform.position));
		Assert.True(animation._animateIsRun);
		Assert.Equal(1, Frame(door));
		// A tap shows frame 1 at once and plays forward to 4; the next tap plays from 4 back to 1.
		Assert.Equal(new[] { 2, 3, 4 }, FramesSeen(door, 8));
		Tap(ScreenOf(door.transform.position));
		Assert.Equal(4, Frame(door));
		Assert.Equal(new[] { 3, 2, 1 }, FramesSeen(door, 8));

		animation.RunAnimate(false);
		animation.RunAnimate(true);
		Assert.Equal(4, Frame(door));
		Assert.Equal(new[] { 3, 2, 1 }, FramesSeen(door, 8));
	}

	static AudioClip Clip(string name) { return AudioClip.Create(name, 441, 1, 44100, false); }

	[Fact]
	public void ADoorTapPlaysTheOpenThenTheCloseSoundAndIgnoresTapsDuringItsAnimation()
	{
		AudioClip open = Clip("open"), close = Clip("close");
		// The AudioSource and AnimateAtlas read below are not added by the test, so they come with
		// DoorsSound.
		GameObject door = Atlas("Door", o => Add<DoorsSound>(o, "_openSound", open, "_closeSound", close, "_isEngineDoor", true));
		List<string> engine = new List<string>();
		DoorsSound.EngineDoorOpenHandler opened = v => engine.Add("open " + v);
		DoorsSound.EngineDoorCloseHandler closed = v => engine.Add("close " + v);
		// The events are static, so the handlers are removed in finally to keep them out of other
		// tests.
		DoorsSound.OnEngineOpen += opened;
		DoorsSound.OnEngineClose += closed;
		try
		{
			Frames(1);
			AudioSource source = door.GetComponent<AudioSource>();
			Vector2 screen = ScreenOf(door.transform.position);

			Tap(screen);
			Assert.Same(open, source.clip);
			Assert.True(source.isPlaying);
			Tap(screen);
			Assert.Same(close, source.clip);

			// A slow run to frame 4 keeps the animation busy, so the third tap changes neither the
			// clip nor the engine events.
			door.GetComponent<AnimateAtlas>().lastFrame = 4;
			door.GetComponent<AnimateAtlas>().Speed = 1;
			door.GetComponent<AnimateAtlas>().RunAnimate();
			Tap(screen);
			Assert.Same(close, source.clip);
			Assert.Equal(new[] { "open 0.3", "close 0.3" }, engine);
		}
		finally
		{
			DoorsSound.OnEngineOpen -= opened;
			DoorsSound.OnEngineClose -= closed;
		}
	}

	[Fact]
	public void ALadybirdTapFliesAwayThenWalksUpAndIgnoresTapsMeanwhile()
	{
		GameObject ladybird = Atlas("LadyBird", o =>
		{
			Add<AnimateAtlas>(o, "firstFrame", 1, "lastFrame", 2, "Speed", 0.1f);
			Add<AnimateAtlas>(o, "firstFrame", 3, "lastFrame", 4, "Speed", 0.1f);
			o.AddComponent<LadyBirdController>();
		});
		Frames(1);
		Vector2 screen = ScreenOf(ladybird.transform.position);

		// A tap jumps to frame 3 and a tap while that plays is ignored; the run then goes 3, 4 and
		// back to 1, 2.
		Tap(screen);
		Assert.Equal(3, Frame(ladybird));
		Tap(screen);
		Assert.Equal(3, Frame(ladybird));

		List<int> seen = FramesSeen(ladybird, 30);
		Assert.Equal(new[] { 3, 4, 1, 2 }, seen);
	}
}

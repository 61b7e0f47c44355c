/*
 * Checks the camera, sprite quads, parallax, TurnLimit and the scroll controller. Each test moves
 * a simulated finger one frame at a time and asserts world positions. At 128 px a unit, a 64 px
 * finger move is 0.5 units and 128 px is one unit. Each test gets a new Scene, so the camera
 * starts at the origin with z −10.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class ViewTests : Scene
{
	Vector3 CameraAt { get { return cameraObject.transform.position; } }

	[Fact]
	public void TheCameraSizesFromPpmAndScrollsByABackgroundDragThenCoastsOneUnit()
	{
		Assert.Equal(3, Camera.main.orthographicSize, 3);
		Assert.True(Camera.main.orthographic);
		GameObject background = new GameObject("Background") { tag = "Background" };
		// Scaled large so that any touch hits the Background collider.
		background.AddComponent<BoxCollider>().transform.localScale = new Vector3(100, 100, 1);

		Finger(512, 384, true);
		// Two 64 px moves to the left shift the camera one unit right, against the finger.
		Finger(448, 384, true);
		Finger(384, 384, true);
		Assert.Equal(1, CameraAt.x, 3);

		// The release moves the finger another 64 px; with the coast, the camera ends near 2,
		// about one unit past the drag.
		Finger(320, 384, false);
		Frames(200);
		Assert.InRange(CameraAt.x, 1.85f, 2);
	}

	[Fact]
	public void TheCameraEasesBackInsideItsBounds()
	{
		new GameObject("BoundStart").transform.position = new Vector3(-5, 0, 0);
		new GameObject("BoundEnd").transform.position = new Vector3(5, 0, 0);
		cameraObject.transform.position = new Vector3(8, 0, -10);

		Tap(new Vector2(10, 10));
		float afterTap = CameraAt.x;
		Frames(60);

		// The tap frames already bring the camera partly back; the next 60 frames move it at least
		// 0.1 further but not past 5.
		Assert.InRange(afterTap, 5, 7.9f);
		Assert.InRange(CameraAt.x, 5, afterTap - 0.1f);
	}

	[Theory]
	[InlineData(-3, -1, -2.4f)]
	[InlineData(3, 1, 2.4f)]
	[InlineData(0.5f, 1, 0)]
	[InlineData(-3, 1, 0)]
	public void TheCameraFollowsADraggedPlayerPastItsLeftAndRightBounds(float x, float speed, float target)
	{
		GameObject player = new GameObject("Player") { tag = "Player" };
		player.transform.position = new Vector3(x, 0, 0);
		player.AddComponent<Rigidbody>().velocity = new Vector3(speed, 0, 0);
		EasyTouchDrag.ConnectedBody = player;

		Frames(1);
		Vector3 step = CameraAt;
		Frames(200);

		// The first frame already moves the camera exactly when a nonzero target is expected.
		Assert.Equal(target == 0, step.x == 0);
		Assert.InRange(CameraAt.x, target - 0.1f, target + 0.1f);
	}

	[Fact]
	public void ParallaxLayersMoveByTheirRatioAndDelta()
	{
		GameObject layers = new GameObject("Parallax");
		GameObject far = Build("Far", o => Add<Physics2dSprite>(o, "_scrollRatio", 0.5f, "_scrollDelta", 1f));
		far.transform.parent = layers.transform;
		Host.SetField(cameraObject.GetComponent<Physics2dCamera>(), "_parallaxParent", layers);
		cameraObject.transform.position = new Vector3(4, 0, -10);

		// With the camera at x 4, ratio 0.5 and delta 1 are expected to place the layer at x 1.
		Frames(1);

		Assert.Equal(1, far.transform.position.x, 3);
	}

	[Fact]
	public void ASpriteQuadIsSizedFromItsTextureRegionAndPivotAndRepeats()
	{
		GameObject plain = Build("Plain", o =>
		{
			Textured(o, 256, 128);
			// Half of the 256 px width is 128 px and the height is 128 px, so the quad is 1 × 1
			// unit, centred at ±0.5.
			Add<Physics2dSprite>(o, "_textureCoords", Rect.MinMaxRect(0, 0, 0.5f, 1));
		});
		GameObject strip = Build("Strip", o =>
		{
			Textured(o, 256, 128);
			// A zero pivot puts the quad's corner at the origin; three repeats of 256 px make it 6
			// units wide and 1 high, with uv x reaching 3.
			Add<Physics2dSprite>(o, "_zero", Vector2.zero, "_repeatSprite", new Vector2(3, 1));
		});
		Frames(1);

		Mesh quad = plain.GetComponent<MeshFilter>().mesh;
		Assert.Equal(new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0) }, quad.vertices);
		Assert.Equal(new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(0.5f, 1), new Vector2(0.5f, 0) }, quad.uv);
		Assert.Equal(TextureWrapMode.Clamp, plain.renderer.sharedMaterial.mainTexture.wrapMode);

		Mesh repeated = strip.GetComponent<MeshFilter>().mesh;
		Assert.Equal(new Vector3(6, 1, 0), repeated.vertices[2]);
		Assert.Equal(3, repeated.uv[2].x, 3);
		Assert.Equal(TextureWrapMode.Repeat, strip.renderer.sharedMaterial.mainTexture.wrapMode);
	}

	[Fact]
	public void ASpriteQuadIsBuiltWithNoTextureNoMainCameraOrNoPhysics2dCamera()
	{
		TextWriter error = Console.Error;
		StringWriter log = new StringWriter();
		// Errors logged by the scripts are captured so the test can check that no
		// NullReferenceException was written.
		Console.SetError(log);
		try
		{
			Build("Bare", o => o.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"))).AddComponent<Physics2dSprite>();
			Frames(1);
			cameraObject.tag = "Untagged";
			GameObject unseen = Build("Unseen", o => { Textured(o, 256, 128); Add<Physics2dSprite>(o, "_repeatSprite", new Vector2(3, 1)); });
			Frames(1);
			new GameObject("Plain Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			GameObject plain = Build("Plain", o => { Textured(o, 256, 128); Add<Physics2dSprite>(o, "_repeatSprite", new Vector2(3, 1)); });
			Frames(1);

			// Index 2 is the top-right corner; its expected x differs between no main camera and a
			// main camera without Physics2dCamera.
			Assert.Equal(new Vector3(2.5f, 0.5f, 0), unseen.GetComponent<MeshFilter>().mesh.vertices[2]);
			Assert.Equal(new Vector3(5, 0.5f, 0), plain.GetComponent<MeshFilter>().mesh.vertices[2]);
			Assert.DoesNotContain("NullReferenceException", log.ToString());
		}
		finally
		{
			Console.SetError(error);
		}
	}

	[Fact]
	public void TurnLimitPlacesChildrenLeftRightLeftLowered()
	{
		GameObject limits = Build("Limits", o =>
		{
			for (int i = 0; i < 3; i++) new GameObject("Child" + i).transform.parent = o.transform;
			Add<TurnLimit>(o, "distance", 3f, "layDown", 1f);
		});
		Frames(1);

		// Distance 3 and layDown 1 give x −3, 3, −3 in turn, all lowered to y −1.
		Assert.Equal(new[] { new Vector3(-3, -1, 0), new Vector3(3, -1, 0), new Vector3(-3, -1, 0) }, limits.transform.Cast<Transform>().Select(t => t.localPosition));
	}

	TEScrollControllerSettings ScrollSettings(GameObject node) { return Private<TEScrollControllerSettings>(node.GetComponent<TEScrollController>(), "m_settings"); }

	[Fact]
	public void AScrollNodeFollowsADragThenCoastsAndSlows()
	{
		GameObject node = Build("Node", o => o.AddComponent<TEScrollController>());
		Frames(1);

		Finger(512, 384, true);
		Finger(576, 384, true);
		Finger(640, 384, true);
		// Two 64 px moves to the right carry the node one unit along with the finger.
		Assert.Equal(new Vector3(1, 0, 0), node.transform.position);

		Finger(704, 384, false);
		float released = node.transform.position.x;
		Frames(1);
		float first = node.transform.position.x - released;
		Frames(30);
		float later = node.transform.position.x;
		Frames(1);

		Assert.True(first > 0);
		// After 30 coasting frames, a frame's step is still positive but at most 60% of the first
		// step.
		Assert.InRange(node.transform.position.x - later, 0.0001f, first * 0.6f);
	}

	[Fact]
	public void AScrollNodePastItsBoundsIsPulledBackAndDragsByTheRubberRate()
	{
		GameObject node = Build("Node", o => o.AddComponent<TEScrollController>());
		Frames(1);
		// Placed beyond the bound; 120 frames bring it back to about 10.
		node.transform.position = new Vector3(14, 0, 0);

		Frames(120);
		Assert.InRange(node.transform.position.x, 9.9f, 10.1f);

		node.transform.position = new Vector3(12, 0, 0);
		Finger(512, 384, true);
		Finger(512 + 128, 384 + 128, true);
		// Inside the bounds a 128 px move is one unit; past the bound, the same x move gives only
		// 0.5, while y still moves a full unit.
		Assert.Equal(12.5f, node.transform.position.x, 3);
		Assert.Equal(1, node.transform.position.y, 3);
	}

	[Fact]
	public void ALockedScrollAxisStaysAndAFingerFromOutsideTheTouchAreaDoesNotScroll()
	{
		GameObject node = Build("Node", o => o.AddComponent<TEScrollController>());
		Frames(1);
		ScrollSettings(node).verticalLock = true;
		// The small touch area leaves the finger at x 1000 px outside it, so that drag must not
		// scroll.
		ScrollSettings(node).touchArea = new Rect(-1, -1, 2, 2);

		Finger(1000, 384, true);
		Finger(1010, 384, true);
		Finger(1010, 384, false);
		Frames(1);
		Assert.Equal(Vector3.zero, node.transform.position);

		Finger(512, 384, true);
		Finger(640, 512, true);

		// The 128 px diagonal drag moves x by one unit; the vertical lock keeps y at 0.
		Assert.Equal(new Vector3(1, 0, 0), node.transform.position);
	}

	[Fact]
	public void TheReleaseSpeedSpansTheLastTwoDragSamplesInDistanceAndTime()
	{
		GameObject node = Build("Node", o => o.AddComponent<TEScrollController>());
		Frames(1);
		ScrollSettings(node).speedLimit = 1000;

		Finger(512, 384, true);
		Finger(576, 384, true);
		// Puts at least 0.2 s of real time between the last two drag samples.
		Thread.Sleep(200);
		Finger(640, 384, true);
		Finger(640, 384, false);

		// 0.5 units over at least 0.2 s
		Assert.InRange(Private<Vector2>(node.GetComponent<TEScrollController>(), "speed").x, 0.01f, 2.5f);
	}
}

/*
 * Checks the physics-side components: tilt drive, car body balance, finger dragging of tagged
 * bodies, the elephant bucket that freezes and strips a cube, the trunk-to-hook spring and wheel
 * tracks. Each test drives its objects by frames, taps, finger events or direct OnTriggerEnter
 * messages and reads the resulting physics state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BodyTests : Scene
{
	[Theory]
	[InlineData(DeviceOrientation.LandscapeLeft, 0, 0.5f)]
	[InlineData(DeviceOrientation.LandscapeRight, 0, -0.5f)]
	[InlineData(DeviceOrientation.Portrait, 0, 0)]
	[InlineData(DeviceOrientation.LandscapeLeft, 5, 5)]
	public void TiltPushesTheBodyAlongXInLandscapeBelowMaxSpeed(DeviceOrientation orientation, float startSpeed, float endSpeed)
	{
		// A -0.5 y tilt over one 0.1 s frame gives ±0.5 along x in the two landscape orientations,
		// none in Portrait and none once the car is already at _maxSpeed 5.
		GameObject car = Build("Car", o => Add<AccelerometerDrive>(o, "_maxForce", 10f, "_maxSpeed", 5f));
		car.rigidbody.velocity = new Vector3(startSpeed, 0, 0);
		Input.deviceOrientation = orientation;
		Input.acceleration = new Vector3(0, -0.5f, 0);

		Frames(1, 0.1f);

		Assert.Equal(endSpeed, car.rigidbody.velocity.x, 3);
	}

	[Fact]
	public void CarBodyTakesItsCentreOfMassAndUndoesATiltPastItsLimit()
	{
		GameObject marker = new GameObject("CenterOfMass");
		GameObject car = Build("Car", o =>
		{
			o.AddComponent<Rigidbody>();
			// The marker is parented first so the local position below is relative to the car,
			// which is what centerOfMass is expected to equal.
			marker.transform.parent = o.transform;
			marker.transform.localPosition = new Vector3(0.5f, -0.25f, 0);
			Add<CarBodyController>(o, "CenterOfMass", marker);
		});
		Frames(1);
		Assert.Equal(new Vector3(0.5f, -0.25f, 0), car.rigidbody.centerOfMass);

		// -3 is stored as 357 and kept; 20 and -20 (stored as 340) are past the limit, so the body
		// goes back to 357.
		car.transform.eulerAngles = new Vector3(0, 0, -3);
		Frames(1);
		Assert.Equal(357, car.transform.eulerAngles.z, 3);

		car.transform.eulerAngles = new Vector3(0, 0, 20);
		Frames(1);
		Assert.Equal(357, car.transform.eulerAngles.z, 3);

		car.transform.eulerAngles = new Vector3(0, 0, -20);
		Frames(1);
		Assert.Equal(357, car.transform.eulerAngles.z, 3);
	}

	static GameObject Body(string name, string tag, float x)
	{
		GameObject body = new GameObject(name) { tag = tag };
		body.AddComponent<Rigidbody>().mass = 2;
		body.AddComponent<BoxCollider>();
		body.transform.position = new Vector3(x, 0, 0);
		return body;
	}

	[Fact]
	public void ADragJoinsATaggedBodyToAHelperThatFollowsTheFingerUntilRelease()
	{
		Build("Dragger", o => Add<EasyTouchDrag>(o, "_forTag", "Box", "_fixUpDrag", 0.5f));
		GameObject box = Body("Box", "Box", 0);

		// A press at (512, 384) lands on the box at the origin; the helper named Rigidbody dragger
		// then holds the joint.
		Finger(512, 384, true);
		ConfigurableJoint joint = GameObject.Find("Rigidbody dragger").GetComponent<ConfigurableJoint>();
		Assert.Same(box.rigidbody, joint.connectedBody);
		Assert.Same(box, EasyTouchDrag.ConnectedBody);
		Assert.Equal(300, joint.xDrive.positionSpring);
		Assert.Equal(2, joint.yDrive.maximumForce);
		Assert.Equal(JointDriveMode.PositionAndVelocity, joint.xDrive.mode);

		Finger(512 + 128, 384 + 256, true);
		Frames(1);
		Assert.Equal(new Vector3(1, 0.5f, 0), joint.transform.position);

		Finger(512 + 128, 384 + 256, false);
		Assert.Null(joint.connectedBody);
		Assert.Null(EasyTouchDrag.ConnectedBody);
	}

	[Fact]
	public void UntaggedOrKinematicBodiesAreNotTaken()
	{
		Build("Dragger", o => Add<EasyTouchDrag>(o, "_forTag", "Box"));
		Body("Other", "Untagged", 0);
		Body("Box", "Box", 2).rigidbody.isKinematic = true;

		// The three taps hit the untagged body, the kinematic tagged box at x 2 and empty space;
		// none creates the helper.
		Tap(new Vector2(512, 384));
		Tap(new Vector2(512 + 256, 384));
		Tap(new Vector2(100, 100));

		Assert.Null(EasyTouchDrag.ConnectedBody);
		Assert.Null(GameObject.Find("Rigidbody dragger"));
	}

	/// <summary>
	/// xUnit makes a new class instance per test, so these fields are fresh each time Elephant
	/// fills them.
	/// </summary>
	GameObject cube;
	GameObject trunk;
	BoxCollider goal;

	GameObject Elephant()
	{
		cube = Body("Cube", "Untagged", 3);
		cube.AddComponent<FixedJoint>();
		trunk = new GameObject("Trunk");
		goal = new GameObject("Goal").AddComponent<BoxCollider>();
		return Build("Bucket", o => Add<ElephantFreezer>(o, "_cube", cube, "_trunk", trunk, "_goalObject", goal));
	}

	/// <summary>
	/// 90.05 and -0.01 (stored as 359.99) are near multiples of 90 and count as square; 45 in the
	/// next test does not.
	/// </summary>
	[Theory]
	[InlineData(90.05f)]
	[InlineData(-0.01f)]
	public void TheGoalRemovesTheTrunkAndStopsTheCubeAndASquareCubeIsStrippedOnRelease(float angle)
	{
		GameObject bucket = Elephant();
		cube.rigidbody.velocity = new Vector3(1, 1, 0);

		bucket.SendMessage("OnTriggerEnter", goal);
		// Compared with == because a destroyed Unity object equals null while the C# reference
		// remains.
		Assert.True(trunk == null);
		Assert.Equal(Vector3.zero, cube.rigidbody.velocity);
		// The goal adds 9999999 to the cube's mass of 2.
		Assert.Equal(2 + 9999999f, cube.rigidbody.mass);

		cube.transform.eulerAngles = new Vector3(0, 0, angle);
		// Any tap counts as the release; one frame later the cube has lost its joint, collider and
		// rigidbody.
		Tap(new Vector2(10, 10));
		Frames(1);
		Assert.Null(cube.GetComponent<FixedJoint>());
		Assert.Null(cube.GetComponent<Collider>());
		Assert.Null(cube.GetComponent<Rigidbody>());
	}

	[Theory]
	[InlineData(true, 45)]
	[InlineData(false, 90)]
	public void ACubeIsKeptWhenItIsTiltedOrTheGoalWasNotReached(bool reached, float angle)
	{
		GameObject bucket = Elephant();
		if (reached) bucket.SendMessage("OnTriggerEnter", goal);
		bucket.SendMessage("OnTriggerEnter", cube.GetComponent<Collider>());
		cube.transform.eulerAngles = new Vector3(0, 0, angle);

		Tap(new Vector2(10, 10));
		Frames(2);

		Assert.NotNull(cube.GetComponent<FixedJoint>());
		Assert.NotNull(cube.GetComponent<Rigidbody>());
		// The trunk is gone only when the goal was reached, whether or not the cube is kept.
		Assert.Equal(reached, trunk == null);
	}

	[Fact]
	public void ATriggerContactMovesTheTrunkToTheHook()
	{
		GameObject trunk = new GameObject("Trunk");
		trunk.transform.position = new Vector3(1, 1, 4);
		GameObject hook = new GameObject("Hook");
		hook.transform.position = new Vector3(3, 5, 0);
		GameObject spring = Build("Spring", o => Add<ElephantSpringController>(o, "_trunk", trunk, "_hook", hook));

		spring.SendMessage("OnTriggerEnter", new GameObject("Any").AddComponent<BoxCollider>());

		// The trunk takes the hook's x, sits 0.2 below its y (5 to 4.8) and keeps its own z of 4.
		Assert.Equal(new Vector3(3, 4.8f, 4), trunk.transform.position);
	}

	[Fact]
	public void WheelTracksSitOnTheFloorFollowTheWheelsAndEmitOnlyWhileTheCarMovesAlongX()
	{
		GameObject track = new GameObject("Track");
		track.AddComponent<ParticleSystem>();
		track.SetActive(false);
		GameObject floor = new GameObject("Floor");
		floor.transform.position = new Vector3(0, -1, 0);
		GameObject front = new GameObject("Front");
		front.transform.position = new Vector3(1, 0, 2);
		GameObject car = Build("Car", o =>
		{
			o.AddComponent<Rigidbody>();
			Add<WheelTracks>(o, "_track", track, "_floor", floor, "_wheels", new List<GameObject> { front });
		});
		Frames(1);
		List<GameObject> tracks = Private<Dictionary<GameObject, List<GameObject>>>(car.GetComponent<WheelTracks>(), "_wheelAndTracks")[front];
		// Tracks sit at the floor's y of -1 plus 0.27 and 0.31, at the wheel's x and the wheel's z
		// plus 0.5.
		Assert.Equal(new Vector3(1, -0.73f, 2.5f), tracks[0].transform.position);
		Assert.Equal(new Vector3(1, -0.69f, 2.5f), tracks[1].transform.position);
		Assert.Equal("Track", tracks[1].tag);
		Assert.False(tracks[0].GetComponent<ParticleSystem>().enableEmission);

		// The track follows the wheel's new x but stays on the floor; an x velocity of 0.5 turns
		// emission on, a purely vertical one turns it off.
		front.transform.position = new Vector3(4, 1, 2);
		car.rigidbody.velocity = new Vector3(0.5f, 0, 0);
		Frames(1);
		Assert.Equal(new Vector3(4, -0.73f, 2.5f), tracks[0].transform.position);
		Assert.True(tracks[1].GetComponent<ParticleSystem>().enableEmission);

		car.rigidbody.velocity = new Vector3(0, -3, 0);
		Frames(1);
		Assert.False(tracks[0].GetComponent<ParticleSystem>().enableEmission);
	}
}

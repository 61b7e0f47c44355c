// Plain stand-in of the Unity engine: orthographic cameras, colliders found by a ray along the view
// and rigidbodies whose velocity AddForce changes. There is no physics solver: nothing moves by itself.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Component
	{
		public bool orthographic;
		public float far = 1000;
		public float orthographicSize = 5;

		// The camera tagged "MainCamera".
		public static Camera main { get { return Host.Components<Camera>().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")); } }
		public static Camera mainCamera { get { return main; } }

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// The camera looks along +z; z of the point is the distance in front of it.
		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			float unit = 2 * orthographicSize / pixelHeight;
			Vector3 centre = transform.position;
			return new Vector3(centre.x + (point.x - pixelWidth / 2f) * unit, centre.y + (point.y - pixelHeight / 2f) * unit, centre.z + point.z);
		}

		public Ray ScreenPointToRay(Vector3 point)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(point.x, point.y, 0)), new Vector3(0, 0, 1));
		}
	}

	public static class Physics
	{
		// The nearest collider whose box the ray (along +z, as cameras cast it) crosses within distance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default(RaycastHit);
			float nearest = float.PositiveInfinity;
			foreach (Collider collider in Host.Components<Collider>())
			{
				Bounds box = collider.bounds;
				if (ray.origin.x < box.min.x || ray.origin.x > box.max.x || ray.origin.y < box.min.y || ray.origin.y > box.max.y || box.max.z < ray.origin.z)
					continue;
				float along = Mathf.Max(0, box.min.z - ray.origin.z);
				if (along <= distance && along < nearest)
				{
					nearest = along;
					hitInfo.collider = collider;
				}
			}
			return hitInfo.collider != null;
		}
	}

	public class Collider : Component
	{
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.rigidbody) return t.rigidbody;
				return null;
			}
		}

		// Its box is the renderer's bounds, else a unit box scaled by the object.
		internal Bounds bounds
		{
			get
			{
				Bounds shown = renderer ? renderer.bounds : default(Bounds);
				if (shown.size != Vector3.zero) return shown;
				Vector3 half = transform.lossyScale / 2;
				return new Bounds { min = transform.position - half, max = transform.position + half };
			}
		}
	}

	public class BoxCollider : Collider
	{
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public Vector3 centerOfMass;
		public bool isKinematic;

		// The velocity changes by force / mass over the frame's time step.
		public void AddForce(Vector3 force)
		{
			if (!isKinematic) velocity += force / mass * Time.deltaTime;
		}
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor;
	}

	public class FixedJoint : Joint
	{
	}

	public class ConfigurableJoint : Joint
	{
		public JointDrive xDrive;
		public JointDrive yDrive;
	}

	public struct JointDrive
	{
		public JointDriveMode mode;
		public float positionSpring;
		public float positionDamper;
		public float maximumForce;
	}

	public enum JointDriveMode { None, Position, Velocity, PositionAndVelocity }
}

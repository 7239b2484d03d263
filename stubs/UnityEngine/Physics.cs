// Stand-in for the Unity engine's UnityEngine.Physics raycasts (with Ray, RaycastHit and the colliders):
// rays are tested against the box colliders of the active objects of the scene, as axis-aligned boxes
// in world space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		private const int IgnoreRaycastLayer = 2;

		/// <summary>
		/// Every box hit, nearest first; objects on the "Ignore Raycast" layer are left out.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return Cast(ray, float.PositiveInfinity, ~(1 << IgnoreRaycastLayer)).ToArray();
		}

		/// <summary>
		/// Whether the ray hits a box within the distance on one of the layers of the mask.
		/// </summary>
		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			return Cast(ray, distance, layerMask).Count > 0;
		}

		private static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject gameObject in EngineLoop.ActiveSceneObjects())
			{
				if ((layerMask & (1 << gameObject.layer)) == 0)
				{
					continue;
				}
				foreach (Component component in gameObject._components)
				{
					BoxCollider box = component as BoxCollider;
					float distance;
					if ((object)box != null && box.enabled && Intersect(ray, box.bounds, out distance) && distance <= maxDistance)
					{
						hits.Add(new RaycastHit(box, ray.origin + ray.direction * distance, distance));
					}
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		private static bool Intersect(Ray ray, Bounds bounds, out float distance)
		{
			float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
			Vector3 min = bounds.min;
			Vector3 max = bounds.max;
			float[] low = { min.x, min.y, min.z };
			float[] high = { max.x, max.y, max.z };
			float near = 0f;
			float far = float.PositiveInfinity;
			distance = 0f;
			for (int axis = 0; axis < 3; axis++)
			{
				if (Math.Abs(direction[axis]) < 1e-8f)
				{
					if (origin[axis] < low[axis] || origin[axis] > high[axis])
					{
						return false;
					}
					continue;
				}
				float t1 = (low[axis] - origin[axis]) / direction[axis];
				float t2 = (high[axis] - origin[axis]) / direction[axis];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far)
				{
					return false;
				}
			}
			distance = near;
			return true;
		}
	}

	public struct Ray
	{
		private Vector3 _origin;
		private Vector3 _direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			_origin = origin;
			_direction = direction.normalized;
		}

		public Vector3 origin { get { return _origin; } set { _origin = value; } }
		public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }
	}

	public struct RaycastHit
	{
		private readonly Collider _collider;
		private readonly Vector3 _point;
		private readonly float _distance;

		internal RaycastHit(Collider collider, Vector3 point, float distance)
		{
			_collider = collider;
			_point = point;
			_distance = distance;
		}

		public Collider collider { get { return _collider; } }
		public Vector3 point { get { return _point; } }
		public float distance { get { return _distance; } }
	}

	public class Collider : Component
	{
		[SerializeField] private bool _enabled = true;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		/// <summary>
		/// The world-space box around the collider.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] private Vector3 _center = Vector3.zero;
		[SerializeField] private Vector3 _size = Vector3.one;

		public Vector3 center { get { return _center; } set { _center = value; } }
		public Vector3 size { get { return _size; } set { _size = value; } }

		/// <summary>
		/// Centre and size scaled by the transform's lossy scale; the rotation is not taken into account.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 size = Vector3.Scale(_size, scale);
				return new Bounds(transform.position + Vector3.Scale(_center, scale), new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
			}
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		[SerializeField] private Vector2 _center = Vector2.zero;
		[SerializeField] private Vector2 _size = Vector2.one;

		public Vector2 center { get { return _center; } set { _center = value; } }
		public Vector2 size { get { return _size; } set { _size = value; } }
	}
}

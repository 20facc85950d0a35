// Stand-in for the engine's Camera, Ray, RaycastHit, Physics, Collider, BoxCollider, Rigidbody and ForceMode:
// a plain orthographic camera looking along +z, and rays against axis-aligned boxes. Nothing is drawn or simulated.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// Half the view height in world units, the engine's default.
		const float OrthographicSize = 5f;

		public float depth { get; set; }

		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		// The first enabled camera tagged MainCamera, else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (!c.enabled || !c.gameObject.activeInHierarchy)
						continue;
					if (c.tag == "MainCamera")
						return c;
					if (first == null)
						first = c;
				}
				return first;
			}
		}

		float PixelsPerUnit => Screen.height / (2f * OrthographicSize);

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			float k = PixelsPerUnit;
			return new Vector3((position.x - cam.x) * k + Screen.width * 0.5f, (position.y - cam.y) * k + Screen.height * 0.5f, position.z - cam.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			float k = PixelsPerUnit;
			return new Vector3((position.x - Screen.width * 0.5f) / k + cam.x, (position.y - Screen.height * 0.5f) / k + cam.y, cam.z + position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
			return new Ray(p, Vector3.forward);
		}
	}

	public struct Ray
	{
		internal Vector3 origin;
		internal Vector3 direction;

		internal Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		internal Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct RaycastHit
	{
		internal Collider collider;
		internal float distance;

		public Vector3 point { get; internal set; }

		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		// Nearest hit over every collider in the scene.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c.gameObject.activeInHierarchy && c.Raycast(ray, out RaycastHit hit, Mathf.Infinity)
					&& (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}
	}

	public class Collider : Component
	{
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			if (!Intersect(ray, out float distance) || distance > maxDistance)
				return false;
			hitInfo.collider = this;
			hitInfo.distance = distance;
			hitInfo.point = ray.GetPoint(distance);
			return true;
		}

		internal virtual bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}

		// World scale from the local scales up the hierarchy (rotation ignored).
		internal Vector3 WorldScale()
		{
			Vector3 s = Vector3.one;
			for (Transform t = transform; t != null; t = t.parent)
				s = Vector3.Scale(s, t.localScale);
			return s;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;

		// Slab test against the box, centred on the transform and taken as axis-aligned in world space.
		internal override bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 c = transform.position;
			Vector3 s = Vector3.Scale(size, WorldScale());
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { c.x - Math.Abs(s.x) / 2f, c.y - Math.Abs(s.y) / 2f, c.z - Math.Abs(s.z) / 2f };
			float[] hi = { c.x + Math.Abs(s.x) / 2f, c.y + Math.Abs(s.y) / 2f, c.z + Math.Abs(s.z) / 2f };
			float tMin = 0f, tMax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i];
				float t2 = (hi[i] - o[i]) / d[i];
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
				if (tMin > tMax)
					return false;
			}
			distance = tMin;
			return true;
		}
	}

	public enum ForceMode
	{
		Impulse = 1
	}

	// Nothing is simulated, so forces move nothing.
	public class Rigidbody : Component
	{
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
		}
	}
}

// Stand-in for the Unity engine: colliders, rigidbodies, raycasts and trigger messages. No motion
// is simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
		/// <summary>The transform of the Rigidbody on the collider or an ancestor, else the collider's.</summary>
		public Transform transform
		{
			get
			{
				for (Transform t = collider.transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() != null) return t;
				return collider.transform;
			}
		}
	}

	public struct LayerMask
	{
		int mask;
		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Manip" };
		public static int NameToLayer(string name) => System.Array.IndexOf(names, name);
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Vector3 Center => Vector3.zero;
		internal virtual Vector3 Size => Vector3.one;
		internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;

		internal (Vector3 min, Vector3 max) WorldBounds()
		{
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = min * -1;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = Center + Vector3.Scale(Size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 p = transform.TransformPoint(corner);
				min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), System.Math.Min(min.z, p.z));
				max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), System.Math.Max(max.z, p.z));
			}
			return (min, max);
		}

		/// <summary>Distance along the ray to the box, or -1 when missed or when the ray starts inside.</summary>
		internal float Hit(Ray ray)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformVector(ray.direction);
			Vector3 lo = Center - Size * 0.5f, hi = Center + Size * 0.5f;
			float near = float.MinValue, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
			for (int i = 0; i < 3; i++)
			{
				if (System.Math.Abs(ds[i]) < 1e-9f)
				{
					if (os[i] < los[i] || os[i] > his[i]) return -1;
					continue;
				}
				float t1 = (los[i] - os[i]) / ds[i], t2 = (his[i] - os[i]) / ds[i];
				near = System.Math.Max(near, System.Math.Min(t1, t2));
				far = System.Math.Min(far, System.Math.Max(t1, t2));
			}
			return near <= far && near >= 0 ? near : -1;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 Center => center;
		internal override Vector3 Size => size;
	}

	/// <summary>Counts as a unit box of its object.</summary>
	public class MeshCollider : Collider { }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true, isKinematic;
		public float maxAngularVelocity = 7f;
		public void AddTorque(Vector3 torque) { AddAngular(torque * Time.deltaTime); }
		/// <summary>
		/// Torque here ignores the body's inertia in every mode and changes angularVelocity at
		/// once; Unity divides Force and Impulse torque by the inertia tensor and applies it at the
		/// next physics step.
		/// </summary>
		public void AddRelativeTorque(Vector3 torque, ForceMode mode)
		{
			Vector3 t = transform.rotation * torque;
			AddAngular(mode == ForceMode.VelocityChange || mode == ForceMode.Impulse ? t : t * Time.deltaTime);
		}
		void AddAngular(Vector3 v)
		{
			angularVelocity += v;
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
		}
	}

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			float best = maxDistance;
			foreach (Collider c in Host.components.OfType<Collider>().ToArray())
			{
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t = c.Hit(ray);
				if (t >= 0 && t <= best)
				{
					best = t;
					hit = new RaycastHit { collider = c, point = ray.GetPoint(t) };
				}
			}
			return hit.collider != null;
		}

		static bool HasBody(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t.GetComponent<Rigidbody>() != null) return true;
			return false;
		}

		internal static void RunTriggers()
		{
			Collider[] all = Host.components.OfType<Collider>().Where(c => c.Live).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			// Here a trigger can only touch a non-trigger collider with a Rigidbody on itself or
			// an ancestor, tested by axis-aligned world bounds; Unity needs a Rigidbody on either
			// side, also reports two triggers touching, and tests the real shapes.
			var bodies = all.Where(c => !c.isTrigger && HasBody(c)).Select(c => (c, c.WorldBounds())).ToArray();
			foreach (Collider trig in all.Where(c => c.isTrigger))
			{
				var a = trig.WorldBounds();
				foreach (var (other, b) in bodies)
				{
					if (a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z)
						now.Add((trig, other));
				}
			}
			foreach (var pair in now.Where(p => !touching.Contains(p)).ToArray()) Send(pair, "OnTriggerEnter");
			foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToArray()) Send(pair, "OnTriggerExit");
			touching = now;
		}

		static void Send((Collider trig, Collider other) pair, string message)
		{
			if (pair.trig.Live) pair.trig.SendMessage(message, pair.other, SendMessageOptions.DontRequireReceiver);
			if (pair.other.Live) pair.other.SendMessage(message, pair.trig, SendMessageOptions.DontRequireReceiver);
		}
	}
}

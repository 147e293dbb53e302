// Part of the engine stand-in for Unity (UnityEngine.BoxCollider): a box turned by the transform's rotation and scaled by its lossyScale.
using System;

namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;

		internal Vector3 worldCenter { get { return WorldCenter(center); } }
		internal Quaternion rotation { get { return transform.rotation; } }

		internal Vector3 halfSize
		{
			get
			{
				Vector3 h = Vector3.Scale(size, transform.lossyScale) * 0.5f;
				return new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
			}
		}

		// The box's own axes in world space
		internal Vector3[] axes
		{
			get
			{
				Quaternion q = rotation;
				return new Vector3[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward };
			}
		}

		/// <summary>
		/// This stub works the box out for a disabled collider or an inactive object as well,
		/// whereas Unity gives an empty bounds in those cases.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 h = halfSize;
				Vector3[] a = axes;
				Vector3 e = Vector3.zero;
				for (int i = 0; i < 3; i++)
				{
					float hi = Get(h, i);
					e += new Vector3(Math.Abs(a[i].x), Math.Abs(a[i].y), Math.Abs(a[i].z)) * hi;
				}
				return new Bounds(worldCenter, e * 2f);
			}
		}

		internal override float thickness { get { Vector3 h = halfSize; return Math.Min(h.x, Math.Min(h.y, h.z)); } }

		internal static float Get(Vector3 v, int i) { return i == 0 ? v.x : (i == 1 ? v.y : v.z); }

		internal Vector3 ToLocal(Vector3 p) { return Quaternion.Inverse(rotation) * (p - worldCenter); }

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 l = ToLocal(p), h = halfSize;
			l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
			return worldCenter + rotation * l;
		}

		internal override bool Cast(Vector3 origin, Vector3 dir, float radius, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = Vector3.zero;
			Vector3 o = ToLocal(origin), d = Quaternion.Inverse(rotation) * dir, h = halfSize;
			// slabs of the box grown by the radius
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float oi = Get(o, i), di = Get(d, i), e = Get(h, i) + radius;
				if (Math.Abs(di) < 1e-9f)
				{
					if (Math.Abs(oi) > e)
						return false;
					continue;
				}
				float t1 = (-e - oi) / di, t2 = (e - oi) / di;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > enter) { enter = t1; axis = i; }
				exit = Math.Min(exit, t2);
			}
			if (enter > exit || exit < 0f || Gap(origin) <= radius + 1e-4f)
				return false;
			enter = Math.Max(enter, 0f);
			Vector3 p = origin + dir * enter;
			if (axis >= 0 && Gap(p) <= radius + 1e-4f)
			{
				// a face is met first
				t = enter;
				Vector3 n = axis == 0 ? Vector3.right : (axis == 1 ? Vector3.up : Vector3.forward);
				normal = rotation * (Get(o + d * enter, axis) < 0f ? -n : n);
				return true;
			}
			// an edge or corner of the grown box: the gap along the path is convex, find where it first reaches the radius
			float lo = enter, hi = exit;
			for (int k = 0; k < 60; k++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				if (Gap(origin + dir * m1) < Gap(origin + dir * m2)) hi = m2; else lo = m1;
			}
			float closest = (lo + hi) * 0.5f;
			if (Gap(origin + dir * closest) > radius)
				return false;
			lo = enter;
			hi = closest;
			for (int k = 0; k < 60; k++)
			{
				float m = (lo + hi) * 0.5f;
				if (Gap(origin + dir * m) > radius) lo = m; else hi = m;
			}
			t = hi;
			p = origin + dir * t;
			normal = (p - ClosestPoint(p)).normalized;
			return true;
		}

		float Gap(Vector3 p) { return Vector3.Distance(p, ClosestPoint(p)); }
	}
}

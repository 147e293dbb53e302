// Part of the engine stand-in for Unity (UnityEngine.SphereCollider): radius scaled by the largest scale axis.
using System;

namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;

		internal Vector3 worldCenter { get { return WorldCenter(center); } }

		internal float worldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		public override Bounds bounds { get { float r = worldRadius; return new Bounds(worldCenter, new Vector3(r, r, r) * 2f); } }

		internal override float thickness { get { return worldRadius; } }

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 c = worldCenter, d = p - c;
			float r = worldRadius, m = d.magnitude;
			return m <= r ? p : c + d / m * r;
		}

		internal override bool Cast(Vector3 origin, Vector3 dir, float radius, out float t, out Vector3 normal)
		{
			Vector3 c = worldCenter, oc = origin - c;
			float r = worldRadius + radius;
			float b = Vector3.Dot(oc, dir), cc = oc.sqrMagnitude - r * r, disc = b * b - cc;
			t = 0f;
			normal = Vector3.zero;
			if (cc <= 0f || disc < 0f)
				return false;
			t = -b - (float)Math.Sqrt(disc);
			if (t < 0f)
				return false;
			normal = (origin + dir * t - c) / r;
			return true;
		}
	}
}

/*
 * Describes a plane by a point and a rotation whose forward, up and right axes give its normal and
 * in-plane axes.
 */
using UnityEngine;

namespace Telbevex.GeometryMath
{
	public struct Plane3d
	{
		public Vector3 position;
		public Vector3 normal;
		public Vector3 upAxis;
		public Vector3 rightAxis;

		public Plane3d(Vector3 position, Quaternion rotation)
		{
			this.position = position;
			normal = rotation * Vector3.forward;
			upAxis = rotation * Vector3.up;
			rightAxis = rotation * Vector3.right;
		}

		public Vector3 rayCast(Ray ray)
		{
			// t solves dot(origin + t·direction − position, normal) = 0, so the returned point
			// lies on the plane.
			float t = -Vector3.Dot(ray.origin - position, normal) / Vector3.Dot(ray.direction, normal);

			return ray.origin + ray.direction * t;
		}

		public Vector3 globalToLocal(Vector3 globalPosition)
		{
			Vector3 v = globalPosition - position;

			// Local x and y are distances along the right and up axes; z is the distance from the
			// plane along the normal.
			return new Vector3(Vector3.Dot(v, rightAxis), Vector3.Dot(v, upAxis), Vector3.Dot(v, normal));
		}
	}
}

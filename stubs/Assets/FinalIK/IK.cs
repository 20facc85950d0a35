// Stand-in for the Final IK kit's IK solver component. While enabled it turns the joints of its chain so
// the chain's end reaches for the target, after the frame's updates (LateUpdate) as the kit's solvers
// do: bones are the Servo3D joints from the root, then the end; each joint turns about its servo's axis
// within -90..90 degrees, a plain cyclic solve of a few passes a frame. Callers switch it on and off
// (enabled). It draws nothing.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
	public class IK : MonoBehaviour
	{
		const int PASSES = 8;

		public Transform target;
		public Transform[] bones;

		void LateUpdate()
		{
			Transform end = bones[bones.Length - 1];
			for (int pass = 0; pass < PASSES; pass++)
			{
				for (int i = bones.Length - 2; i >= 0; i--)
				{
					Servo3D joint = bones[i].GetComponent<Servo3D>();
					float turn = Direction(joint, target.position) - Direction(joint, end.position);
					turn -= turn > 180f ? 360f : turn < -180f ? -360f : 0f;
					joint.Angle = Mathf.Clamp(joint.Angle + (joint.reversePolarity ? -turn : turn), -90f, 90f);
				}
			}
		}

		// Where a point lies seen from the joint, in degrees about the joint's axis, in its parent's space
		// (a turn of the joint by that many degrees takes its children there).
		static float Direction(Servo3D joint, Vector3 point)
		{
			Transform t = joint.transform;
			Vector3 p = t.parent.InverseTransformPoint(point) - t.localPosition;
			switch (joint.axis)
			{
			case Servo3D.AXIS.X:
				return Degrees(p.z, p.y);
			case Servo3D.AXIS.Y:
				return Degrees(p.x, p.z);
			default:
				return Degrees(p.y, p.x);
			}
		}

		static float Degrees(float y, float x)
		{
			return (float)(Math.Atan2(y, x) * 180.0 / Math.PI);
		}
	}
}

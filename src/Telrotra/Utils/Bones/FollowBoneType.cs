using UnityEngine;

namespace Telrotra.Utils.Bones
{
	/// <summary>
	/// Keeps this object at the position and rotation of a bone, after the bone has moved each
	/// frame. When the bone is gone the object stays where it was last put.
	/// </summary>
	public class FollowBoneType : MonoBehaviour
	{
		private Transform bone;

		public void Initialize(BoneTypeLookup lookup, string boneTypeDescriptor)
		{
			bone = lookup.GetBone(boneTypeDescriptor);
			Follow();
		}

		protected void LateUpdate()
		{
			Follow();
		}

		private void Follow()
		{
			if (bone != null)
			{
				transform.SetPositionAndRotation(bone.position, bone.rotation);
			}
		}
	}
}

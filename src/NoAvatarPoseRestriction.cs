/*
 * Passes all three positions through unchanged, so avatars using it move exactly as the synced
 * data says.
 */
using UnityEngine;

namespace BeatSaber.AvatarCore
{
    public class NoAvatarPoseRestriction : IAvatarPoseRestriction
    {
        public void RestrictPose(Quaternion headRotation, Vector3 headPosition, Vector3 leftHandPosition, Vector3 rightHandPosition, out Vector3 newHeadPosition, out Vector3 newLeftHandPosition, out Vector3 newRightHandPosition)
        {
            newHeadPosition = headPosition;
            newLeftHandPosition = leftHandPosition;
            newRightHandPosition = rightHandPosition;
        }
    }
}

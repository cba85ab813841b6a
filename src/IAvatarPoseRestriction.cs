/*
 * Adjusts head and hand positions, using the head rotation, and returns the new positions through
 * out parameters.
 */
using UnityEngine;

namespace BeatSaber.AvatarCore
{
    public interface IAvatarPoseRestriction
    {
        void RestrictPose(Quaternion headRotation, Vector3 headPosition, Vector3 leftHandPosition, Vector3 rightHandPosition, out Vector3 newHeadPosition,
            out Vector3 newLeftHandPosition, out Vector3 newRightHandPosition);
    }
}

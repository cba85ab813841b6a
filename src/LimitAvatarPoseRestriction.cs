/*
 * Keeps avatar head and hand positions within the limits in the injected Parameters. The head may
 * first be moved to the origin on the floor plane; its horizontal distance from the origin is then
 * capped and its height clamped. Both hands follow that height change and are then limited around
 * a point offset from the head along its rotation. Rotations are never changed.
 */
using UnityEngine;
using Zenject;

namespace BeatSaber.AvatarCore
{
    public class LimitAvatarPoseRestriction : IAvatarPoseRestriction
    {
        public void RestrictPose(
            Quaternion headRotation,
            Vector3 headPosition,
            Vector3 leftHandPosition,
            Vector3 rightHandPosition,
            out Vector3 newHeadPosition,
            out Vector3 newLeftHandPosition,
            out Vector3 newRightHandPosition
        )
        {
            // With forceHeadPosition set, this offset cancels the head's x and z, and it is added
            // to both hands below so they keep their place relative to the head.
            var forcedOffset = _parameters.forceHeadPosition ? new Vector3(-headPosition.x, 0, -headPosition.z) : Vector3.zero;
            headPosition += forcedOffset;

            var headPositionFlat = new Vector2(headPosition.x, headPosition.z);
            var headSqDistanceFromCenter = headPositionFlat.sqrMagnitude;
            // Example with the default limit of 4: a head at x 3, z 0 has square distance 9, is
            // scaled by the square root of 4/9, and lands at x 2.
            if (headSqDistanceFromCenter > _parameters.maxHeadSquareDistanceFromCenter)
            {
                Vector2 newHeadPosition2D = headPositionFlat * Mathf.Sqrt(_parameters.maxHeadSquareDistanceFromCenter / headSqDistanceFromCenter);
                headPosition = new Vector3(newHeadPosition2D.x, headPosition.y, newHeadPosition2D.y);
            }
            
            var newHeadBodyYPos = Mathf.Clamp(headPosition.y, _parameters.minHeadYPos, _parameters.maxHeadYPos);
            var headBodyYOffset = newHeadBodyYPos - headPosition.y;
            headPosition.y = newHeadBodyYPos;
            newHeadPosition = headPosition;
            var headCenter = headPosition + headRotation * _parameters.centerHeadOffset;

            // Hands move with the height clamp; for example, a head at 0.5 raised to the 0.75
            // minimum lifts both hands by 0.25.
            leftHandPosition.y += headBodyYOffset;
            rightHandPosition.y += headBodyYOffset;

            newLeftHandPosition = LimitHandPositionRelativeToHead(leftHandPosition + forcedOffset, headCenter);
            newRightHandPosition = LimitHandPositionRelativeToHead(rightHandPosition + forcedOffset, headCenter);
        }

        private Vector3 LimitHandPositionRelativeToHead(Vector3 handPosition, Vector3 headCenter)
        {
            var relative = handPosition - headCenter;
            if (relative.sqrMagnitude == 0f)
            {
                return handPosition;
            }
            var flatHandPosition = new Vector2(relative.x, relative.z);
            var handSqDistanceFromHeadOrigin = flatHandPosition.sqrMagnitude;
            // Scales the flat offset in to the maximum or out to the minimum, and skips a zero
            // flat distance to avoid dividing by zero; for example, square distance 4 against the
            // limit 2 scales by about 0.707.
            if (handSqDistanceFromHeadOrigin > _parameters.maxHandXZSquareDistanceFromHeadCenter)
            {
                flatHandPosition *= Mathf.Sqrt(_parameters.maxHandXZSquareDistanceFromHeadCenter / handSqDistanceFromHeadOrigin);
            }
            else if (handSqDistanceFromHeadOrigin < _parameters.minHandXZSquareDistanceFromHeadCenter && handSqDistanceFromHeadOrigin > 0f)
            {
                flatHandPosition *= Mathf.Sqrt(_parameters.minHandXZSquareDistanceFromHeadCenter / handSqDistanceFromHeadOrigin);
            }

            // The vertical distance keeps its sign but its size is clamped; Mathf.Sign gives 1 for
            // 0, so a hand level with the center is pushed 0.01 above it.
            float newHandY = Mathf.Sign(relative.y) * Mathf.Clamp(Mathf.Abs(relative.y), _parameters.minHandYDistanceFromHeadCenter, _parameters.maxHandYDistanceFromHeadCenter);
            return headCenter + new Vector3(flatHandPosition.x, newHandY, flatHandPosition.y);
        }

        [Inject]
        private readonly Parameters _parameters;

        public class Parameters
        {
            public bool forceHeadPosition;
            public float maxHeadSquareDistanceFromCenter = 2f * 2f;
            public float minHeadYPos = 0.75f;
            public float maxHeadYPos = 2.5f;
            public float minHandXZSquareDistanceFromHeadCenter = 0.01f;
            public float maxHandXZSquareDistanceFromHeadCenter = 2f;
            public float minHandYDistanceFromHeadCenter = 0.01f;
            public float maxHandYDistanceFromHeadCenter = 1f;
            public Vector3 centerHeadOffset = new Vector3(0f, 0.05f, -0.1f);
        }
    }
}

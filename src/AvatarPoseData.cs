/*
 * Immutable snapshot of head, left hand and right hand poses, delivered to avatars through the
 * pose provider's currentPose and change event.
 */
using UnityEngine;

namespace BeatSaber.AvatarCore {
    public readonly struct AvatarPoseData {
        public readonly Pose headPose;
        public readonly Pose leftHandPose;
        public readonly Pose rightHandPose;

        public AvatarPoseData(Pose headPose, Pose leftHandPose, Pose rightHandPose) {
            this.headPose = headPose;
            this.leftHandPose = leftHandPose;
            this.rightHandPose = rightHandPose;
        }
    }
}

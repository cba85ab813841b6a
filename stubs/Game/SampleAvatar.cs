// Stand-in for an avatar package's avatar: it keeps what it last received.
using BeatSaber.AvatarCore;
using UnityEngine;

namespace Game {
    public class SampleAvatar : Avatar {
        public AvatarPoseData pose { get; private set; }
        public MultiplayerAvatarsData visualData { get; private set; }
        public OptionalAvatarData optionalData { get; private set; }
        public long optionalDataPlaybackDelayMs { get; private set; }
        public Color lightColor { get; private set; }

        public override Vector3 bodyCenterWorldPosition => transform.position;

        public override void SetLightColor(Color lightColor) {
            this.lightColor = lightColor;
        }

        protected override void UpdateAvatarFromPose(AvatarPoseData currentPose) {
            pose = currentPose;
        }

        protected override void UpdateAvatarFromVisualData(MultiplayerAvatarsData visualData) {
            this.visualData = visualData;
        }

        protected override void UpdateAvatarFromOptionalData(OptionalAvatarData data, long playbackDelayMs) {
            optionalData = data;
            optionalDataPlaybackDelayMs = playbackDelayMs;
        }
    }
}

/*
 * Base component for a displayed avatar that is driven by three data providers: pose, visual data
 * and optional data. Each Set*Provider call moves the avatar's event subscription from the old
 * provider to the new one and then pushes that provider's current value at once. The avatar
 * therefore matches the current state without waiting for the next change. Subclasses implement
 * the update methods, and OnDestroy removes whatever subscriptions are still held.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BeatSaber.AvatarCore {
    public abstract class Avatar : MonoBehaviour {
        public abstract Vector3 bodyCenterWorldPosition { get; }

        public abstract void SetLightColor(Color lightColor);

        protected IAvatarVisualDataProvider visualDataProvider;
        protected IAvatarPoseDataProvider poseDataProvider;
        protected IOptionalAvatarDataProvider optionalDataProvider;

        /// <summary>
        /// The provider must be non-null; it is dereferenced right after assignment to subscribe
        /// and to read currentPose.
        /// </summary>
        public void SetPoseDataProvider(IAvatarPoseDataProvider poseDataProvider) {
            if (this.poseDataProvider != null) {
                this.poseDataProvider.poseDidChangeEvent -= UpdateAvatarFromPose;
            }

            this.poseDataProvider = poseDataProvider;

            this.poseDataProvider.poseDidChangeEvent += UpdateAvatarFromPose;
            UpdateAvatarFromPose(poseDataProvider.currentPose);
        }

        public void SetVisualDataProvider(IAvatarVisualDataProvider visualDataProvider) {
            if (this.visualDataProvider != null) {
                this.visualDataProvider.visualDataDidChangeEvent -= UpdateAvatarFromVisualData;
            }

            this.visualDataProvider = visualDataProvider;

            this.visualDataProvider.visualDataDidChangeEvent += UpdateAvatarFromVisualData;
            UpdateAvatarFromVisualData(visualDataProvider.avatarsData);
        }

        public void SetOptionalDataProvider(IOptionalAvatarDataProvider optionalDataProvider) {
            if (this.optionalDataProvider != null) {
                this.optionalDataProvider.dataDidChangeEvent -= UpdateAvatarFromOptionalData;
            }

            this.optionalDataProvider = optionalDataProvider;

            this.optionalDataProvider.dataDidChangeEvent += UpdateAvatarFromOptionalData;
            // The initial push goes through the list overload because currentData holds one entry
            // per key, while change events deliver single entries.
            UpdateAvatarFromOptionalDataList(optionalDataProvider.currentData);
        }

        protected void OnDestroy() {
            if (poseDataProvider != null) {
                poseDataProvider.poseDidChangeEvent -= UpdateAvatarFromPose;
            }

            if (visualDataProvider != null) {
                visualDataProvider.visualDataDidChangeEvent -= UpdateAvatarFromVisualData;
            }

            if (optionalDataProvider != null) {
                optionalDataProvider.dataDidChangeEvent -= UpdateAvatarFromOptionalData;
            }
        }

        protected abstract void UpdateAvatarFromPose(AvatarPoseData currentPose);

        protected abstract void UpdateAvatarFromVisualData(MultiplayerAvatarsData visualData);

        /// <summary>
        /// A null dictionary means there is nothing to apply; otherwise every value is forwarded in
        /// the dictionary's enumeration order and the keys are ignored.
        /// </summary>
        private void UpdateAvatarFromOptionalDataList(Dictionary<uint, OptionalAvatarData> optionalData) {
            if (optionalData == null) {
                return;
            }

            foreach (KeyValuePair<uint, OptionalAvatarData> pair in optionalData) {
                UpdateAvatarFromOptionalData(pair.Value);
            }
        }

        /// <summary>
        /// Event handler for single entries; it reads playbackDelayMs at call time, so the delay
        /// always comes from the currently assigned provider.
        /// </summary>
        private void UpdateAvatarFromOptionalData(OptionalAvatarData data) {
            UpdateAvatarFromOptionalData(data, optionalDataProvider.playbackDelayMs);
        }

        protected abstract void UpdateAvatarFromOptionalData(OptionalAvatarData data, long playbackDelayMs);
    }
}

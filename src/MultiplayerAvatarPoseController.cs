/*
 * Drives a remote player's avatar transforms from network sync state each frame. The connected
 * player is set through the property or by optional injection, and without one the component
 * disables itself in Start. Update reads the head and controller poses at the player's offset sync
 * time and restricts the positions through the injected pose restriction. It then writes local
 * positions and rotations to the two hand transforms and the head transform, and raises
 * didUpdatePoseEvent with the restricted head position.
 */
using System;
using UnityEngine;
using Zenject;

namespace BeatSaber.AvatarCore
{
    public class MultiplayerAvatarPoseController : MonoBehaviour
    {
        public Transform leftHandTransform
        {
            get { return this._leftSaberTransform; }
        }

        public Transform rightHandTransform
        {
            get { return this._rightSaberTransform; }
        }

        /// <summary>
        /// This property is write-only; assigning it after Start does not re-enable a component
        /// that Start disabled.
        /// </summary>
        public IBeatSaberConnectedPlayer connectedPlayer
        {
            set { this._connectedPlayer = value; }
        }

        public event Action<Vector3> didUpdatePoseEvent;

        protected void Start()
        {
            if (this._connectedPlayer == null)
            {
                Debug.LogWarning("MultiplayerAvatarPoseController has no connected player, disabling");
                this.enabled = false;
            }
        }

        protected void Update()
        {
            // Also guards frames after the player has been set back to null through the setter.
            if (this._connectedPlayer == null)
            {
                return;
            }

            var syncStateForPlayer = this._nodePoseSyncStateManager.GetSyncStateForPlayer(this._connectedPlayer);
            // With no sync state for this player yet, the transforms are left where they are.
            if (syncStateForPlayer == null)
            {
                return;
            }

            var headPose = syncStateForPlayer.GetState(NodePoseSyncState.NodePose.Head, this._connectedPlayer.offsetSyncTime);
            var leftHandPose = syncStateForPlayer.GetState(NodePoseSyncState.NodePose.LeftController, this._connectedPlayer.offsetSyncTime);
            var rightHandPose = syncStateForPlayer.GetState(NodePoseSyncState.NodePose.RightController, this._connectedPlayer.offsetSyncTime);

            Vector3 headPosition = headPose.position;
            Quaternion headRotation = headPose.rotation;
            Vector3 leftHandPosition = leftHandPose.position;
            Quaternion leftHandRotation = leftHandPose.rotation;
            Vector3 rightHandPosition = rightHandPose.position;
            Quaternion rightHandRotation = rightHandPose.rotation;

            this._avatarPoseRestriction.RestrictPose(headRotation, headPosition, leftHandPosition, rightHandPosition,
                out headPosition, out leftHandPosition, out rightHandPosition);

            // The values are set as local, so they are relative to each transform's parent.
            this._leftSaberTransform.SetLocalPositionAndRotation(leftHandPosition, leftHandRotation);
            this._rightSaberTransform.SetLocalPositionAndRotation(rightHandPosition, rightHandRotation);
            this._headTransform.SetLocalPositionAndRotation(headPosition, headRotation);

            this.didUpdatePoseEvent?.Invoke(headPosition);
        }

        [SerializeField]
        protected Transform _leftSaberTransform;

        [SerializeField]
        protected Transform _rightSaberTransform;

        [SerializeField]
        protected Transform _headTransform;

        [Inject]
        private readonly INodePoseSyncStateManager _nodePoseSyncStateManager;

        [Inject]
        private readonly IAvatarPoseRestriction _avatarPoseRestriction;

        [InjectOptional]
        private IBeatSaberConnectedPlayer _connectedPlayer;
    }
}

/*
 * Provides a remote player's avatar pose by polling network sync state on every tick. Each Tick
 * reads the head and both controller poses at the player's offset sync time and passes the
 * positions through the pose restriction from the constructor. It then rebuilds currentPose from
 * the restricted positions and the untouched rotations, and raises poseDidChangeEvent. Until sync
 * state for the player exists, currentPose keeps its default value.
 */
using System;
using UnityEngine;
using Zenject;

namespace BeatSaber.AvatarCore
{
    public class ConnectedPlayerAvatarPoseDataProvider : IAvatarPoseDataProvider, ITickable
    {
        public AvatarPoseData currentPose
        {
            get
            {
                return _currentPose;
            }
        }

        public event Action<AvatarPoseData> poseDidChangeEvent;

        public ConnectedPlayerAvatarPoseDataProvider(IBeatSaberConnectedPlayer connectedPlayer, INodePoseSyncStateManager nodePoseSyncStateManager, IAvatarPoseRestriction avatarPoseRestriction)
        {
            _connectedPlayer = connectedPlayer;
            _nodePoseSyncStateManager = nodePoseSyncStateManager;
            _avatarPoseRestriction = avatarPoseRestriction;
        }

        public void Tick()
        {
            var syncStateForPlayer = _nodePoseSyncStateManager.GetSyncStateForPlayer(_connectedPlayer);
            // With no sync state for this player yet, the tick is skipped: the previous pose stays
            // and no event is raised.
            if (syncStateForPlayer == null)
            {
                return;
            }
            
            var headPose = syncStateForPlayer.GetState(NodePoseSyncState.NodePose.Head, _connectedPlayer.offsetSyncTime);
            var leftHandPose = syncStateForPlayer.GetState(NodePoseSyncState.NodePose.LeftController, _connectedPlayer.offsetSyncTime);
            var rightHandPose = syncStateForPlayer.GetState(NodePoseSyncState.NodePose.RightController, _connectedPlayer.offsetSyncTime);

            Vector3 headPosition = headPose.position;
            Quaternion headRotation = headPose.rotation;
            Vector3 leftHandPosition = leftHandPose.position;
            Quaternion leftHandRotation = leftHandPose.rotation;
            Vector3 rightHandPosition = rightHandPose.position;
            Quaternion rightHandRotation = rightHandPose.rotation;
            // Only positions are restricted; the head rotation is passed in for the restriction to
            // use, and all three rotations are kept as received.
            _avatarPoseRestriction.RestrictPose(headRotation, headPosition, leftHandPosition, rightHandPosition,
                out headPosition, out leftHandPosition, out rightHandPosition);
            _currentPose = new AvatarPoseData(new Pose(headPosition, headRotation), new Pose(leftHandPosition, leftHandRotation), new Pose(rightHandPosition, rightHandRotation));
            
            poseDidChangeEvent?.Invoke(_currentPose);
        }

        private readonly IBeatSaberConnectedPlayer _connectedPlayer;
        private readonly INodePoseSyncStateManager _nodePoseSyncStateManager;
        private readonly IAvatarPoseRestriction _avatarPoseRestriction;
        private AvatarPoseData _currentPose;
    }
}

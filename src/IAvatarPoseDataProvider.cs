/*
 * Exposes an avatar's latest pose and an event raised when it updates.
 */
using System;

namespace BeatSaber.AvatarCore
{
    public interface IAvatarPoseDataProvider
    {
        AvatarPoseData currentPose { get; }
        
        event Action<AvatarPoseData> poseDidChangeEvent;
    }
}

/*
 * Exposes avatar visual data, whether it is resolved yet, and a change event.
 */
using System;

namespace BeatSaber.AvatarCore
{
    public interface IAvatarVisualDataProvider
    {
        MultiplayerAvatarsData avatarsData { get; }
        bool isVisualDataResolved { get; }
        
        event Action<MultiplayerAvatarsData> visualDataDidChangeEvent;
    }
}

/*
 * Supplies fixed avatar visual data given at construction and always reports it as resolved. The
 * change event accessors discard handlers, so subscribers are never called.
 */
using System;

namespace BeatSaber.AvatarCore
{
    public class StaticAvatarVisualDataProvider : IAvatarVisualDataProvider
    {
        public MultiplayerAvatarsData avatarsData
        {
            get { return _avatarsData; }
        }

        public bool isVisualDataResolved
        {
            get { return true; }
        }

        public event Action<MultiplayerAvatarsData> visualDataDidChangeEvent
        {
            add {}
            remove {}
        }
        
        public StaticAvatarVisualDataProvider(MultiplayerAvatarsData avatarsData)
        {
            _avatarsData = avatarsData;
        }

        private readonly MultiplayerAvatarsData _avatarsData;
    }
}

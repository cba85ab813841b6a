/*
 * Exposes optional avatar data keyed by type, a playback delay in milliseconds, a change event and
 * a display context setter.
 */
using System;
using System.Collections.Generic;

namespace BeatSaber.AvatarCore
{
    public interface IOptionalAvatarDataProvider
    {
        Dictionary<uint, OptionalAvatarData> currentData { get; }
        long playbackDelayMs { get; }

        event Action<OptionalAvatarData> dataDidChangeEvent;

        void SetDisplayContext(AvatarDisplayContext avatarDisplayContext);
    }
}

// Stand-in for an avatar package's optional data: it raises the data set on it.
using System;
using System.Collections.Generic;
using BeatSaber.AvatarCore;

namespace Game {
    public class SampleOptionalAvatarDataProvider : IOptionalAvatarDataProvider {
        public event Action<OptionalAvatarData> dataDidChangeEvent;

        public Dictionary<uint, OptionalAvatarData> currentData { get; } = new Dictionary<uint, OptionalAvatarData>();
        public long playbackDelayMs => 0;
        public AvatarDisplayContext displayContext { get; private set; }

        public void SetDisplayContext(AvatarDisplayContext avatarDisplayContext) {
            displayContext = avatarDisplayContext;
        }

        public void SetData(OptionalAvatarData data) {
            currentData[data.dataType] = data;
            dataDidChangeEvent?.Invoke(data);
        }
    }
}

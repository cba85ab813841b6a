using System.Collections.Generic;

/// <summary>
/// A player's avatar data for each of their avatar systems, in the order they are to be tried, and
/// the optional data types the player supports. The default, for a player with no data yet, has no
/// avatars.
/// </summary>
public readonly struct MultiplayerAvatarsData {
    public readonly List<MultiplayerAvatarData> multiplayerAvatarsData;
    public readonly IReadOnlyCollection<uint> supportedOptionalAvatarDataTypes;

    public bool hasAvatars => multiplayerAvatarsData != null && multiplayerAvatarsData.Count > 0;

    public MultiplayerAvatarsData(List<MultiplayerAvatarData> multiplayerAvatarsData, IReadOnlyCollection<uint> supportedOptionalAvatarDataTypes) {
        this.multiplayerAvatarsData = multiplayerAvatarsData;
        this.supportedOptionalAvatarDataTypes = supportedOptionalAvatarDataTypes;
    }
}

/// <summary>
/// One avatar system's data for a player, keyed by the system's identifier hash.
/// </summary>
public readonly struct MultiplayerAvatarData {
    public readonly uint avatarTypeIdentifierHash;

    public MultiplayerAvatarData(uint avatarTypeIdentifierHash) {
        this.avatarTypeIdentifierHash = avatarTypeIdentifierHash;
    }
}

/// <summary>
/// A connected player that exposes only whether it is the local one.
/// </summary>
public interface IConnectedPlayer {
    bool isMe { get; }
}

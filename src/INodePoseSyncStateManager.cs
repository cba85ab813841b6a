public interface INodePoseSyncStateManager {
    /// <summary>
    /// Null while nothing is known of the player's poses.
    /// </summary>
    NodePoseSyncState GetSyncStateForPlayer(IConnectedPlayer player);
}

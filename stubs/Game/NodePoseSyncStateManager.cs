// Stand-in for the game's pose sync: one NodePoseSyncState for each player that has one.
using System.Collections.Generic;

namespace Game {
    public class NodePoseSyncStateManager : INodePoseSyncStateManager {
        private readonly Dictionary<IConnectedPlayer, NodePoseSyncState> _syncStates = new Dictionary<IConnectedPlayer, NodePoseSyncState>();

        public NodePoseSyncState AddPlayer(IConnectedPlayer player) {
            return _syncStates[player] = new NodePoseSyncState();
        }

        public NodePoseSyncState GetSyncStateForPlayer(IConnectedPlayer player) {
            return _syncStates.TryGetValue(player, out NodePoseSyncState syncState) ? syncState : null;
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timed poses of one player's tracked nodes, kept in time order.
/// </summary>
public class NodePoseSyncState {
    public enum NodePose {
        Head,
        LeftController,
        RightController
    }

    private readonly List<KeyValuePair<long, Pose>>[] _states = { new List<KeyValuePair<long, Pose>>(), new List<KeyValuePair<long, Pose>>(), new List<KeyValuePair<long, Pose>>() };

    public void SetState(NodePose node, long time, Pose pose) {
        List<KeyValuePair<long, Pose>> states = _states[(int)node];
        states.Insert(states.FindLastIndex(state => state.Key <= time) + 1, new KeyValuePair<long, Pose>(time, pose));
    }

    /// <summary>
    /// The newest pose of the node not later than time, the oldest where all are later, or the
    /// default when there is none.
    /// </summary>
    public Pose GetState(NodePose node, long time) {
        List<KeyValuePair<long, Pose>> states = _states[(int)node];
        if (states.Count == 0) {
            return default;
        }
        return states[Math.Max(states.FindLastIndex(state => state.Key <= time), 0)].Value;
    }
}

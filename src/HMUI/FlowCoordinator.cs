/*
 * Abstract base for flow coordinators, adding nothing to MonoBehaviour here.
 */
using UnityEngine;

namespace HMUI {
    public abstract class FlowCoordinator : MonoBehaviour {
    }
}

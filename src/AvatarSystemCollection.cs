/*
 * Registry of avatar systems keyed by the hash of their type identifier. The constructor registers
 * each bound system once, merges their optional data types, picks the fallback system and builds
 * two lists sorted by selection order. Lookups by metadata, identifier, string or hash all end in
 * the hash lookup, which returns the fallback system on a miss. Change events from every
 * registered system are re-raised as one avatarDidChangeEvent.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using UnityEngine;

namespace BeatSaber.AvatarCore {
    public class AvatarSystemCollection {
        public event Action avatarDidChangeEvent;
        public IReadOnlyList<IAvatarSystemMetadata> selectableAvatarSystems => _availableUserSelectableAvatarSystems;
        internal IReadOnlyList<IAvatarSystemMetadata> availableAvatarSystems => _availableAvatarSystemList;

        public IReadOnlyCollection<uint> supportedOptionalAvatarDataType => _supportedOptionalAvatarDataTypes;

        private readonly Dictionary<uint, IAvatarSystem> _availableAvatarSystems;
        private readonly List<IAvatarSystem> _availableUserSelectableAvatarSystems;
        private readonly IReadOnlyCollection<uint> _supportedOptionalAvatarDataTypes;
        private readonly IAvatarSystem _fallbackAvatarSystem;
        private readonly IReadOnlyList<IAvatarSystem> _availableAvatarSystemList;

        public AvatarSystemCollection(List<IAvatarSystem> boundAvatarSystems) {
            _availableAvatarSystems = new Dictionary<uint, IAvatarSystem>();
            _availableUserSelectableAvatarSystems = new List<IAvatarSystem>();
            HashSet<uint> optionalAvatarDataTypes = new HashSet<uint>();
            
            foreach (IAvatarSystem system in boundAvatarSystems) {
                // The first system with a given hash wins; a later duplicate is logged and skipped
                // entirely, so it is not subscribed, adds no optional data types and is never
                // selectable.
                if (!_availableAvatarSystems.TryAdd(system.typeIdentifier.hash, system)) {
                    Debug.LogError($"Unable to register avatar system, system with type id \"{system.typeIdentifier.value}\" is already registered");
                    continue;
                }

                system.avatarDidChangeEvent += HandleAvatarDidChange;

                foreach (uint optionalAvatarDataType in system.supportedOptionalAvatarDataTypes) {
                    optionalAvatarDataTypes.Add(optionalAvatarDataType);
                }
                
                if (system.isFallbackSystem) {
                    // Among fallback systems the lowest selectionSortOrder wins, and the strict
                    // comparison keeps the earlier one on a tie. For example, fallback orders 5,
                    // then 2, then 2 select the first system with order 2.
                    if (_fallbackAvatarSystem == null || _fallbackAvatarSystem.selectionSortOrder > system.selectionSortOrder) {
                        _fallbackAvatarSystem = system;
                    }
                }

                if (system.selectableByUser) {
                    _availableUserSelectableAvatarSystems.Add(system);
                }
            }

            _supportedOptionalAvatarDataTypes = optionalAvatarDataTypes;
            // List.Sort is not stable, so systems with equal selectionSortOrder have no guaranteed
            // relative order.
            _availableUserSelectableAvatarSystems.Sort(AvatarSystemBySelectionSortOrder);

            List<IAvatarSystem> availableAvatarSystemList = _availableAvatarSystems.Values.ToList();
            availableAvatarSystemList.Sort(AvatarSystemBySelectionSortOrder);
            _availableAvatarSystemList = availableAvatarSystemList;
        }

        private static int AvatarSystemBySelectionSortOrder(IAvatarSystem system1, IAvatarSystem system2) {
            return system1.selectionSortOrder.CompareTo(system2.selectionSortOrder);
        }

        private void HandleAvatarDidChange() {
            avatarDidChangeEvent?.Invoke();
        }

        public Task<bool> anyAvatarCreated =>
            AsyncHelper.AnyTaskTrueNonAlloc(_availableAvatarSystemList.Select(avatarSystem => avatarSystem.avatarCreated).ToList());

        public bool HasAvatarSystem(uint avatarTypeIdentifierHash) {
            return _availableAvatarSystems.ContainsKey(avatarTypeIdentifierHash);
        }

        /// <summary>
        /// With systems A, B and C ordered 0, 1 and 2 and C selected, the result is ordered C, A,
        /// B. An unknown identifier selects the fallback system instead. All requests run
        /// concurrently and Task.WhenAll keeps list order, but a failure in any request fails the
        /// whole call.
        /// </summary>
        public async Task<MultiplayerAvatarsData> GetMultiplayerAvatarsData(string selectedAvatarTypeIdentifier) {
            var selectedAvatarSystem = GetAvatarSystem(selectedAvatarTypeIdentifier);

            List<Task<MultiplayerAvatarData>> taskList = new List<Task<MultiplayerAvatarData>>(_availableAvatarSystemList.Count);

            // Ensure selected avatar will be first in list
            if (selectedAvatarSystem != null) {
                taskList.Add(selectedAvatarSystem.GetMultiplayerAvatarsData());
            }

            foreach (IAvatarSystem availableAvatarSystem in _availableAvatarSystemList) {
                if (availableAvatarSystem != selectedAvatarSystem) {
                    taskList.Add(availableAvatarSystem.GetMultiplayerAvatarsData());
                }
            }

            MultiplayerAvatarData[] avatarsData = await Task.WhenAll(taskList);
            return new MultiplayerAvatarsData(avatarsData.ToList(), supportedOptionalAvatarDataType);
        }

        public IOptionalAvatarDataProvider GetMultiplayerAvatarOptionalDataProvider(string selectedAvatarTypeIdentifier) {
            // Resolves through the fallback like the other lookups, so null comes back when
            // neither a matching system nor a fallback exists, or when the system itself returns
            // null.
            return GetAvatarSystem(selectedAvatarTypeIdentifier)?.GetMultiplayerAvatarOptionalDataProvider();
        }

        public async Task CreateDefaultAvatarsForAvatarSystemsWithoutUserCreatedAvatarAsync() {
            try {
                // Systems are processed one at a time in sort order; the first exception is logged
                // and the remaining systems are skipped.
                foreach (var avatarSystem in _availableUserSelectableAvatarSystems) {
                    await avatarSystem.CreateDefaultAvatarIfUserCreatedAvatarDoesNotExist();
                }
            }
            catch (Exception e) {
                Debug.LogException(e);
            }
        }

        public IAvatarSystem GetAvatarSystem(IAvatarSystemMetadata avatarSystemMetadata) {
            return GetAvatarSystem(avatarSystemMetadata.typeIdentifier.hash);
        }

        public IAvatarSystem GetAvatarSystem(AvatarSystemIdentifier avatarSystemIdentifier) {
            return GetAvatarSystem(avatarSystemIdentifier.hash);
        }

        public IAvatarSystem GetAvatarSystem(string avatarTypeIdentifier) {
            // A null identifier is looked up as hash 0, which returns the fallback unless some
            // system's identifier hashes to 0.
            return GetAvatarSystem(avatarTypeIdentifier == null ? 0 : AvatarSystemIdentifier.HashAvatarSystemTypeIdentifier(avatarTypeIdentifier));
        }

        public IAvatarSystem GetAvatarSystem(uint avatarTypeIdentifierHash) {
            if (_availableAvatarSystems.TryGetValue(avatarTypeIdentifierHash, out IAvatarSystem system)) {
                return system;
            }
            else {
                // A miss returns the fallback, which is null when none was registered, and the
                // warning is logged on each such miss.
                if (_fallbackAvatarSystem == null) {
                    Debug.LogWarning($"Unable to find avatar system that supports type with hashed id \"{avatarTypeIdentifierHash}\", " +
                        "no fallback system was registered, this might be expected in lightweight dev environment or tests, but should be considered as severe error if this message appears in production");
                }

                return _fallbackAvatarSystem;
            }
        }
    }
}

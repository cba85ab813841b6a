/*
 * Checks how AvatarSystemCollection indexes a list of avatar systems: lookup by id string, hash,
 * identifier or metadata, the choice of fallback for unknown ids, skipping of duplicate hashes,
 * sorting of the selectable systems, the union of optional data types, the order of the
 * multiplayer avatars data, and default avatars created one after another. Every test builds
 * systems through the System helper and wraps them with Collection, so argument order is
 * registration order, which several tests rely on. Console output is captured with Host.Log and
 * matched by fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BeatSaber.AvatarCore;
using Game;
using Xunit;

namespace AvatarCore.Tests {
    public class AvatarSystemCollectionTests {
        /// <summary>
        /// Reorders the arguments into the order the SampleAvatarSystem constructor takes, where
        /// selectable comes before sortOrder; the trailing types become the system's optional
        /// avatar data types, and the three names are catalog keys for the avatar, selection view
        /// and editor prefabs.
        /// </summary>
        private static SampleAvatarSystem System(string id, bool fallback = false, int sortOrder = 0, bool selectable = true, params uint[] types) {
            return new SampleAvatarSystem(id, fallback, selectable, sortOrder, types, "SampleAvatar", "SampleSelectionView", "SampleAvatarEditor");
        }

        private static AvatarSystemCollection Collection(params IAvatarSystem[] systems) {
            return new AvatarSystemCollection(systems.ToList());
        }

        /// <summary>
        /// Gives the hash the collection keys on, so a test can query by hash without knowing how
        /// it is computed.
        /// </summary>
        private static uint Hash(string id) {
            return new AvatarSystemIdentifier(id).hash;
        }

        [Fact]
        public void LooksUpASystemByIdHashOrMetadata() {
            SampleAvatarSystem a = System("a"), b = System("b");
            AvatarSystemCollection collection = Collection(a, b);

            Assert.Same(b, collection.GetAvatarSystem("b"));
            Assert.Same(b, collection.GetAvatarSystem(Hash("b")));
            Assert.Same(a, collection.GetAvatarSystem(new AvatarSystemIdentifier("a")));
            Assert.Same(a, collection.GetAvatarSystem((IAvatarSystemMetadata)a));
            Assert.True(collection.HasAvatarSystem(Hash("a")));
            Assert.False(collection.HasAvatarSystem(Hash("c")));
        }

        [Fact]
        public void UnknownOrNullIdGivesTheLowestFallbackOrNull() {
            // The two fallbacks with sort order 1 tie, and "f1" is expected because it registered
            // before "f1 too"; "f2" loses on its higher sort order, so the lowest sort order wins
            // and ties go to registration order.
            AvatarSystemCollection collection = Collection(System("a"), System("f2", true, 2), System("f1", true, 1), System("f1 too", true, 1));
            AvatarSystemCollection noFallback = Collection(System("a"));

            Assert.Equal("f1", collection.GetAvatarSystem("unknown").typeIdentifier.value);
            Assert.Equal("f1", collection.GetAvatarSystem((string)null).typeIdentifier.value);
            // With no fallback registered the lookup returns null and writes a console line, which
            // the log capture returns.
            Assert.Contains("no fallback system was registered", Host.Log(() => Assert.Null(noFallback.GetAvatarSystem("unknown"))));
        }

        [Fact]
        public void ASecondSystemWithTheSameHashIsSkippedAndNamed() {
            // The first system carries type 1; the duplicate carries type 2, the fallback flag and
            // sort order -1, so each assertion below shows that one of its properties was not
            // taken in.
            SampleAvatarSystem first = System("a", false, 0, true, 1);
            AvatarSystemCollection collection = null;

            string log = Host.Log(() => collection = Collection(first, System("a", true, -1, true, 2)));

            Assert.Contains("type id \"a\" is already registered", log);
            Assert.Same(first, collection.GetAvatarSystem("a"));
            // Null here shows the duplicate's fallback flag was dropped too, although with sort
            // order -1 it would have been the lowest fallback.
            Assert.Null(collection.GetAvatarSystem("unknown"));
            Assert.Equal(new uint[] { 1 }, collection.supportedOptionalAvatarDataType);
            Assert.Single(collection.selectableAvatarSystems);
        }

        [Fact]
        public void SelectableSystemsAreSortedAndOptionalTypesAreTheUnion() {
            // The hidden system is not selectable, yet its type 3 still appears in the union, so
            // optional types come from every registered system; the selectable list orders "a"
            // (sort order 1) before "c" (3).
            AvatarSystemCollection collection = Collection(System("c", false, 3, true, 1, 2), System("hidden", false, 0, false, 3), System("a", false, 1, true, 2));

            Assert.Equal(new[] { "a", "c" }, collection.selectableAvatarSystems.Select(system => system.typeIdentifier.value));
            // Sorted before comparing because the test does not fix the order of the union.
            Assert.Equal(new uint[] { 1, 2, 3 }, collection.supportedOptionalAvatarDataType.OrderBy(type => type));
        }

        [Fact]
        public async Task MultiplayerAvatarsDataPutsTheSelectedSystemFirstAndEachOnce() {
            // Registration order is b, fallback, a, with sort orders 2, 1 and 0.
            AvatarSystemCollection collection = Collection(System("b", false, 2), System("fallback", true, 1), System("a", false, 0, true, 5));

            MultiplayerAvatarsData selected = await collection.GetMultiplayerAvatarsData("b");
            MultiplayerAvatarsData unknown = await collection.GetMultiplayerAvatarsData(null);

            // With "b" selected it comes first and the rest follow as a (0) then fallback (1);
            // with null the fallback takes the first place, then a and b, and no system appears
            // twice.
            Assert.Equal(new[] { "b", "a", "fallback" }.Select(Hash), selected.multiplayerAvatarsData.Select(data => data.avatarTypeIdentifierHash));
            Assert.Equal(new[] { "fallback", "a", "b" }.Select(Hash), unknown.multiplayerAvatarsData.Select(data => data.avatarTypeIdentifierHash));
            // Only system "a" declares an optional type, 5, and it is the only one listed.
            Assert.Equal(new uint[] { 5 }, unknown.supportedOptionalAvatarDataTypes);
        }

        [Fact]
        public async Task DefaultAvatarsAreCreatedInOrderUntilTheFirstExceptionAndChangesAreRelayed() {
            SampleAvatarSystem first = System("a", false, 0), last = System("c", false, 2);
            // Sort orders put the attempts in the order a, b, c although registration order is c,
            // b, a, so the failure of b keeps c from ever being tried.
            AvatarSystemCollection collection = Collection(last, new FailingSystem(), first);
            int changes = 0;
            collection.avatarDidChangeEvent += () => changes++;
            Assert.False(await collection.anyAvatarCreated);

            // Wait returns without throwing, so the collection catches the faulted task itself and
            // writes its message to the console.
            string log = Host.Log(() => collection.CreateDefaultAvatarsForAvatarSystemsWithoutUserCreatedAvatarAsync().Wait());

            Assert.Contains("no default avatar", log);
            Assert.True(await first.avatarCreated);
            Assert.False(await last.avatarCreated);
            // One change is counted, coming from a's default avatar; neither the failure nor the
            // untried c raises the event.
            Assert.Equal(1, changes);
            Assert.True(await collection.anyAvatarCreated);
        }

        /// <summary>
        /// Registers as "b" with sort order 1, between a and c, and returns an already faulted task
        /// instead of throwing, so the failure is only seen when the task is awaited.
        /// </summary>
        private class FailingSystem : SampleAvatarSystem {
            public FailingSystem() : base("b", false, true, 1, new uint[0], "SampleAvatar", "SampleSelectionView", "SampleAvatarEditor") {
            }

            public override Task<bool> CreateDefaultAvatarIfUserCreatedAvatarDoesNotExist() {
                return Task.FromException<bool>(new InvalidOperationException("no default avatar"));
            }
        }
    }
}

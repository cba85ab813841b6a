/*
 * Checks how a remote player's avatar is chosen, loaded, reloaded and torn down, and how the light
 * colour, name label, shadow and audio respond. Most tests build a lobby from TrackedSystem
 * instances, call Start and Show, play frames with EngineHost, and then assert on the loaded
 * SampleAvatar and on the instantiated counts.
 */
using System.Threading;
using System.Threading.Tasks;
using BeatSaber.AvatarCore;
using Game;
using TMPro;
using UnityEngine;
using Xunit;
using Zenject;

namespace AvatarCore.Tests {
    public class AvatarDisplayTests {
        [Fact]
        public async Task TheFirstListedTypeWithASystemIsShownOnceResolvedWithAllProvidersPushed() {
            TrackedSystem a = new TrackedSystem("a", true), b = new TrackedSystem("b");
            Lobby lobby = await Lobby.Create(a, b);
            // The pose, the tick, Start and the optional data all come before Show. The zero at
            // 720 shows that nothing loads until Show names a type.
            lobby.poses.AddPlayer(lobby.playerBOnA).SetState(NodePoseSyncState.NodePose.Head, 0, new Pose(new Vector3(0f, 1.5f, 0f), Quaternion.identity));
            lobby.Tick();
            lobby.Start();
            (await lobby.SceneB()).Resolve<OptionalAvatarDataSyncHandler>().SendOptionalAvatarData(Host.Data(7, 9));
            Assert.Equal(0, a.instantiated + b.instantiated);

            // "unknown" has no system, so "b" is the first listed type that has one, and "a" after
            // it is never instantiated.
            lobby.Show("unknown", "b", "a");

            Assert.Equal(1, b.instantiated);
            Assert.Equal(0, a.instantiated);
            Assert.Same(lobby.parent, lobby.avatar.transform.parent);
            Assert.Equal(Vector3.zero, lobby.avatar.transform.localPosition);
            Assert.Equal(3, lobby.avatar.visualData.multiplayerAvatarsData.Count);
            // Values pushed before the avatar existed still reach it once it loads.
            Assert.Equal(new Vector3(0f, 1.5f, 0f), lobby.avatar.pose.headPose.position);
            Assert.Equal(Host.Data(7, 9), lobby.avatar.optionalData);
        }

        [Fact]
        public async Task AChangeToAnotherSystemReloadsAndWithinTheSameSystemDoesNot() {
            TrackedSystem a = new TrackedSystem("a"), b = new TrackedSystem("b");
            Lobby lobby = await Lobby.Create(a, b);
            lobby.Start();
            lobby.Show("a");
            SampleAvatar first = lobby.avatar;

            // "a" is still listed first, so the same avatar is kept and not instantiated again.
            lobby.Show("a", "b");
            Assert.Same(first, lobby.avatar);
            Assert.Equal(1, a.instantiated);

            lobby.Show("b");
            Assert.Equal(1, b.instantiated);
            // == rather than Assert.Null is used because it applies the engine's equality for
            // destroyed objects.
            Assert.True(first == null);
        }

        [Fact]
        public async Task AControllerDestroyedDuringALoadDestroysTheNewAvatar() {
            // With no synchronization context, the awaiting code can continue inside SetResult, so
            // the asserts after it see the end of the load.
            SynchronizationContext.SetSynchronizationContext(null);
            var a = new TrackedSystem("a") { gate = new TaskCompletionSource<bool>() };
            Lobby lobby = await Lobby.Create(a);
            lobby.Start();
            lobby.Show("a");

            Object.Destroy(lobby.place);
            a.gate.SetResult(true);

            // The load finished and produced an avatar reference, but that avatar was destroyed
            // because its place was already gone.
            Assert.NotNull((object)a.lastAvatar);
            Assert.True(a.lastAvatar == null);
        }

        [Fact]
        public async Task TheLightColourIsAppliedOnceTheAvatarLoadsOrAtOnceAndOnlyTheLatest() {
            Color red = new Color(1f, 0f, 0f, 1f), blue = new Color(0f, 0f, 1f, 1f);
            // Each pass builds a fresh lobby. Red set before the load must be applied when the
            // avatar arrives, and blue set afterwards must replace it.
            foreach (bool setAgainAfterLoad in new[] { false, true }) {
                Lobby lobby = await Lobby.Create(new TrackedSystem("a"));
                var visualController = lobby.place.AddComponent<AvatarVisualController>();
                lobby.Start();
                visualController.SetLightColor(red);
                EngineHost.PlayFrame(lobby.place);
                lobby.Show("a");
                if (setAgainAfterLoad) {
                    visualController.SetLightColor(blue);
                }
                EngineHost.PlayFrame(lobby.place);
                Assert.Equal(setAgainAfterLoad ? blue : red, lobby.avatar.lightColor);
            }
        }

        [Fact]
        public async Task TheNameLabelShowsThePlayersName() {
            Lobby lobby = await Lobby.Create();
            var nameText = lobby.place.AddComponent<TextMeshProUGUI>();
            Host.Add<ConnectedPlayerName>(lobby.place, "_nameText", nameText);

            lobby.Start();

            Assert.Equal("Bob", nameText.text);
        }

        [Fact]
        public async Task TheShadowLiesOnTheFloorBelowTheAvatarOrItselfScaledAndFadedWithHeight() {
            Lobby lobby = await Lobby.Create(new TrackedSystem("a"));
            // Worked numbers: the place is at y 0.5 and the avatar ends up at world y 2.0. The
            // flagged shadow's floor is the place height of 0.5, the other shadow's floor is 0,
            // and before the avatar loads the flagged shadow stands at y 1.5. Heights of 1, 1.5
            // and 2 give expected scales of 2, 2.5 and 3, and alphas of 0.6 divided by the scale.
            lobby.place.transform.localPosition = new Vector3(1f, 0.5f, 0f);
            lobby.parent.localPosition = new Vector3(0f, 1.5f, 0f);
            GameObject localShadow = Host.Child(lobby.place), shadow = Host.Child(lobby.place);
            localShadow.transform.localPosition = new Vector3(0f, 1f, 2f);
            Host.Add<AvatarShadowController>(localShadow, "_spriteRenderer", localShadow.AddComponent<SpriteRenderer>(), "_scale", 1f, "_alpha", 0.6f, "_floorYPosLocal", true);
            Host.Add<AvatarShadowController>(shadow, "_spriteRenderer", shadow.AddComponent<SpriteRenderer>(), "_scale", 1f, "_alpha", 0.6f);

            lobby.Start();
            AssertShadow(localShadow, new Vector3(1f, 0.5f, 2f), 2f, 0.3f);

            lobby.Show("a");
            EngineHost.PlayFrame(lobby.place);
            AssertShadow(localShadow, new Vector3(1f, 0.5f, 0f), 2.5f, 0.24f);
            AssertShadow(shadow, new Vector3(1f, 0f, 0f), 3f, 0.2f);
        }

        private static void AssertShadow(GameObject shadow, Vector3 position, float scale, float alpha) {
            Assert.Equal(position.ToString(), shadow.transform.position.ToString());
            Assert.Equal(new Vector3(scale, scale, 1f).ToString(), shadow.transform.localScale.ToString());
            Assert.Equal(alpha, shadow.GetComponent<SpriteRenderer>().color.a, 4);
        }

        [Fact]
        public void AudioStaysEnabledOnlyForARemotePlayer() {
            // With null, no player is bound at all. Audio is expected to stay enabled only for a
            // bound player that is not the local one.
            foreach (ConnectedPlayer player in new[] { null, new ConnectedPlayer { isMe = true }, new ConnectedPlayer() }) {
                var gameObject = new GameObject();
                var audioController = gameObject.AddComponent<MultiplayerAvatarAudioController>();
                var container = new DiContainer();
                if (player != null) {
                    container.BindInstance<IBeatSaberConnectedPlayer>(player);
                }
                container.InjectGameObject(gameObject);

                EngineHost.PlayFrame(gameObject);

                Assert.Equal(player != null && !player.isMe, audioController.enabled);
            }
        }
    }
}

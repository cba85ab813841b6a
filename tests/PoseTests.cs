/*
 * Tests how a remote player's pose reaches the avatar: each tick the synced head and controller
 * poses are sampled at the player's offset sync time, passed through the pose restriction and
 * raised as a pose change. Restrict builds a bare container around given parameters to test
 * LimitAvatarPoseRestriction alone, NoAvatarPoseRestriction is shown to change nothing, and the
 * last tests drive MultiplayerAvatarPoseController and AvatarHeadOffset inside a lobby. Positions
 * are compared through Vector3.ToString, so they only have to match at the precision it prints.
 */
using System;
using System.Threading.Tasks;
using BeatSaber.AvatarCore;
using UnityEngine;
using Xunit;
using Zenject;
using static NodePoseSyncState;

namespace AvatarCore.Tests {
    public class PoseTests {
        private static Pose At(float x, float y, float z) {
            return new Pose(new Vector3(x, y, z), Quaternion.identity);
        }

        /// <summary>
        /// Binding the parameters lets the container construct the restriction with them; the out
        /// arguments overwrite the parameters passed in, which are then returned as head, left
        /// hand, right hand.
        /// </summary>
        private static Vector3[] Restrict(LimitAvatarPoseRestriction.Parameters parameters, Quaternion headRotation, Vector3 head, Vector3 leftHand, Vector3 rightHand) {
            var container = new DiContainer();
            container.BindInstance(parameters);
            container.Bind<IAvatarPoseRestriction>().To<LimitAvatarPoseRestriction>().AsSingle();
            container.Resolve<IAvatarPoseRestriction>().RestrictPose(headRotation, head, leftHand, rightHand, out head, out leftHand, out rightHand);
            return new[] { head, leftHand, rightHand };
        }

        /// <summary>
        /// ToString rounds each component for display, so values that differ only below that
        /// rounding count as equal.
        /// </summary>
        private static void AssertNear(Vector3 expected, Vector3 actual) {
            Assert.Equal(expected.ToString(), actual.ToString());
        }

        [Fact]
        public async Task EachTickTheSyncedPoseRestrictedReachesTheAvatar() {
            Lobby lobby = await Lobby.Create(new TrackedSystem("a"));
            lobby.Start();
            lobby.Show("a");
            int poseEvents = 0;
            lobby.scope.Resolve<IAvatarPoseDataProvider>().poseDidChangeEvent += pose => poseEvents++;
            lobby.Tick();
            // No sync state exists yet for player B, so a tick raises no pose event.
            Assert.Equal(0, poseEvents);

            NodePoseSyncState syncState = lobby.poses.AddPlayer(lobby.playerBOnA);
            // The head has samples at times 10 and 30 and the right controller one at 10; the
            // asserted head position results from sampling at offset sync time 20 and then
            // restricting.
            syncState.SetState(NodePose.Head, 10, At(3f, 1.6f, 0f));
            syncState.SetState(NodePose.Head, 30, At(0f, 1.6f, 0f));
            syncState.SetState(NodePose.RightController, 10, At(2.3f, 1.2f, 0.3f));
            lobby.playerBOnA.offsetSyncTime = 20;
            lobby.Tick();

            Assert.Equal(1, poseEvents);
            AssertNear(new Vector3(2f, 1.6f, 0f), lobby.avatar.pose.headPose.position);
            AssertNear(new Vector3(2.3f, 1.2f, 0.3f), lobby.avatar.pose.rightHandPose.position);
        }

        [Fact]
        public void NoRestrictionPassesThePoseThrough() {
            var head = new Vector3(9f, 9f, 9f);
            new NoAvatarPoseRestriction().RestrictPose(Quaternion.identity, head, head, head, out Vector3 newHead, out Vector3 newLeft, out Vector3 newRight);
            Assert.Equal(new[] { head, head, head }, new[] { newHead, newLeft, newRight });
        }

        [Fact]
        public void TheHeadStaysInItsRingAndHeightBandAndTheHandsMoveAlong() {
            var defaults = new LimitAvatarPoseRestriction.Parameters();
            // With default parameters the head is pulled in from x 3 to 2 and down from y 3 to
            // 2.5; the left hand follows only the height change, dropping by 0.5 while keeping x
            // 2.5.
            Vector3[] outside = Restrict(defaults, Quaternion.identity, new Vector3(3f, 3f, 0f), new Vector3(2.5f, 2.8f, 0f), new Vector3(1f, 1.6f, 0f));
            // A head at y 0.5 is raised to 0.75 and the left hand rises by the same 0.25.
            Vector3[] low = Restrict(defaults, Quaternion.identity, new Vector3(0f, 0.5f, 0f), new Vector3(0.5f, 0.4f, 0f), new Vector3(0f, 0.5f, 0.5f));
            // With forceHeadPosition the head is moved to (0, 1.6, 0) from (1, 1.6, 1), and both
            // hands shift by the same (-1, 0, -1).
            Vector3[] forced = Restrict(new LimitAvatarPoseRestriction.Parameters { forceHeadPosition = true }, Quaternion.identity, new Vector3(1f, 1.6f, 1f), new Vector3(1.5f, 1.4f, 1f), new Vector3(1f, 1.6f, 1.5f));

            AssertNear(new Vector3(2f, 2.5f, 0f), outside[0]);
            AssertNear(new Vector3(2.5f, 2.3f, 0f), outside[1]);
            AssertNear(new Vector3(0f, 0.75f, 0f), low[0]);
            AssertNear(new Vector3(0.5f, 0.65f, 0f), low[1]);
            AssertNear(new Vector3(0f, 1.6f, 0f), forced[0]);
            AssertNear(new Vector3(0.5f, 1.4f, 0f), forced[1]);
            AssertNear(new Vector3(0f, 1.6f, 0.5f), forced[2]);
        }

        [Fact]
        public void TheHandsStayInAShellAroundTheHeadCentre() {
            var defaults = new LimitAvatarPoseRestriction.Parameters();
            var head = new Vector3(0f, 1.6f, 0f);
            var turnedAround = new Quaternion(0f, 1f, 0f, 0f);
            // The head centre is at (0, 1.65, -0.1), or (0, 1.65, 0.1) with the head turned around.
            Vector3[] turned = Restrict(defaults, turnedAround, head, new Vector3(3f, 1.65f, 0.1f), new Vector3(0.05f, 0.15f, 0.1f));
            // A hand exactly at the head centre is left where it is, while one 0.005 above it is
            // pushed to 0.01 above.
            Vector3[] close = Restrict(defaults, Quaternion.identity, head, new Vector3(0f, 1.65f, -0.1f), new Vector3(0f, 1.655f, -0.1f));
            // A hand 0.001 below the centre height is pushed down to 0.01 below it, keeping its
            // 0.5 horizontal distance.
            Vector3[] flat = Restrict(defaults, Quaternion.identity, head, new Vector3(0.5f, 1.649f, -0.1f), head);

            AssertNear(new Vector3(MathF.Sqrt(2f), 1.66f, 0.1f), turned[1]);
            AssertNear(new Vector3(0.1f, 0.65f, 0.1f), turned[2]);
            AssertNear(new Vector3(0f, 1.65f, -0.1f), close[1]);
            AssertNear(new Vector3(0f, 1.66f, -0.1f), close[2]);
            AssertNear(new Vector3(0.5f, 1.64f, -0.1f), flat[1]);
        }

        [Fact]
        public async Task HeadAndSabersFollowTheRestrictedPoseAndTheOffsetFollowsTheHead() {
            Lobby lobby = await Lobby.Create();
            GameObject head = Host.Child(lobby.place), left = Host.Child(lobby.place), right = Host.Child(lobby.place);
            var poseController = Host.Add<MultiplayerAvatarPoseController>(lobby.place, "_headTransform", head.transform, "_leftSaberTransform", left.transform, "_rightSaberTransform", right.transform);
            var headOffset = Host.Child(lobby.place).AddComponent<AvatarHeadOffset>();
            lobby.scope.BindInstance(poseController);
            NodePoseSyncState syncState = lobby.poses.AddPlayer(lobby.playerBOnA);
            syncState.SetState(NodePose.Head, 0, At(0f, 3f, 0f));
            syncState.SetState(NodePose.LeftController, 0, At(-0.5f, 2.8f, 0f));
            // The right controller is turned half a turn about y, and that rotation reaches the
            // saber unchanged.
            syncState.SetState(NodePose.RightController, 0, new Pose(new Vector3(0.5f, 2.8f, 0f), new Quaternion(0f, 1f, 0f, 0f)));

            lobby.Start();

            // The head and both sabers show the restricted pose, lowered from y 3 to 2.5 and from
            // 2.8 to 2.3, while AvatarHeadOffset stays at the unrestricted head height of 3.
            AssertNear(new Vector3(0f, 2.5f, 0f), head.transform.localPosition);
            AssertNear(new Vector3(-0.5f, 2.3f, 0f), left.transform.localPosition);
            AssertNear(new Vector3(0.5f, 2.3f, 0f), right.transform.localPosition);
            Assert.Equal(new Quaternion(0f, 1f, 0f, 0f), right.transform.localRotation);
            AssertNear(new Vector3(0f, 3f, 0f), headOffset.transform.localPosition);
        }

        [Fact]
        public void WithNoPlayerThePoseControllerDisablesItself() {
            var gameObject = new GameObject();
            var poseController = gameObject.AddComponent<MultiplayerAvatarPoseController>();
            var container = new DiContainer();
            container.BindInstance<INodePoseSyncStateManager>(new Game.NodePoseSyncStateManager());
            container.BindInstance<IAvatarPoseRestriction>(new NoAvatarPoseRestriction());
            container.InjectGameObject(gameObject);

            // No connected player is bound, so on its first frame the controller turns itself off;
            // its console output is captured and discarded.
            Host.Log(() => EngineHost.PlayFrame(gameObject));

            Assert.False(poseController.enabled);
        }
    }
}

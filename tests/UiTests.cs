/*
 * Checks the UI pieces an avatar system loads from the catalog: the selection card's buttons,
 * events and state display, the editor flow coordinator's setup, buttons and finish events, and
 * the shared shader property ids. Each UI test first registers a prefab under the name the adapter
 * gives, then gets system "a" from a full scene, so instantiation goes through the collection
 * built by the installer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BeatSaber.AvatarCore;
using Game;
using HMUI;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace AvatarCore.Tests {
    public class UiTests {
        /// <summary>
        /// Yellow for the preferred card's background, grey for the others.
        /// </summary>
        private static readonly Color preferredColor = new Color(1f, 1f, 0f, 1f), normalColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        /// <summary>
        /// Avatar system "a", registered through AvatarsAsyncInstaller.
        /// </summary>
        private static async Task<IAvatarSystem> System() {
            DiContainer scene = await Host.Scene(new LocalMultiplayerSession(new ConnectedPlayer()), Host.Adapter("a"));
            return scene.Resolve<AvatarSystemCollection>().GetAvatarSystem("a");
        }

        private static T Child<T>(GameObject parent) where T : Component, new() {
            return Host.Child(parent).AddComponent<T>();
        }

        [Fact]
        public async Task EachSelectionCardsOwnButtonsRaiseItsEventsAndItShowsItsState() {
            var prefab = new GameObject();
            // Children are added as create, edit and set-as-preferred buttons, then the text and
            // the background, so GetComponentsInChildren returns the buttons in that order and the
            // assertions index them by it.
            Host.Add<AvatarSelectionView>(prefab, "_createButton", Child<Button>(prefab), "_editButton", Child<Button>(prefab), "_setAsPreferredButton", Child<Button>(prefab), "_currentlyPreferredText", Child<TextMeshProUGUI>(prefab), "_backgroundImageView", Child<ImageView>(prefab), "_preferredColor", preferredColor, "_normalColor", normalColor);
            Addressables.Put("SampleSelectionView", prefab);
            IAvatarSystem system = await System();
            // Two instances of the same prefab, to show that a card's events come only from its
            // own buttons.
            AvatarSelectionView view = await system.InstantiateAvatarSelectionView(), other = await system.InstantiateAvatarSelectionView();
            var pressed = new List<string>();
            view.didPressCreateButtonEvent += () => pressed.Add("create");
            view.didPressEditButtonEvent += () => pressed.Add("edit");
            view.didPressPreferredButtonEvent += () => pressed.Add("preferred");
            other.didPressCreateButtonEvent += () => pressed.Add("other");
            EngineHost.PlayFrame(view.gameObject, other.gameObject);
            Button[] buttons = view.gameObject.GetComponentsInChildren<Button>();
            GameObject preferredText = view.gameObject.GetComponentsInChildren<TextMeshProUGUI>()[0].gameObject;
            ImageView background = view.gameObject.GetComponentsInChildren<ImageView>()[0];

            // Presses the three buttons of view and then other's create button; "other" is
            // recorded once and view's events only for its own buttons.
            foreach (Button button in buttons.Append(other.gameObject.GetComponentsInChildren<Button>()[0])) {
                button.onClick.Invoke();
            }
            Assert.Equal(new[] { "create", "edit", "preferred", "other" }, pressed);

            view.SetPreferred(true);
            view.SetCreated(false);
            // A preferred card hides its set-as-preferred button in favour of the text and takes
            // the preferred colour.
            Assert.Equal((false, true, preferredColor), (buttons[2].gameObject.activeSelf, preferredText.activeSelf, background.color));
            // Without a created avatar, create shows, edit hides and the preferred button cannot
            // be pressed.
            Assert.Equal((true, false, false), (buttons[0].gameObject.activeSelf, buttons[1].gameObject.activeSelf, buttons[2].interactable));
            view.SetPreferred(false);
            view.SetCreated(true);
            Assert.Equal((true, false, normalColor), (buttons[2].gameObject.activeSelf, preferredText.activeSelf, background.color));
            Assert.Equal((false, true, true), (buttons[0].gameObject.activeSelf, buttons[1].gameObject.activeSelf, buttons[2].interactable));
        }

        [Fact]
        public async Task TheEditorInitialisesOnceRaisesTheModeAndReportsItsButtonsWithTheSelectedSystem() {
            var prefab = new GameObject();
            // Buttons are added in the order apply, cancel, randomize.
            Host.Add<SampleAvatarEditorFlowCoordinator>(prefab, "_applyButton", Child<Button>(prefab), "_cancelButton", Child<Button>(prefab), "_randomizeButton", Child<Button>(prefab));
            Addressables.Put("SampleAvatarEditor", prefab);
            IAvatarSystem system = await System();
            AvatarEditorFlowCoordinator flow = await system.InstantiateAvatarEditorUI();
            var events = new List<object>();
            flow.didSetupEvent += mode => events.Add(mode);
            flow.didFinishEvent += (coordinator, selected, action) => events.Add((coordinator, selected, action));
            flow.randomizeAllButtonWasPressedEvent += () => events.Add("randomize");

            // Both calls raise didSetupEvent with their own mode, in call order.
            flow.Setup(AvatarEditorFlowCoordinator.EditMode.Create);
            flow.Setup(AvatarEditorFlowCoordinator.EditMode.Edit);
            // The system set here is what both finish events carry, as its metadata.
            flow.SetAvatarSystem(system);
            Button[] buttons = flow.gameObject.GetComponentsInChildren<Button>();
            // Presses randomize, then apply, then cancel; randomize has its own event, and the
            // other two raise didFinishEvent with the matching FinishAction.
            foreach (int i in new[] { 2, 0, 1 }) {
                buttons[i].onClick.Invoke();
            }

            Assert.Equal(new object[] { AvatarEditorFlowCoordinator.EditMode.Create, AvatarEditorFlowCoordinator.EditMode.Edit, "randomize", (flow, (IAvatarSystemMetadata)system, AvatarEditorFlowCoordinator.FinishAction.Apply), (flow, (IAvatarSystemMetadata)system, AvatarEditorFlowCoordinator.FinishAction.Cancel) }, events);
        }

        [Fact]
        public void ShaderPropertyIdsAreOneForEachName() {
            // Some property names share one id, such as hologram colour and halo highlight colour,
            // while colour and hologram colour stay distinct.
            Assert.Equal(AvatarVisualPropertyIds.hologramColorPropertyId, AvatarVisualPropertyIds.haloHighlightColorPropertyId);
            Assert.Equal(AvatarVisualPropertyIds.colorPropertyId, AvatarVisualPropertyIds.haloBaseColorPropertyId);
            Assert.Equal(AvatarVisualPropertyIds.enableReflectionProbePropertyId, AvatarVisualPropertyIds.nametagEnableReflectionProbe);
            Assert.NotEqual(AvatarVisualPropertyIds.colorPropertyId, AvatarVisualPropertyIds.hologramColorPropertyId);
        }
    }
}

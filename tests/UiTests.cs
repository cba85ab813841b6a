using System.Collections.Generic;
using BeatSaber.AvatarCore;
using HMUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AvatarCore.Tests {
    public class UiTests {
        private static T Component<T>() where T : UnityEngine.Component, new() {
            return new GameObject().AddComponent<T>();
        }

        [Fact]
        public void TheSelectionCardsButtonsRaiseTheirEventsAndItShowsItsState() {
            Button create = Component<Button>(), edit = Component<Button>(), preferred = Component<Button>();
            var preferredText = Component<TextMeshProUGUI>();
            var background = Component<ImageView>();
            Color preferredColor = new Color(1f, 1f, 0f, 1f), normalColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            var gameObject = new GameObject();
            var view = Host.Add<AvatarSelectionView>(gameObject, "_createButton", create, "_editButton", edit, "_setAsPreferredButton", preferred, "_currentlyPreferredText", preferredText, "_backgroundImageView", background, "_preferredColor", preferredColor, "_normalColor", normalColor);
            var pressed = new List<string>();
            view.didPressCreateButtonEvent += () => pressed.Add("create");
            view.didPressEditButtonEvent += () => pressed.Add("edit");
            view.didPressPreferredButtonEvent += () => pressed.Add("preferred");
            EngineHost.PlayFrame(gameObject);

            create.onClick.Invoke();
            edit.onClick.Invoke();
            preferred.onClick.Invoke();
            Assert.Equal(new[] { "create", "edit", "preferred" }, pressed);

            view.SetPreferred(true);
            view.SetCreated(false);
            Assert.Equal((false, true, preferredColor), (preferred.gameObject.activeSelf, preferredText.gameObject.activeSelf, background.color));
            Assert.Equal((true, false, false), (create.gameObject.activeSelf, edit.gameObject.activeSelf, preferred.interactable));
            view.SetPreferred(false);
            view.SetCreated(true);
            Assert.Equal((true, false, normalColor), (preferred.gameObject.activeSelf, preferredText.gameObject.activeSelf, background.color));
            Assert.Equal((false, true, true), (create.gameObject.activeSelf, edit.gameObject.activeSelf, preferred.interactable));
        }

        [Fact]
        public void TheEditorFlowInitialisesOnceRaisesTheModeAndFinishesWithTheSelectedSystem() {
            var flow = Component<EditorFlow>();
            var events = new List<object>();
            flow.didSetupEvent += mode => events.Add(mode);
            flow.didFinishEvent += (coordinator, system, action) => events.Add((coordinator, system, action));
            flow.randomizeAllButtonWasPressedEvent += () => events.Add("randomize");
            var system = new Game.SampleAvatarSystem("a", false, true, 0, new uint[0], "SampleAvatar");

            flow.Setup(AvatarEditorFlowCoordinator.EditMode.Create);
            flow.Setup(AvatarEditorFlowCoordinator.EditMode.Edit);
            flow.SetAvatarSystem(system);
            flow.Randomize();
            flow.Apply();

            Assert.Equal(1, flow.initializations);
            Assert.Equal(new object[] { AvatarEditorFlowCoordinator.EditMode.Create, AvatarEditorFlowCoordinator.EditMode.Edit, "randomize", ((AvatarEditorFlowCoordinator)flow, (IAvatarSystemMetadata)system, AvatarEditorFlowCoordinator.FinishAction.Apply) }, events);
        }

        [Fact]
        public void ShaderPropertyIdsAreOneForEachName() {
            Assert.Equal(AvatarVisualPropertyIds.hologramColorPropertyId, AvatarVisualPropertyIds.haloHighlightColorPropertyId);
            Assert.Equal(AvatarVisualPropertyIds.colorPropertyId, AvatarVisualPropertyIds.haloBaseColorPropertyId);
            Assert.Equal(AvatarVisualPropertyIds.enableReflectionProbePropertyId, AvatarVisualPropertyIds.nametagEnableReflectionProbe);
            Assert.NotEqual(AvatarVisualPropertyIds.colorPropertyId, AvatarVisualPropertyIds.hologramColorPropertyId);
        }

        private class EditorFlow : AvatarEditorFlowCoordinator {
            public int initializations;

            public void Randomize() {
                HandleBeatAvatarEditorRandomizeAllButtonWasPressed();
            }

            public void Apply() {
                Finish(FinishAction.Apply);
            }

            protected override void OneTimeInitialize() {
                initializations++;
            }
        }
    }
}

// Stand-in for an avatar package's editor: its apply, cancel and randomize buttons finish or randomize the edit.
using BeatSaber.AvatarCore;
using HMUI;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    public class SampleAvatarEditorFlowCoordinator : AvatarEditorFlowCoordinator {
        [SerializeField]
        private Button _applyButton;
        [SerializeField]
        private Button _cancelButton;
        [SerializeField]
        private Button _randomizeButton;

        private readonly ButtonBinder _buttonBinder = new ButtonBinder();

        protected override void OneTimeInitialize() {
            _buttonBinder.AddBinding(_applyButton, () => {
                Finish(FinishAction.Apply);
            });
            _buttonBinder.AddBinding(_cancelButton, () => {
                Finish(FinishAction.Cancel);
            });
            _buttonBinder.AddBinding(_randomizeButton, () => {
                HandleBeatAvatarEditorRandomizeAllButtonWasPressed();
            });
        }
    }
}

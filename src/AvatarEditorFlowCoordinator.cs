/*
 * Base flow coordinator for an avatar editor that reports through events: Setup raises
 * didSetupEvent with the edit mode. Finish raises didFinishEvent with the coordinator, the
 * selected avatar system metadata and whether changes were applied or canceled.
 */
namespace BeatSaber.AvatarCore {
    public abstract class AvatarEditorFlowCoordinator : HMUI.FlowCoordinator {
        public enum EditMode {
            Create,
            Edit,
        }

        public enum FinishAction {
            Cancel,
            Apply,
        }

        protected IAvatarSystemMetadata _selectedAvatarSystem;

        private bool _initialized;

        public event System.Action<AvatarEditorFlowCoordinator, IAvatarSystemMetadata, FinishAction> didFinishEvent;
        public event System.Action<EditMode> didSetupEvent;

        /// <summary>
        /// Allows indirect implementation of avatar randomization button. This action allows
        /// avatar editor implementation to randomize all properties without knowing anything about the implementation.
        /// </summary>
        public event System.Action randomizeAllButtonWasPressedEvent;

        /// <summary>
        /// OneTimeInitialize runs only on the first Setup call; later calls only raise
        /// didSetupEvent.
        /// </summary>
        public virtual void Setup(EditMode editMode) {
            if (!_initialized) {
                OneTimeInitialize();
                _initialized = true;
            }

            didSetupEvent?.Invoke(editMode);
        }

        /// <summary>
        /// Finish reports whatever was stored here, or null if nothing was set.
        /// </summary>
        public void SetAvatarSystem(IAvatarSystemMetadata avatarSystem) {
            _selectedAvatarSystem = avatarSystem;
        }

        protected void Finish(FinishAction finishAction) {
            didFinishEvent?.Invoke(this, _selectedAvatarSystem, finishAction);
        }

        protected void HandleBeatAvatarEditorRandomizeAllButtonWasPressed() {
            randomizeAllButtonWasPressedEvent?.Invoke();
        }

        protected abstract void OneTimeInitialize();
    }
}

/*
 * Forwards the local player's optional avatar data to the network for whichever avatar system is
 * selected. Selecting a type id swaps in the data provider from the avatar system collection. The
 * change subscription moves to the new provider, the current display context is applied to it, and
 * each entry it already holds is sent. Each later change from the provider goes straight to the
 * sync handler's send.
 */
using System;
using System.Collections.Generic;

namespace BeatSaber.AvatarCore
{
    public class OptionalAvatarDataSender : IDisposable
    {
        public OptionalAvatarDataSender(AvatarSystemCollection avatarSystemCollection, OptionalAvatarDataSyncHandler optionalAvatarDataSyncHandler)
        {
            this._avatarSystemCollection = avatarSystemCollection;
            this._optionalAvatarDataSyncHandler = optionalAvatarDataSyncHandler;
        }

        public void SetSelectedAvatarTypeId(string selectedAvatarTypeId)
        {
            // Reselecting the same id does nothing, so existing data is not resent.
            if (this._selectedAvatarTypeId == selectedAvatarTypeId) {
                return;
            }
            this._selectedAvatarTypeId = selectedAvatarTypeId;

            if (_optionalAvatarDataProvider != null)
            {
                this._optionalAvatarDataProvider.dataDidChangeEvent -= HandleOptionalAvatarDataProviderDataDidChange;
            }

            _optionalAvatarDataProvider = this._avatarSystemCollection.GetMultiplayerAvatarOptionalDataProvider(selectedAvatarTypeId);
            // With no provider for this id, the old provider is already unsubscribed, and nothing
            // is sent until another id is selected.
            if (_optionalAvatarDataProvider == null)
            {
                return;
            }
            _optionalAvatarDataProvider.SetDisplayContext(_currentAvatarDisplayContext);
            this._optionalAvatarDataProvider.dataDidChangeEvent += HandleOptionalAvatarDataProviderDataDidChange;
            if (_optionalAvatarDataProvider.currentData == null)
            {
                return;
            }
            // Existing data is replayed through the same handler, so it is sent now rather than at
            // the provider's next change.
            foreach (KeyValuePair<uint, OptionalAvatarData> data in _optionalAvatarDataProvider.currentData)
            {
                HandleOptionalAvatarDataProviderDataDidChange(data.Value);
            }
        }

        public void SetCurrentLocalAvatarDisplayContext(AvatarDisplayContext avatarDisplayContext)
        {
            // The context is stored even without a provider, so a provider selected later starts
            // with it; it begins as Unknown, the enum's default.
            if (_currentAvatarDisplayContext == avatarDisplayContext)
            {
                return;
            }
            _currentAvatarDisplayContext = avatarDisplayContext;
            _optionalAvatarDataProvider?.SetDisplayContext(avatarDisplayContext);
        }

        public void Dispose()
        {
            if (this._optionalAvatarDataProvider == null)
            {
                return;
            }
            this._optionalAvatarDataProvider.dataDidChangeEvent -= HandleOptionalAvatarDataProviderDataDidChange;
        }

        private void HandleOptionalAvatarDataProviderDataDidChange(OptionalAvatarData data)
        {
            this._optionalAvatarDataSyncHandler.SendOptionalAvatarData(data);
        }

        private readonly AvatarSystemCollection _avatarSystemCollection;
        private readonly OptionalAvatarDataSyncHandler _optionalAvatarDataSyncHandler;
        private IOptionalAvatarDataProvider _optionalAvatarDataProvider;
        private AvatarDisplayContext _currentAvatarDisplayContext;
        private string _selectedAvatarTypeId;
    }
}

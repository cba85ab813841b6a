/*
 * Shows the injected connected player's user name once, in Start, so later name changes do not
 * update the text.
 */
using TMPro;
using UnityEngine;
using Zenject;

namespace BeatSaber.AvatarCore
{
    public class ConnectedPlayerName : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _nameText;

        protected void Start()
        {
            _nameText.text = _connectedPlayer.userName;
        }

        [Inject]
        private readonly IBeatSaberConnectedPlayer _connectedPlayer;
    }
}

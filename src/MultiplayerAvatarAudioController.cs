/*
 * Turns this Unity component off at startup when no connected player was injected or set, or when
 * that player is the local one.
 */
using System.Collections;
using UnityEngine;
using Zenject;

namespace BeatSaber.AvatarCore
{
    public class MultiplayerAvatarAudioController: MonoBehaviour
    {
        [SerializeField]
        private AudioSource _audioSource;
        [InjectOptional]
        private IBeatSaberConnectedPlayer _connectedPlayer;
        /// <summary>
        /// Write-only, so code outside injection can supply the player before Start checks it.
        /// </summary>
        public IBeatSaberConnectedPlayer connectedPlayer
        {
            set
            {
                _connectedPlayer = value;
            }
        }
        protected IEnumerator Start()
        {
            if (_connectedPlayer == null || _connectedPlayer.isMe)
            {
                enabled = false;
                yield break;
            }
        }
    }
}

/*
 * Plays the chest appear and chest drop audio events through M3AudioController. Both methods are
 * marked as used implicitly, so they are called by name.
 */
using JetBrains.Annotations;
using UnityEngine;
using Audio;

namespace UI.Chest
{
    public class LobbyChestAudioPlayer : MonoBehaviour
    {
        [UsedImplicitly]
        public void PlayAppearSound()
        {
            M3AudioController.PlayEvent(EAudioEventTag.ChestAppear);
        }

        [UsedImplicitly]
        public void PlayDropSound()
        {
            M3AudioController.PlayEvent(EAudioEventTag.ChestDrop);
        }
    }
}

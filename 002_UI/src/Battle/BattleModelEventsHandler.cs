using System;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// The scene hub that takes battle-request events and calls the BattleHandler callbacks.
    /// </summary>
    public class BattleModelEventsHandler : MonoBehaviour
    {
        /// <summary>
        /// The local card-placement timer ran out: ends the user's unit turn.
        /// </summary>
        public void OnUserTurnTimeElapsed()
        {
            throw new NotImplementedException("battle");
        }
    }
}

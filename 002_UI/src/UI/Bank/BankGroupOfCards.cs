using System;
using System.Collections.Generic;
using Model;
using Model.Bank;
using UI.Lobby;
using UnityEngine;

namespace UI.Bank
{
    public class UIBankCard : MonoBehaviour
    {
    }

    public class BankGroupOfCards : MonoBehaviour
    {
        /// <summary>
        /// Shows the cards whose cardType is prefabConfig.type (prefabConfig may be null); a tap calls onPress with the card id.
        /// </summary>
        public void Set(LobbyBankItem.BankCardPrefabConfig prefabConfig, List<IBankCard> cards, Action<int> onPress, IGameModel model)
        {
            throw new NotImplementedException("lobby");
        }
    }
}

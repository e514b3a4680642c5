using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Model;
using Model.Bank;
using UI.Lobby;
using UnityEngine;

namespace UI.Bank
{
    /// <summary>
    /// A bank offer: what it sells and its price; a tap hands on its id.
    /// </summary>
    public class UIBankCard : MonoBehaviour
    {
        public UILabel title;
        public UILabel price;

        private int _id;
        private Action<int> _onPress;

        public void Set(IBankCard card, Action<int> onPress, IGameModel model)
        {
            _id = card.id;
            _onPress = onPress;
            title.text = card.cardType == CurrencyType.Chest
                ? Locale.GetText(model.catalog.chestPrototypes.First(x => x.id == card.chestId).title)
                : card.amount.ToString();
            price.text = card.price.ToString();
        }

        [UsedImplicitly]
        public void OnClick()
        {
            _onPress(_id);
        }
    }

    public class BankGroupOfCards : MonoBehaviour
    {
        /// <summary>
        /// Shows the cards whose cardType is prefabConfig.type (prefabConfig may be null); a tap calls onPress with the card id.
        /// </summary>
        public void Set(LobbyBankItem.BankCardPrefabConfig prefabConfig, List<IBankCard> cards, Action<int> onPress, IGameModel model)
        {
            if (prefabConfig == null)
            {
                return;
            }

            foreach (var card in cards.Where(x => x.cardType == prefabConfig.type))
            {
                var view = transform.AddChildSimple(prefabConfig.cardPrefab);
                view.gameObject.SetActive(true);
                view.Set(card, onPress, model);
            }
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Main;
using Model;
using Model.Bank;
using Model.Impl.Bank;
using UI.Bank;
using UI.Components;
using UI.Windows.Match3.Wnd.MessageBox;
using UnityEngine;

namespace UI.Lobby
{
	/// <summary>
	/// Builds the lobby shop. Once the catalog is ready, it gets the purchase config, subscribes
	/// and requests an update. Each update rebuilds the table with a chest group and then a
	/// hard-currency group, and asks for a reposition two frames later. Card presses check the
	/// balance before buying. On destroy it stops coroutines and unsubscribes.
	/// </summary>
	public class LobbyBankItem : MonoBehaviour
	{
		[Serializable]
		public class BankCardPrefabConfig
		{
			public UIBankCard cardPrefab;
			public CurrencyType type;
		}

		public BankGroupOfCards groupOfCardsInstance;
		public UITable groupOfCardsTable;

		public List<BankCardPrefabConfig> cardInstances;

		private IPurchaseConfig _purchaseConfig;
		private IGameModel _model;
		private List<IBankCard> _cards;

		private IEnumerator Start()
		{
			_model = Game.GetModel();

			// Polls once per frame until the catalog reports ready.
			while (!_model.catalog.isReady)
			{
				yield return new WaitForEndOfFrame();
			}

			_purchaseConfig = PurchaseConfig.GetOrCreateInstance(_model);
			// The subscription comes before the update request, so a result delivered during that
			// call is not missed.
			_purchaseConfig.onUpdate += OnUpdatePurchaseConfig;
			_purchaseConfig.UpdatePurchaseConfig();
		}

		private void OnUpdatePurchaseConfig(List<IBankCard> cards)
		{
			_cards = cards;

			// Clearing first keeps repeated updates from stacking duplicate groups.
			GameObjectUtils.ClearChildren(groupOfCardsTable.gameObject);

			ShowGroup(CurrencyType.Chest, groupOfCardsTable.gameObject);
			ShowGroup(CurrencyType.HardCurrency, groupOfCardsTable.gameObject);
			
			StartCoroutine(UpdateTable());
		}

		private void ShowGroup(CurrencyType type, GameObject parent)
		{
			var group = GameObjectUtils.AddChild<BankGroupOfCards>(parent, groupOfCardsInstance, true, false);
			group.gameObject.SetActive(true);
			// Takes the first config whose type matches, or null if none matches, and passes it
			// into the group together with the full card list.
			BankCardPrefabConfig prefabConfig = cardInstances.Find(x=>x.type == type);
			group.Set(prefabConfig, _cards, OnPressCard, _model);
		}

		private void OnPressCard(int id)
		{
			var bankCard = _cards.FirstOrDefault(x => x.id == id);
			if (bankCard == null)
			{
				// An unknown id throws rather than buying nothing.
				throw new InvalidDataContractException("bank card not found, id:" + id);
			}
			var profile = _model.profileController.profile;
			// Real-currency cards always pass. Hard and soft prices compare inclusively, so a
			// balance of 100 covers a price of 100. Any other price currency fails.
			var haveMoney =
				(bankCard.priceCurrencyType == CurrencyType.HardCurrency && profile.moneyHard >= bankCard.price) ||
				(bankCard.priceCurrencyType == CurrencyType.SoftCurrency && profile.moneySoft >= bankCard.price) ||
				(bankCard.priceCurrencyType == CurrencyType.Real);

			if (!haveMoney)
			{
				WndMessageBox.ShowMessage(Locale.GetText("ET_NO_ENOUGH_GOLD"),
					new[] { new MessageBoxButtonInfo { type = MessageBoxButtonType.Close } });
				return;
			}
			// Chests are bought by card id, and other cards by their productId.
			if (bankCard.cardType == CurrencyType.Chest)
			{
				_purchaseConfig.BuyChest(id);
			}
			else
			{
				_purchaseConfig.BuyProduct(bankCard.productId);
			}
		}

		private IEnumerator UpdateTable()
		{
			// The reposition flag is set only after two end-of-frame waits, not right after the
			// groups are added.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			groupOfCardsTable.repositionNow = true;
		}

		private void OnDestroy()
		{
			// Stops a pending UpdateTable so it cannot touch the table after destruction.
			this.StopAllCoroutines();
			if (_purchaseConfig != null)
			{
				_purchaseConfig.onUpdate -= OnUpdatePurchaseConfig;
			}
		}
	}
}

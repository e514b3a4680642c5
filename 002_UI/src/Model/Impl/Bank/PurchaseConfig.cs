using System;
using System.Collections.Generic;
using System.Linq;
using Model.Bank;
using NorleTia;

namespace Model.Impl.Bank
{
    /// <summary>
    /// The bank's offers, loaded by user.bank.get: {"cards": [{"id", "cardType", "priceCurrencyType", "price", "productId",
    /// "chestId", "amount"}]}. A purchase is answered by pushes: the profile and, for a chest, its content.
    /// </summary>
    public class PurchaseConfig : IPurchaseConfig
    {
        private static PurchaseConfig _instance;
        private readonly IGameModel _model;

        private PurchaseConfig(IGameModel model)
        {
            _model = model;
        }

        /// <summary>
        /// The one shared instance; a new model gets a new one.
        /// </summary>
        public static IPurchaseConfig GetOrCreateInstance(IGameModel model)
        {
            if (_instance == null || _instance._model != model)
            {
                _instance = new PurchaseConfig(model);
            }
            return _instance;
        }

        public event Action<List<IBankCard>> onUpdate;

        public void UpdatePurchaseConfig()
        {
            CoroutineHelper.Start(_model.communicator.Load<Data>("user.bank.get", null, x => onUpdate.Fire(x.cards.ToList<IBankCard>())));
        }

        public void BuyChest(int id)
        {
            _model.communicator.Send("user.bank.buy", new {id});
        }

        /// <summary>
        /// No billing service runs: the server credits the product only once its payment has reached it.
        /// </summary>
        public void BuyProduct(string productId)
        {
            _model.communicator.Send("user.bank.buyProduct", new {productId});
        }

        private class Data
        {
            public BankCard[] cards;
        }

        private class BankCard : IBankCard
        {
            public int id { get; set; }
            public CurrencyType cardType { get; set; }
            public CurrencyType priceCurrencyType { get; set; }
            public int price { get; set; }
            public string productId { get; set; }
            public int chestId { get; set; }
            public int amount { get; set; }
        }
    }
}

using System;
using System.Collections.Generic;
using Model.Bank;

namespace Model.Impl.Bank
{
    public class PurchaseConfig : IPurchaseConfig
    {
        private static PurchaseConfig _instance;
        private readonly IGameModel _model;

        private PurchaseConfig(IGameModel model)
        {
            _model = model;
        }

        /// <summary>
        /// The one shared instance.
        /// </summary>
        public static IPurchaseConfig GetOrCreateInstance(IGameModel model)
        {
            return _instance ?? (_instance = new PurchaseConfig(model));
        }

        public event Action<List<IBankCard>> onUpdate;

        public void UpdatePurchaseConfig()
        {
            throw new NotImplementedException("lobby");
        }

        public void BuyChest(int id)
        {
            throw new NotImplementedException("lobby");
        }

        public void BuyProduct(string productId)
        {
            throw new NotImplementedException("lobby");
        }
    }
}

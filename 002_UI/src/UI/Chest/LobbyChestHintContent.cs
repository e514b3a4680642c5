/*
 * Fills the chest hint panel with the arena title, the chest title and the card counts by rarity.
 * It shows the button that matches the ButtonMode and writes the price labels. Set lays out the
 * whole panel once, and UpdateSpeedUpPrice changes only the price text and the coin icon
 * afterwards.
 */
using Log = NorleTia.Log;
using Model;
using Model.Impl.Chest;
using UnityEngine;

namespace UI.Chest
{
    public class LobbyChestHintContent : MonoBehaviour
    {
        public UILabel arenaTitleLabel;
        public UILabel chestTitleLabel;
        public UILabel openPayValue;
        public UILabel btnBuyValue;
        public UITable openPayTable;

        public UILabel cardsLabelTitle;
        public GameObject grantedCardsTitle;
        public GameObject openPayButton, openFreeButton, buyButton;
        public GameObject buyButtonCoin;

        public UITable buyButtonTable;

        public GameObject commonCardsContainer;
        public UILabel commonCardsCountLabel;

        public GameObject rareCardsContainer;
        public UILabel rareCardsCountLabel;

        public GameObject epicCardsContainer;
        public UILabel epicCardsValueLabel;

        public UITable cardsTable;

        public void Set(Model.Chest.IChestPrototype chest, int arenaNumber, ButtonMode btnMode)
        {
            //title
            if (arenaTitleLabel != null)
            {
                arenaTitleLabel.text = string.Format(Locale.GetText("ET_ARENA_ID"), arenaNumber);
                // The label is formatted in every case but hidden for a negative arena number.
                arenaTitleLabel.enabled = (arenaNumber >= 0);
            }

            if (chestTitleLabel != null)
            {
                chestTitleLabel.text = chest.title;
            }

            // Card grants
            int cardsCountGranted = chest.cardsCount;
            // The template fills its count placeholder from an anonymous object.
            StringTemplate template = Locale.GetText("ET_HINT_CARDS");
            cardsLabelTitle.text = template.ToString(new { count = cardsCountGranted });

            var cardsCntMin3 = chest.GetCardsMinByRarity(RarityTypes.Rare3);
            var cardsCntMin4 = chest.GetCardsMinByRarity(RarityTypes.Epic4);

            // The first container shows the total number of cards granted, while rare and epic
            // show the chest's minimum for those rarities.
            commonCardsCountLabel.text = ("x" + cardsCountGranted);
            commonCardsContainer.SetActive(cardsCountGranted > 0);

            rareCardsCountLabel.text = ("x" + cardsCntMin3);
            rareCardsContainer.SetActive(cardsCntMin3 > 0);

            epicCardsValueLabel.text = ("x" + cardsCntMin4);
            epicCardsContainer.SetActive(cardsCntMin4 > 0);

            // The guaranteed-cards title appears only when a rare or epic minimum is above zero.
            grantedCardsTitle.SetActive(cardsCntMin3 > 0 || cardsCntMin4 > 0);
            cardsTable.Reposition();

            // The whole card table is hidden when all three counts are zero.
            cardsTable.gameObject.SetActive(cardsCountGranted > 0 || cardsCntMin3 > 0 || cardsCntMin4 > 0);

            //Button Mode
            if (openPayButton) {
                openPayButton.SetActive(btnMode == ButtonMode.OpenNowPay);
            }

            if (openFreeButton) {
                openFreeButton.SetActive(btnMode == ButtonMode.OpenFree);
            }

            if (buyButton) {
                buyButton.SetActive(btnMode == ButtonMode.Buy);
            }

            if (btnMode == ButtonMode.OpenNowPay && openPayValue != null)
            {
                // Starts with the chest's hard buy price, and LobbyChestHint may overwrite it
                // every frame during a countdown.
                openPayValue.text = chest.GetPriceBuyHard().ToString();
            }
        }

        public void UpdateSpeedUpPrice(string priceString, bool isReal = false)
        {
            // Both price labels are written whatever button is shown, and the table is
            // repositioned to fit the new text width.
            openPayValue.text = priceString;
            btnBuyValue.text = priceString;
            openPayTable.Reposition();

            if (buyButton)
            {
                // The coin is hidden for real-money prices.
                buyButtonCoin.SetActive(!isReal);
                buyButtonTable.Reposition();
            }
        }
    }
}

/*
 * Shows one reward line of a chest hint: either a card rarity plus text, with both money icons
 * hidden, or a soft or hard money amount, with the rarity markers hidden.
 */
using UnityEngine;

namespace UI.Chest
{
    public class LobbyChestHintContentItem : MonoBehaviour
    {
        public GameObject[] rarity;
        public GameObject softIcon;
        public GameObject hardIcon;
        public UILabel description;

        public void Set(int rarityIndex, string text)
        {
            // rarityIndex is 1-based: 1 activates rarity[0], and 0 or an index past the array
            // leaves every marker off.
            for (int i = 0; i < rarity.Length; i++)
                rarity[i].SetActive(rarityIndex - 1 == i);
            softIcon.SetActive(false);
            hardIcon.SetActive(false);
            description.text = text;
        }

        public void SetMoney(int count, bool hard)
        {
            foreach (var item in rarity)
                item.SetActive(false);
            hardIcon.SetActive(hard);
            softIcon.SetActive(!hard);
            description.text = count.ToString();
        }
    }
}

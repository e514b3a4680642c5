/*
 * Shows exactly one of two serialized objects, the enabled or the disabled chest look, chosen by
 * the flag.
 */
using UnityEngine;

namespace UI.Chest
{
    public class DailyBonusChestView : MonoBehaviour
    {
        [SerializeField] protected GameObject _enabled;
        [SerializeField] protected GameObject _disabled;

        public void SetVisibiliy(bool isEnabled)
        {
            _enabled.SetActive(isEnabled);
            _disabled.SetActive(!isEnabled);
        }
    }
}

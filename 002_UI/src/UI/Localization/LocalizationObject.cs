/*
 * Takes the current text of each listed label as its locale key at Start, replaces it with the
 * localized text, and reapplies every key whenever the locale switches. After each pass, each
 * input's default text is copied from its label and OnLablesLocalized is raised.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Localization
{
    public class LocalizationObject : MonoBehaviour
    {
        public UILabel[] Labels;

        public UIInput[] inputsWithDefaultText;

        public event Action OnLablesLocalized;

        /// <summary>
        /// Maps each label to its key; filled by SetLabelKey and walked on every locale switch.
        /// </summary>
        private Dictionary<UILabel, string> mLocLabels;

        private void Awake()
        {
            mLocLabels = new Dictionary<UILabel, string>();
        }

        private void Start()
        {
            if (Labels != null && Labels.Length > 0)
            {
                for (int i = 0; i < Labels.Length; i++)
                {
                    if (Labels[i] != null)
                    {
                        SetLabelKey(Labels[i]);
                    }
                }
            }

            Locale.OnLocaleSwitch += UpdateLocalization;
            OnAfterLocalization();
        }

        public void SetLabelKey(UILabel label)
        {
            string key = label.text.Trim();
            // Dictionary.Add throws if the same label is registered twice.
            mLocLabels.Add(label, key);
            label.text = Locale.GetText(key);
        }

        public void UpdateLocalization()
        {
            foreach (var kv in mLocLabels)
            {
                kv.Key.text = Locale.GetText(kv.Value);
            }

            OnAfterLocalization();
        }

        private void OnAfterLocalization()
        {
            if (inputsWithDefaultText != null && inputsWithDefaultText.Length > 0)
            {
                foreach (var input in inputsWithDefaultText)
                {
                    if (input.label != null)
                    {
                        // Copied after the labels are localized, so the input's default text takes
                        // on the new locale's wording.
                        input.defaultText = input.label.text;
                    }
                }
            }

            OnLablesLocalized.Fire();
        }

        void OnDestroy()
        {
            Locale.OnLocaleSwitch -= UpdateLocalization;
        }
    }
}

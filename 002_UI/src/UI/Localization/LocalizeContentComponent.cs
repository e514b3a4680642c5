/*
 * Shows the LocaleInfoList entry whose locale equals the current locale and hides the rest,
 * falling back to defaultLocaleGo when nothing matches; this runs at Start and again on each
 * locale switch.
 */
using System;
using UnityEngine;

namespace UI.Localization
{
    public class LocalizeContentComponent : MonoBehaviour
    {
        [Serializable]
        public class LocaleInfo
        {
            public string locale;
            public GameObject gameObject;
        }

        public GameObject defaultLocaleGo;

        public LocaleInfo[] LocaleInfoList;

        void Start()
        {
            UpdateLocalization();
            Locale.OnLocaleSwitch += UpdateLocalization;
        }

        void OnDestroy()
        {
            Locale.OnLocaleSwitch -= UpdateLocalization;
        }

        void UpdateLocalization()
        {
            bool localeFound = false;
            // The default is hidden first and turned on again only if no entry matched; with no
            // current locale, every entry is hidden and the default is shown.
            defaultLocaleGo.SetActive(false);
            LocaleInfoList.ForEach(x =>
            {
                if (Locale.currentLocale != null && Locale.currentLocale.locale == x.locale)
                {
                    localeFound = true;
                    // Every entry whose locale matches is shown, so duplicate locales all become
                    // active.
                    x.gameObject.SetActive(true);
                }
                else
                {
                    x.gameObject.SetActive(false);
                }
            });

            if (!localeFound)
            {
                defaultLocaleGo.SetActive(true);
            }
        }
    }
}

/*
 * Shows each object whose name ends with the current locale code, hides the others, and shows
 * defaultGameObject only when none is shown.
 */
using UnityEngine;

namespace UI.Localization
{
	public class LocalizedGameObjectByName : MonoBehaviour
	{
        public GameObject[] gameObjects;

        public GameObject defaultGameObject;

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
			var anyShown = false;

		    foreach (var go in gameObjects)
		    {
                // Suffix match: an object named "Logo_en" is shown for locale "en"; with no
                // current locale, every object is hidden.
                var isValid = Locale.currentLocale != null && go.name.EndsWith(Locale.currentLocale.locale);
                go.SetActive(isValid);
                anyShown = anyShown || isValid;
		    }

		    if (defaultGameObject)
		    {
		        defaultGameObject.SetActive(!anyShown);
		    }
		}
	}
}

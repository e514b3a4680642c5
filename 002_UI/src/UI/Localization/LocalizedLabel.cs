/*
 * Uses the label's authored text as its locale key and shows the localized text at Start and after
 * each locale switch.
 */
using UnityEngine;

namespace UI.Localization
{
	[RequireComponent(typeof(UILabel))]
	public class LocalizedLabel : MonoBehaviour
	{
		string _key;

		UILabel _target;

	    private void Awake()
	    {
	        _target = GetComponent<UILabel>();
	        // The key is captured in Awake, before Start overwrites the text, so later switches
	        // still look up the original key.
	        _key = _target.text;
	    }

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
			_target.text = Locale.GetText(_key);
		}
	}

}

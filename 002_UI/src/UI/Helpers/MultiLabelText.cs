using UnityEngine;

namespace UI.Helpers
{
	/// <summary>
	/// When you have a lot of dublicated labels with similer texts, you can use this component to assign all labels on
	/// 	the object.
	/// By default - labels would be assigned automatically, but you can also define prefined texts directly
	/// 	in the editor mode.
	/// </summary>
	[ExecuteInEditMode]
	public class MultiLabelText : MonoBehaviour
	{
		/// <summary>
		/// Use to manualy synchronize all texts.
		/// </summary>
		public string text	{
			set	{
				_currentTextValue = value;
				if( capitaliseAll )
				{
					// A null value throws here when capitaliseAll is set.
					labels.ForEach(label => label.text = value.ToUpper());
				}
				else
				{
					labels.ForEach(label => label.text = value);
				}
			}
		}
		public bool capitaliseAll;
		public bool autoAssignLabels = true;
		public string predefinedText;


		public UILabel[] labels;
		private string _currentTextValue;
		/// <summary>
		/// Runs in the editor because of ExecuteInEditMode, keeping every label in step with
		/// predefinedText.
		/// </summary>
		private void OnValidate()
		{
			if (autoAssignLabels)
			{
				labels = transform.GetComponentsInChildren<UILabel>();
			}

			// With manual labels and unchanged text, nothing is rewritten; auto-assigned labels
			// are always refreshed.
			if (!autoAssignLabels && predefinedText == _currentTextValue)
			{
				return;
			}

			text = predefinedText;
		}
	}
}

/*
 * Shows cup progress toward the next arena as "cups/target" text and a bar. At max level it shows
 * a full bar and only the cup count, without the icon. Any serialized reference may be absent, and
 * the table is repositioned after each update.
 */
using Main;
using Model.Profile;
using UnityEngine;

namespace UI.Lobby
{
	public class CupsProgressView : MonoBehaviour
	{
		[SerializeField] protected GameObject cupsIcon;
		[SerializeField] protected UILabel progress;
		[SerializeField] protected UITable progressTable;
		[SerializeField] protected UIProgressBar progressBar;
		
		public void Set(int userCups, int prevArenaCups, int nexArenaCups)
		{
			if (cupsIcon)
			{
				cupsIcon.SetActive(true);
			}

			if (progress)
			{
				progress.text = string.Format("{0}/{1}", userCups, nexArenaCups);
			}

			if (progressBar)
			{
				// The bar shows the fraction of the span between the two thresholds. For example,
				// prev 100, next 200 and user 150 give 0.5. Fewer cups than prev gives 0, and more
				// than next clamps to 1.
				progressBar.value = Mathf.Clamp01((float)Mathf.Max(userCups - prevArenaCups, 0) / (nexArenaCups - prevArenaCups));
			}

			if (progressTable)
			{
				progressTable.Reposition();
			}
		}

		public void SetMaxLevel(int cups)
		{
			if (progressBar)
			{
				progressBar.value = 1;
			}

			if (cupsIcon)
			{
				cupsIcon.SetActive(false);
			}

			if (progress)
			{
				progress.text = cups.ToString();
			}

			if (progressTable)
			{
				progressTable.Reposition();
			}
		}
	}
}

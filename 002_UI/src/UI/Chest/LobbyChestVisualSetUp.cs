/*
 * Turns on the chest object whose config entry matches the given visual type and turns off all the
 * others. ChestVisualTypes.None shows none of them and swaps the not-empty container for the empty
 * one.
 */
using System.Collections.Generic;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;

namespace UI.Chest
{
	public class LobbyChestVisualSetUp : MonoBehaviour
	{
		public List<ChestVisualConfig> config;
		public GameObject notEmptyContainer;
		public GameObject emptyContainer;

		public void SetChestVisual(ChestVisualTypes type)
		{
			foreach (var v in config)
				v.chest.SetActive(v.type == type);

			notEmptyContainer.SetActive(type != ChestVisualTypes.None);
			emptyContainer.SetActive(type == ChestVisualTypes.None);
		}

		[System.Serializable]
		public class ChestVisualConfig
		{
			public GameObject chest;
			public ChestVisualTypes type;
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using Main;
using UnityEngine;

namespace UI.Lobby
{
	/// <summary>
	/// Shows the icon, background and shadow for an arena. It replaces the children of up to three
	/// optional parents with instances of the matching prefabs from views. On start it waits for
	/// game initialization and shows the profile's arena, and SetArenaId switches the arena later.
	/// Repeating the current id does nothing.
	/// </summary>
	public class ArenaViewInitializer : MonoBehaviour
	{
		[Serializable]
		public class ArenaView
		{
			public UIWidget iconPrefab;
			public UIWidget backPrefab;
			public UIWidget shadowPrefab;
		}

		[SerializeField] protected List<ArenaView> views;
		[SerializeField] protected GameObject iconParent;
		[SerializeField] protected Transform backParent;
		[SerializeField] protected Transform shadowParent;

		/// <summary>
		/// Starts at 0, so an initial id of 0 is treated as already shown.
		/// </summary>
		private int _currentArenaId;
		
		[UsedImplicitly]
		private IEnumerator Start()
		{
			yield return Game.WaitForInitialization();
			SetView(Game.GetModel().profileController.profile.arenaId);
		}

		public void SetArenaId(int id)
		{
			SetView(id);
		}

		private void SetView(int id)
		{
			// Skipping here avoids destroying and rebuilding identical children.
			if (_currentArenaId == id)
			{
				return;
			}
			_currentArenaId = id;

			if (iconParent != null)
			{
				GameObjectUtils.ClearChildren(iconParent.transform);
			}
			if (backParent != null)
			{
				GameObjectUtils.ClearChildren(backParent.transform);
			}
			if (shadowParent != null)
			{
				GameObjectUtils.ClearChildren(shadowParent.transform);
			}

			// Ids are 1-based, so id 1 maps to views[0]. An id below 1 or above the count throws
			// ArgumentOutOfRangeException.
			ArenaView view = views[id - 1];

			// Each part is optional: a missing parent or a missing prefab simply leaves that slot
			// empty.
			if (iconParent != null && view.iconPrefab != null)
			{
				GameObjectUtils.AddChildSimple(iconParent.transform, view.iconPrefab, true, true);
			}
			if (backParent != null && view.backPrefab != null)
			{
				GameObjectUtils.AddChildSimple(backParent.transform, view.backPrefab, true, true);
			}
			if (shadowParent != null && view.shadowPrefab != null)
			{
				GameObjectUtils.AddChildSimple(shadowParent.transform, view.shadowPrefab, true, true);
			}
		}
	}
}

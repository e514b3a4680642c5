/*
 * Activates each listed object whose id equals the argument and deactivates all the others, so
 * entries that share an id switch together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Helpers
{
	public class SetActiveById : MonoBehaviour
	{
		[Serializable]
		public class GameObjectById
		{
			public GameObject gameObject;
			public int id;
		}
		public List<GameObjectById> containers;

		public void Set(int id)
		{
			foreach (var gameObjectById in containers)
			{
				gameObjectById.gameObject.SetActive(id == gameObjectById.id);
			}
		}
	}
}

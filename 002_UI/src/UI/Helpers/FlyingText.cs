/*
 * Spawns a FlyingText prefab under a transform and sets its text and colour. It undoes the
 * accumulated scale so the text keeps its unscaled size, then moves it by direction over duration
 * with a DOTween tween and destroys it at the end. Being disabled also destroys it.
 */
using System;
using DG.Tweening;
using UI.Components;
using UnityEngine;

namespace UI.Helpers
{
	public class FlyingText : MonoBehaviour
	{
		public UILabel textLabel;
		public float duration = 2;
		public Vector3 direction = new Vector3(0, 1, 0);

		public static void StartEffect(Transform t, String value, Color textColor)
		{
			var ft = PrefabsCreator.CreatePrefab<FlyingText>(PrefabsCreator.Prefabs.FlyingText,
                t, false);
			ft.textLabel.text = value;
			ft.textLabel.color = textColor;
			ft.transform.localScale = InverseVector3(ScaleByHierarhy(ft.textLabel.transform));
			ft.transform.DOLocalMove(ft.direction, ft.duration).OnComplete(() => Destroy(ft.gameObject));
		}

		public static Vector3 ScaleByHierarhy(Transform t)
		{
			Vector3 res = new Vector3(1, 1, 1);
			// The loop stops at the root, so the root's own scale is not included.
			while (t.parent != null)
			{
				Vector3 scale = t.localScale;
				res.x *= scale.x;
				res.y *= scale.y;
				res.z *= scale.z;
				t = t.parent;
			}
			return res;
		}

		public static Vector3 InverseVector3(Vector3 v)
		{
			// A zero component gives an infinite result.
			return new Vector3(1.0f / v.x, 1.0f / v.y, 1.0f / v.z);
		}

		private void OnDisable()
		{
			Destroy(gameObject);
		}
	}
}

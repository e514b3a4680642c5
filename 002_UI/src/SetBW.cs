/*
 * Switches every descendant that carries an IExtShaderUI component between the grayscale and
 * default shader types. BWOnOff keeps a cached list of holders and rebuilds it on request, on
 * first use, or when any cached transform has been destroyed. The rebuild is a recursive walk over
 * this object's children, guarded by a shared counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

public class SetBW : MonoBehaviour
{
	private List<ExtShaderUIHolder> _items;
	private int _safeCounter;

	private struct ExtShaderUIHolder
	{
		[NotNull]
		public Transform transform;
		[NotNull]
		public IExtShaderUI extShaderUI;

		public void SetShaderType(ExtShaderUISprite.EShaderType shaderType)
		{
			if (!isValid)
			{
				return;
			}
			extShaderUI.shaderType = shaderType;
		}

		public bool isValid
		{
			// Unity's implicit Transform-to-bool conversion makes this false once the transform
			// has been destroyed.
			get { return transform; }
		}
	}

	public void BWOnOff(bool bw, bool updateList = false)
	{
		if (updateList || _items == null)
		{
			FillItems();
		}
		// After a requested refill the list is fresh, so the stale-entry check only runs on the
		// cached path.
		if (!updateList && _items != null)
		{
			var hasInvalidItem = _items.Any(x => !x.isValid);
			if (hasInvalidItem)
			{
				FillItems();
			}
		}
		if (_items == null)
		{
			throw new InvalidOperationException("_items == null");
		}
		foreach (var item in _items)
		{
			item.SetShaderType(bw
				? ExtShaderUISprite.EShaderType.GrayScale
				: ExtShaderUISprite.EShaderType.Default);
		}
	}

	private void FillItems()
	{
		// Reset per rebuild so the limit applies to each walk separately.
		_safeCounter = 0;
		if (_items == null)
		{
			_items = new List<ExtShaderUIHolder>();
		}
		else
		{
			_items.Clear();
		}
		FindAllTransforms(transform);
	}

	private void FindAllTransforms(Transform srcTransform)
	{
		if (_safeCounter > 1000)
		{
			return;
		}

		foreach (Transform child in srcTransform)
		{
			if (child.childCount > 0)
			{
				// Descendants are visited first, so they are added to the list before their
				// parent.
				FindAllTransforms(child);
			}

			if (!child)
			{
				continue;
			}

			if (!child.gameObject)
			{
				continue;
			}
			var ext = child.GetComponent<IExtShaderUI>();
			if (ext != null)
			{
				_items.Add(new ExtShaderUIHolder
				{
					transform = child,
					extShaderUI = ext,
				});
			}

			// Once more than 1000 children are counted, new recursive calls return at once, though
			// loops already running still finish.
			_safeCounter++;
		}
	}
}

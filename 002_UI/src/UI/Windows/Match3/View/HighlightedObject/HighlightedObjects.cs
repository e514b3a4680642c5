using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Windows.Match3.View.HighlightedObject
{
    /// <summary>
    /// One tutorial highlight; disposing it undoes the highlight.
    /// </summary>
    public interface IHighlightedObject : IDisposable
    {
    }

    /// <summary>
    /// Moves an object and its children onto the highlight layer; Dispose puts their layers back.
    /// </summary>
    public class LayerBasedHighlightedObject : IHighlightedObject
    {
        private readonly Dictionary<GameObject, int> _layers = new Dictionary<GameObject, int>();

        public LayerBasedHighlightedObject(GameObject target, int highlightLayer)
        {
            SetLayer(target.transform, highlightLayer);
        }

        private void SetLayer(Transform t, int layer)
        {
            _layers[t.gameObject] = t.gameObject.layer;
            t.gameObject.layer = layer;
            foreach (Transform child in t)
                SetLayer(child, layer);
        }

        public void Dispose()
        {
            foreach (var pair in _layers)
            {
                if (pair.Key != null)
                    pair.Key.layer = pair.Value;
            }
            _layers.Clear();
        }
    }

    /// <summary>
    /// Moves an object under the highlight root; Dispose restores its parent, its place among its siblings and its position,
    /// or destroys it when its parent has been destroyed meanwhile, as it would have been with it.
    /// </summary>
    public class HierarchyBasedHighlightedObject : IHighlightedObject
    {
        private readonly Transform _target;
        private readonly Transform _parent;
        private readonly int _siblingIndex;
        private readonly Vector3 _localPosition;

        public HierarchyBasedHighlightedObject(GameObject target, Transform highlightRoot)
        {
            _target = target.transform;
            _parent = _target.parent;
            _siblingIndex = _target.GetSiblingIndex();
            _localPosition = _target.localPosition;
            _target.parent = highlightRoot;
        }

        public void Dispose()
        {
            if (_target == null)
                return;
            if (_parent == null && !ReferenceEquals(_parent, null))
            {
                UnityEngine.Object.Destroy(_target.gameObject);
                return;
            }
            _target.parent = _parent;
            _target.SetSiblingIndex(_siblingIndex);
            _target.localPosition = _localPosition;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace M3.Components
{
    /// <summary>
    /// Highlights the cells of a path on the field: one mark a cell, placed at the cell's position.
    /// </summary>
    public class Match3FieldPathHilite : MonoBehaviour
    {
        private readonly List<GameObject> _marks = new List<GameObject>();
        private PointsPath _path;

        public void Setup(PointsPath path)
        {
            _path = path;
        }

        public void ShowEffect()
        {
            ClearEffect();
            foreach (var p in _path)
            {
                var mark = new GameObject("hilite " + p);
                mark.transform.parent = transform;
                mark.transform.localPosition = new Vector3(p.x, p.y, 0);
                _marks.Add(mark);
            }
        }

        public void ClearEffect()
        {
            _marks.ForEach(Destroy);
            _marks.Clear();
        }
    }
}

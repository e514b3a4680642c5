using System;
using UnityEngine;

namespace M3.Components
{
    /// <summary>
    /// Highlights the cells of a suggested path on the field.
    /// </summary>
    public class Match3FieldPathHilite : MonoBehaviour
    {
        public void Setup(PointsPath path)
        {
            throw new NotImplementedException("match-3");
        }

        public void ShowEffect()
        {
            throw new NotImplementedException("match-3");
        }

        public void ClearEffect()
        {
            throw new NotImplementedException("match-3");
        }
    }
}

// Stand-in for NGUI's layout parts (UIPanel, UIScrollView, UIGrid, UITable, UICenterOnChild, TweenPosition): there are no widget
// sizes or anchors, so grids and tables lay children out in fixed cells and centring takes effect at once.
using System;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    // Nothing to recompute: no anchors are kept.
    public void ResetAndUpdateAnchors()
    {
    }
}

public class UIScrollView : MonoBehaviour
{
    private Vector3 _start;

    public UIPanel panel => GetComponent<UIPanel>();

    private void Awake() => _start = transform.localPosition;

    // Scrolls back to where the view began.
    public void ResetPosition() => transform.localPosition = _start;

    public void MoveRelative(Vector3 relative) => transform.localPosition += relative;
}

// Reposition places the active children in a row, cellWidth apart; repositionNow does it on the next Update.
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200;
    public bool repositionNow;

    public void Reposition()
    {
        repositionNow = false;
        int i = 0;
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf)
                child.localPosition = new Vector3(i++ * cellWidth, 0, child.localPosition.z);
        }
    }

    private void Update()
    {
        if (repositionNow)
            Reposition();
    }
}

// Without widget sizes a table lays out as a grid.
public class UITable : UIGrid
{
}

// The target counts as centred at once (no spring runs): onCenter, then onFinished.
public class UICenterOnChild : MonoBehaviour
{
    public Action<GameObject> onCenter;
    public Action onFinished;

    public void CenterOn(Transform target)
    {
        onCenter?.Invoke(target.gameObject);
        onFinished?.Invoke();
    }
}

// Moves localPosition from `from` to `to` (forward) or back over `duration` seconds of the frame loop, then disables itself.
public class TweenPosition : MonoBehaviour
{
    public Vector3 from, to;
    public float duration = 1;
    private float _factor;
    private int _direction;

    public void Play(bool forward)
    {
        _direction = forward ? 1 : -1;
        enabled = true;
    }

    private void Update()
    {
        if (_direction == 0)
            return;
        _factor = Mathf.Clamp01(_factor + _direction * (duration > 0 ? Time.deltaTime / duration : 1));
        transform.localPosition = new Vector3(from.x + (to.x - from.x) * _factor, from.y + (to.y - from.y) * _factor, from.z + (to.z - from.z) * _factor);
        if (_factor == (_direction > 0 ? 1 : 0))
        {
            _direction = 0;
            enabled = false;
        }
    }
}

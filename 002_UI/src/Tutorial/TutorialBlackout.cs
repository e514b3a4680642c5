/*
 * Fades a widget between a transparent and a blackout color. Update moves _currentState within
 * [0,1] at _colorChangeSpeed per second, in the direction of _stateChangeSpeed (+1 or -1). Once a
 * fade-out reaches transparent, it deactivates the object, which stops further Updates.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Tutorial {

  public class TutorialBlackout : MonoBehaviour {

    [SerializeField]
    [NotNull]
    protected UIWidget _widget;

    [SerializeField]
    protected float _colorChangeSpeed = 0.3f;

    [SerializeField]
    [NotNull]
    protected Color _blackoutColor;

    [SerializeField]
    [NotNull]
    protected Color _transparentColor;

    float _currentState;
    float _stateChangeSpeed;

    public void ActivateBlackout() {
      _stateChangeSpeed = 1;
      ActivateWidget();
    }

    public bool isActive { get { return _widget.gameObject.activeSelf; } }

    /// <summary>
    /// Re-activating mid fade-out only reverses direction.
    /// </summary>
    void ActivateWidget() {
      if (_widget.gameObject.activeSelf) {
        return;
      }

      _widget.gameObject.SetActive(true);
      Update();
    }

    public void DeactivateBlackout() {
      _stateChangeSpeed = -1;
    }

    [UsedImplicitly] // From unity
    void Update() {
      // At the default 0.3, a full fade in either direction takes about 1 / 0.3 ≈ 3.3 seconds.
      _currentState = Mathf.Clamp01(_currentState + _stateChangeSpeed * _colorChangeSpeed * Time.deltaTime);

      var targetColor = Color.Lerp(_transparentColor, _blackoutColor, _currentState);
      _widget.color = targetColor;

      if (targetColor == _transparentColor && _stateChangeSpeed < 0) {
        _widget.gameObject.SetActive(false);
      }
    }

  }

}

using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;

namespace Tutorial {

  public class TutorialHintView : MonoBehaviour {

    [SerializeField]
    [NotNull]
    protected UILabel _label;

    [SerializeField]
    protected float _openAnimationTime = 0.2f;

    [SerializeField]
    protected Ease _openEase = Ease.InCirc;

    [SerializeField]
    protected float _closeAnimationTime = 0.2f;

    [SerializeField]
    protected Ease _closeEase = Ease.OutCirc;

    /// <summary>
    /// The object is activated after the scale tween is set, so it opens growing from 0.1 to 1; a
    /// close tween still running is killed first.
    /// </summary>
    public void SetupAndShow(string text) {
      _label.text = text;

      transform.DOKill();
      transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
      transform.DOScale(1, _openAnimationTime).SetEase(_openEase);
      gameObject.SetActive(true);
    }

    public void CloseHint() {
      // This component starts no coroutines itself; any running on it are stopped before the
      // closing tween.
      StopAllCoroutines();

      transform
        .DOScale(0.1f, _closeAnimationTime)
        .SetEase(_closeEase)
        .OnComplete(() => {
          gameObject.SetActive(false);
        });
    }

  }

}

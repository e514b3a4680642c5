/*
 * Scene-side tutorial view: owns the click blocker and blackout and keeps arrows, hints and
 * highlights in dictionaries keyed by name or object. Allocate/Free pairs create instances under
 * their roots and destroy them. Allocating a name twice throws from Dictionary.Add, and using a
 * name that was never allocated or was already freed throws KeyNotFoundException. After Shutdown
 * the activating calls return early while hiding and deactivating calls still run. isWorking
 * reports whether anything is still on screen or allocated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;
using Tutorial.Base;
using UI.Windows.Match3.View.HighlightedObject;
using UnityEngine;

namespace Tutorial {
    public class TutorialView : MonoBehaviour, ITutorialView {
        [SerializeField]
        [NotNull]
        protected Animator _animator;
        [SerializeField]
        [NotNull]
        protected TutorialArrowView _arrowPrefab;
        [SerializeField]
        [NotNull]
        protected Transform _arrowsRoot;
        [SerializeField]
        [NotNull]
        protected GameObject _clickBlocker;
        [SerializeField]
        [NotNull]
        protected TutorialBlackout _blackout;
        [SerializeField]
        [NotNull]
        protected Transform _highlightRoot;
        [SerializeField]
        [NotNull]
        protected TutorialHintView _hintPrefab;
        [SerializeField]
        protected TutorialHintView[] _hintTemplates;
        [SerializeField]
        [NotNull]
        protected Transform _hintsRoot;
        /// <summary>
        /// Arrows are created inactive by AllocateArrow and stay in this map until FreeArrow or
        /// Shutdown destroys them.
        /// </summary>
        readonly Dictionary<string, TutorialArrowView> _arrows = new Dictionary<string, TutorialArrowView>();
        /// <summary>
        /// Keyed by the TutorialObject itself, so the same object cannot be highlighted twice at
        /// once.
        /// </summary>
        readonly Dictionary<TutorialObject, IHighlightedObject> _highlightedObjects = new Dictionary<TutorialObject, IHighlightedObject>();

        readonly Dictionary<string, TutorialHintView> _hints = new Dictionary<string, TutorialHintView>();
        /// <summary>
        /// Set by Shutdown and not cleared anywhere in this class.
        /// </summary>
        bool _isShutdowned;

        public void ActivateClickBlocker() {
            if (_isShutdowned) {
                return;
            }

            _clickBlocker.SetActive(true);
        }


        /// <summary>
        /// Not guarded by _isShutdowned, so Shutdown itself can call it.
        /// </summary>
        public void DeactivateClickBlocker() {
            _clickBlocker.SetActive(false);
        }

        public void ActivateBlackout() {
            if (_isShutdowned) {
                return;
            }

            _blackout.ActivateBlackout();
        }

        public void DeactivateBlackout() {
            _blackout.DeactivateBlackout();
        }

        public void AllocateArrow(string arrowName, string arrowTemplate = null) {
            // Created under _arrowsRoot and immediately deactivated; ShowArrow makes it visible.
            var arrow = GameObjectUtils.AddChildSimple(_arrowsRoot, _arrowPrefab, true, true);
            arrow.gameObject.SetActive(false);
            arrow.gameObject.name = arrowName;
            _arrows.Add(arrowName, arrow);
        }

        public void ShowArrow(string arrowName) {
            if (_isShutdowned) {
                return;
            }

            _arrows[arrowName].gameObject.SetActive(true);
        }

        public void SetArrowRotation(string arrowName, float angle) {
            var arrow = _arrows[arrowName];
            arrow.transform.SetRotation2D(angle);
        }

        public void ShowArrow(string arrowName, Transform pointerPosition, float angle, float distanceFromCenter) {
            if (_isShutdowned) {
                return;
            }

            var arrow = _arrows[arrowName];

            var position = pointerPosition.position;
            // The arrow sits distanceFromCenter away from the pointer in the direction of angle,
            // measured clockwise from up: with distance 100, angle 0 gives offset (0, 100) and
            // angle 90 gives (100, 0).
            var offset = new Vector3(distanceFromCenter * Mathf.Sin(angle * Mathf.Deg2Rad), distanceFromCenter * Mathf.Cos(angle * Mathf.Deg2Rad));
            arrow.transform.position = position + offset;
            arrow.transform.SetRotation2D(angle);

            arrow.gameObject.SetActive(true);
        }

        public void HideArrow(string arrowName) {
            _arrows[arrowName].gameObject.SetActive(false);
        }

        /// <summary>
        /// Removed from the map before destruction so the name can be allocated again straight
        /// away.
        /// </summary>
        public void FreeArrow(string arrowName) {
            var arrow = _arrows[arrowName];
            _arrows.Remove(arrowName);
            Destroy(arrow.gameObject);
        }

        public void AllocateHint(string hintName, string hintTemplate = null) {
            var template = _hintPrefab;
            // A named template is looked up by GameObject name among _hintTemplates; an unknown
            // name falls back to _hintPrefab without error.
            if (!hintTemplate.IsNullOrEmpty()) {
                template = _hintTemplates.FirstOrDefault(x => x.name == hintTemplate) ?? _hintPrefab;
            }

            var hint = GameObjectUtils.AddChildSimple(_hintsRoot, template, true, true);
            hint.gameObject.SetActive(false);
            hint.gameObject.name = hintName;
            _hints.Add(hintName, hint);
        }

        public void SetHintTextAndShow(string hintName, string hintText, IDictionary<string, object> parameters = null) {
            if (_isShutdowned) {
                return;
            }

            // The text argument is a locale key, resolved through the current locale with optional
            // parameters.
            _hints[hintName].SetupAndShow(Locale.currentLocale.GetText(hintText, parameters));
        }


        public void SetHintPosition(string hintName, Transform hintPosition) {
            _hints[hintName].transform.position = hintPosition.position;
        }

        public void ShowHint(string hintName) {
            if (_isShutdowned) {
                return;
            }

            _hints[hintName].gameObject.SetActive(true);
        }

        public void ShowHint(string hintName, Transform hintPosition) {
            if (_isShutdowned) {
                return;
            }

            _hints[hintName].transform.position = hintPosition.position;
            _hints[hintName].gameObject.SetActive(true);
        }

        /// <summary>
        /// Only starts the close tween; the object deactivates when the tween completes, so a
        /// FreeHint right after destroys it mid-animation.
        /// </summary>
        public void HideHint(string hintName) {
            _hints[hintName].CloseHint();
        }

        public void FreeHint(string hintName) {
            var hint = _hints[hintName];
            _hints.Remove(hintName);
            Destroy(hint.gameObject);
        }

        public void SetAnimationTrigger(string triggerName) {
            _animator.SetTrigger(triggerName);
        }

        public void ResetAnimationTrigger(string triggerName) {
            _animator.ResetTrigger(triggerName);
        }

        public void StartHighlight([NotNull] TutorialObject objectToHighlight) {
            if (_isShutdowned) {
                return;
            }

            // Checked after the shutdown test, so after Shutdown a null argument returns quietly
            // instead of throwing.
            if (objectToHighlight == null) {
                throw new ArgumentNullException("objectToHighlight");
            }

            // Objects carrying a UIPanel are highlighted through a layer-based wrapper using
            // _highlightRoot's layer; anything else gets a hierarchy-based wrapper around
            // _highlightRoot.
            IHighlightedObject highlightedObjectWrapper = objectToHighlight.GetComponent<UIPanel>() != null
                ? new LayerBasedHighlightedObject(objectToHighlight.gameObject, _highlightRoot.gameObject.layer)
                : (IHighlightedObject)new HierarchyBasedHighlightedObject(objectToHighlight.gameObject, _highlightRoot);

            _highlightedObjects.Add(objectToHighlight, highlightedObjectWrapper);
            TutorialLog.Write("[TV] StartHighlight {0}", objectToHighlight);
        }

        /// <summary>
        /// Throws if the object was not highlighted; the wrapper is disposed before its entry is
        /// removed.
        /// </summary>
        public void StopHighlight(TutorialObject objectToStopHighlight) {
            _highlightedObjects[objectToStopHighlight].Dispose();
            _highlightedObjects.Remove(objectToStopHighlight);
            TutorialLog.Write("[TV] StopHighlight {0}", objectToStopHighlight);
        }

        public void StopAllHighlights() {
            TutorialLog.Write("[TV] StopAllHighlights");
            _highlightedObjects.Values.ForEach(x => x.Dispose());
            _highlightedObjects.Clear();
        }

        public Transform GetArrowTransform(string arrowName) {
            return _arrows[arrowName].transform;
        }

        public MonoBehaviour behaviour { get { return this; } }

        /// <summary>
        /// The shut-down flag is set first so that later activation calls are ignored. It then
        /// clears highlights, starts the blackout fade-out, hides the blocker and destroys all
        /// arrows and hints.
        /// </summary>
        public void Shutdown() {
            _isShutdowned = true;
            TutorialLog.Write("[TV] Shutdown");
            StopAllHighlights();
            DeactivateBlackout();
            DeactivateClickBlocker();

            _arrows.Values.ForEach(x => Destroy(x.gameObject));
            _arrows.Clear();

            _hints.Values.ForEach(x => Destroy(x.gameObject));
            _hints.Clear();
        }

        /// <summary>
        /// Used by TutorialExecutionContext.isRunning. The blackout counts as active until its
        /// fade-out has finished and deactivated it, so this stays true up to about 3.3 s after
        /// DeactivateBlackout at the default fade speed.
        /// </summary>
        public bool isWorking { get {
            if (_isShutdowned) {
                return false;
            }

            if (_clickBlocker.activeSelf) {
                return true;
            }

            if (_blackout.isActive) {
                return true;
            }

            if (_arrows.Count > 0) {
                return true;
            }

            if (_highlightedObjects.Count > 0) {
                return true;
            }

            if (_hints.Count > 0) {
                return true;
            }

            return false;
        } }
    }
}

using System.Collections.Generic;
using M3.Animations;
using UnityEngine;

namespace Tutorial.Base
{
    /// <summary>
    /// What a lesson shows on screen: click blocker, blackout, hints, arrows and highlights.
    /// </summary>
    public interface ITutorialView
    {
        MonoBehaviour behaviour { get; }
        void ActivateClickBlocker();
        void DeactivateClickBlocker();
        void ActivateBlackout();
        void DeactivateBlackout();
        void AllocateArrow(string arrowName, string arrowTemplate = null);
        void ShowArrow(string arrowName);
        void ShowArrow(string arrowName, Transform pointerPosition, float angle, float distanceFromCenter);
        void HideArrow(string arrowName);
        void FreeArrow(string arrowName);
        void AllocateHint(string hintName, string hintTemplate = null);
        void SetHintTextAndShow(string hintName, string hintText, IDictionary<string, object> parameters = null);
        void ShowHint(string hintName);
        void ShowHint(string hintName, Transform hintPosition);
        void HideHint(string hintName);
        void FreeHint(string hintName);
        void StartHighlight(TutorialObject objectToHighlight);
        void StopHighlight(TutorialObject objectToStopHighlight);
        void StopAllHighlights();
    }

    /// <summary>
    /// A scene's view, battle animation player and tutorial objects, as the running lessons see them.
    /// </summary>
    public interface ITutorialExecutionContext
    {
        ITutorialView view { get; }
        ICompositeOfAnimations actionPlayer { get; }
        TutorialObject GetTutorialObject(string objectName);
        void Shutdown();
    }
}

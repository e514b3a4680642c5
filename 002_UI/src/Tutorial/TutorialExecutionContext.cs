/*
 * Scene component that plugs the scene's view and animation player into the model's tutorial
 * system. Start waits for the model provider to initialize, registers itself as the execution
 * context and starts event tracking. Update then drives the system every frame. OnDestroy stops
 * tracking, drops pending tutorials and detaches itself. If Model, Player or View is unassigned,
 * Start exits early and the system is never attached, so Update and OnDestroy do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using Model;
using Tutorial.Base;
using UnityEngine;

namespace Tutorial {

  public class TutorialExecutionContext : MonoBehaviour, ITutorialExecutionContext {

    public TutorialView View;
    public global::M3.Components.AnimationPlayer Player;
    public Components.GameModelProvider Model;

    TutorialSystem<IGameModel> _tutorialSystem;

    [UsedImplicitly] // From unity
    IEnumerator Start() {
      if (Model == null) {
        yield break;
      }

      if (Player == null) {
        yield break;
      }

      if (View == null) {
        yield break;
      }

      yield return Model.WaitForInitialization();

      var model = Model.GetModel();
      _tutorialSystem = model.tutorialSystem;
      _tutorialSystem.SetupExecutionContext(this);
      _tutorialSystem.StartTrackEvents();
    }

    public void OnDestroy() {
      if (_tutorialSystem == null) {
        return;
      }

      _tutorialSystem.StopTrackEvents();
      _tutorialSystem.DropPendedTutorials();
      _tutorialSystem.SetupExecutionContext(null);
    }

    [UsedImplicitly] // From unity
    void Update() {
      if (_tutorialSystem == null) {
        return;
      }

      _tutorialSystem.Update();
    }

    ITutorialView ITutorialExecutionContext.view {
      get { return View; }
    }

    M3.Animations.ICompositeOfAnimations ITutorialExecutionContext.actionPlayer {
      get { return Player; }
    }

    TutorialObject ITutorialExecutionContext.GetTutorialObject(string objectName) {
      return TutorialObject.GetTutorialObject(objectName);
    }

    public IEnumerable<TutorialObject> GetTutorialObjects(string objectName) {
      return TutorialObject.GetTutorialObjects(objectName);
    }

    public ITutorialSystem tutorialSystem {
      get { return _tutorialSystem; }
    }

    public void Shutdown() {
      View.Shutdown();
    }

    /// <summary>
    /// True while the view still shows anything (blocker, blackout, arrows, highlights, hints) or
    /// the animation player is running.
    /// </summary>
    public bool isRunning { get {
      if (View.isWorking) {
        return true;
      }

      if (Player.isRunning) {
        return true;
      }

      return false;
    } }

  }

}

/*
 * Base for custom scenario steps: OnStep appends an action on the view's behaviour whose lambda
 * creates the subclass's coroutine only when invoked.
 */
using System.Collections;
using M3.Animations;
using Tutorial.Base;

namespace Tutorial {

  public abstract class TutorialStep : ITutorialStep {

    public void OnStep(Scenario scenario) {
      scenario.AppendAction(scenario.view.behaviour, () => PlayCorotine(scenario.context));
    }

    protected abstract IEnumerator PlayCorotine(ITutorialExecutionContext executionContext);
  }

}

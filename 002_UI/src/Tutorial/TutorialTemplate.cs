/*
 * Describes one tutorial (name, start trigger, scenario builder and flags) and turns it into a
 * per-model TutorialItem through CreateTutorial. The item copies name, priority, recurrence and
 * the settable flags when created. It reads globalStepLimit, cancellable, unclosable, whenStart
 * and scenarioBuilder back through the template. Completion is kept in the model's user settings
 * rather than in the item.
 */
using Model;
using Tutorial.Base;
using NorleTia;
using Tutorial.Base.Conditions;

namespace Tutorial {
  public class TutorialTemplate : ITutorialTemplate<IGameModel> {
    
    public TutorialTemplate(
      string name, 
      IGameEventTriger whenStart, 
      ScenarioBuilder scenarioBuilder, 
      int priority = 0, 
      bool substituteTutorialsWithLowerPriority = false,
      bool allowRecurring = false,
      int globalStepLimit = -1,
      bool cancellable = false,
      bool unclosable = false
    ) 
    {
      this.name = name;
      this.whenStart = whenStart;
      this.scenarioBuilder = scenarioBuilder;
      this.allowRecurring = allowRecurring;
      this.priority = priority;
      this.substituteTutorialsWithLowerPriority = substituteTutorialsWithLowerPriority;
      this.globalStepLimit = globalStepLimit;
      this.cancellable = cancellable;
      this.unclosable = unclosable;
      // These two start as true for every template; urgentStart starts false, and all three are
      // changed with an object initializer after construction.
      skippableFromDebugMenu = true;
      isFirstStageTutorial = true;
    }
    
    /// <summary>
    /// Имя туториала, используется для ключей в настройках игрока.
    /// </summary>
    public string name { get; private set; }
  
    public IGameEventTriger whenStart { get; private set; }
    public ScenarioBuilder scenarioBuilder { get; private set; }
    public bool substituteTutorialsWithLowerPriority { get; private set; }
    public int priority { get; private set; }
    public bool allowRecurring { get; private set; }
    public int globalStepLimit { get; private set; }
    public bool cancellable { get; private set; }
    public bool unclosable { get; private set; }
    
    /// <summary>
    /// Left null, the item falls back to TutorialConditionAlwaysTrue.
    /// </summary>
    public ITutorialCondition additionalCondition { get; set; }
    
    public ITutorial CreateTutorial(IGameModel controller) {
      return new TutorialItem(this, controller);
    }

    public bool isFirstStageTutorial { get; set; }
    public bool skippableFromDebugMenu { get; set; }
    public bool urgentStart { get; set; }

    private class TutorialItem : ITutorial
    {
      const string COMPLETED_MARK = "1";

      readonly TutorialTemplate _template;
      readonly IGameModel _model;

      public TutorialItem(TutorialTemplate template, IGameModel model)
      {
        _template = template;
        _model = model;
        
        tutorialName = template.name;
        substituteTutorialsWithLowerPriority = template.substituteTutorialsWithLowerPriority;
        priority = template.priority;
        allowRecurring = template.allowRecurring;
        
        // Settable template properties are snapshotted here, so changing them on the template
        // later affects only items created afterwards.
        additionalStartCondition = template.additionalCondition ?? new TutorialConditionAlwaysTrue();
        urgentStart = template.urgentStart;
        skippableFromDebugMenu = template.skippableFromDebugMenu;
        isFirstStageTutorial = template.isFirstStageTutorial;
      }
      
      public override string ToString()
      {
        return tutorialName;
      }
      
      public string tutorialName { get; private set; }

      /// <summary>
      /// Any stored value other than "1", including a missing key (read as null), counts as not
      /// completed.
      /// </summary>
      public bool isNotCompleted { get { 
        return _model.userSettings.GetValue(tutorCompletedSettingsKey, null) != COMPLETED_MARK; 
      } }

      public bool substituteTutorialsWithLowerPriority { get; private set; }
      public bool allowRecurring { get; private set; }
      public bool urgentStart { get; private set; }
      public bool skippableFromDebugMenu { get; private set; }
      public bool isFirstStageTutorial { get; private set; }

      public int priority { get; private set; }

      /// <summary>
      /// Writes the mark that isNotCompleted checks, under the same key.
      /// </summary>
      public void MarkAsPlayed() {
        _model.userSettings.SetValue(tutorCompletedSettingsKey, COMPLETED_MARK);
      }
      
      /// <summary>
      /// For the template named secondBattleNextButton the key is tc.secondBattleNextButton, so
      /// renaming a template leaves progress saved under the old name unread.
      /// </summary>
      string tutorCompletedSettingsKey { get { return "tc." + tutorialName; } }
      
      public int globalStepLimit { get { return _template.globalStepLimit; } }
      public bool cancellable { get { return _template.cancellable; } }
      public bool unclosable { get { return _template.unclosable; } }

      public IGameEventTriger whenStart { get { return _template.whenStart; } }
      public ITutorialCondition additionalStartCondition { get; private set; }
      public ScenarioBuilder scenarioBuilder { get { return _template.scenarioBuilder; } }
    }
    
  }
}

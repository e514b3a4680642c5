using Tutorial.Base.Conditions;

namespace Tutorial.Base
{
    /// <summary>
    /// The system's lesson object for one model.
    /// </summary>
    public interface ITutorial
    {
        string tutorialName { get; }
        bool isNotCompleted { get; }
        bool substituteTutorialsWithLowerPriority { get; }
        bool urgentStart { get; }
        int priority { get; }

        /// <summary>
        /// How many times the lesson may run; -1 means until it is marked completed.
        /// </summary>
        int globalStepLimit { get; }

        /// <summary>
        /// While it plays, a pended lesson of higher priority cancels it; an urgent one does unless it is unclosable.
        /// </summary>
        bool cancellable { get; }

        bool unclosable { get; }
        void MarkAsPlayed();
        IGameEventTriger whenStart { get; }
        ITutorialCondition additionalStartCondition { get; }
        ScenarioBuilder scenarioBuilder { get; }
    }

    public interface ITutorialTemplate<T>
    {
        ITutorial CreateTutorial(T controller);
    }

    /// <summary>
    /// Called once per step per run, in builder order.
    /// </summary>
    public interface ITutorialStep
    {
        void OnStep(Scenario scenario);
    }

    /// <summary>
    /// An event or state a lesson waits for.
    /// </summary>
    public interface IGameEventTriger
    {
        /// <summary>
        /// Whether it holds at this game event (see TutorialEvents); with a null event, whether it holds now
        /// without one: edge triggers never do.
        /// </summary>
        bool IsFired(string eventName, object arg);
    }

    public interface ITutorialSystem
    {
        void MarkTutorialAsCompleted(string tutorialName);
    }
}

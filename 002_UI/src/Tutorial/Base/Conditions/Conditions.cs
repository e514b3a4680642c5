namespace Tutorial.Base.Conditions
{
    /// <summary>
    /// A condition checked at the moment a lesson's start trigger fires.
    /// </summary>
    public interface ITutorialCondition
    {
    }

    public class TutorialConditionAlwaysTrue : ITutorialCondition
    {
    }

    public class AllConditionsAreMet(params ITutorialCondition[] conditions) : ITutorialCondition
    {
        public ITutorialCondition[] conditions { get; } = conditions;
    }

    /// <summary>
    /// Met when that lesson is completed.
    /// </summary>
    public class TutorialCompleted(string tutorialName) : ITutorialCondition
    {
        public string tutorialName { get; } = tutorialName;
    }

    public class TutorialNotCompleted(string tutorialName) : ITutorialCondition
    {
        public string tutorialName { get; } = tutorialName;
    }
}

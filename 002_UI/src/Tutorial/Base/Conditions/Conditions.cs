namespace Tutorial.Base.Conditions
{
    /// <summary>
    /// A condition checked at the moment a lesson's start trigger fires, and again when its turn to start comes.
    /// </summary>
    public interface ITutorialCondition
    {
        bool IsMet();
    }

    public class TutorialConditionAlwaysTrue : ITutorialCondition
    {
        public bool IsMet() => true;
    }

    public class AllConditionsAreMet(params ITutorialCondition[] conditions) : ITutorialCondition
    {
        public bool IsMet() => System.Array.TrueForAll(conditions, x => x.IsMet());
    }

    /// <summary>
    /// Met when that lesson is completed.
    /// </summary>
    public class TutorialCompleted(string tutorialName) : ITutorialCondition
    {
        public bool IsMet() => Main.Game.GetModel().userSettings.GetValue("tc." + tutorialName, null) == "1";
    }

    public class TutorialNotCompleted(string tutorialName) : ITutorialCondition
    {
        public bool IsMet() => !new TutorialCompleted(tutorialName).IsMet();
    }
}

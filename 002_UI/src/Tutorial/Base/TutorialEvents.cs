using System;
using System.Collections.Generic;

namespace Tutorial.Base
{
    /// <summary>
    /// The game events the lessons listen to. The game raises them where they happen; the last argument of each
    /// kind is kept for triggers that read the current state.
    /// </summary>
    public static class TutorialEvents
    {
        /// <summary>
        /// Raised by the system when it starts tracking, so lessons whose state already holds may start.
        /// </summary>
        public const string Started = "started";
        public const string Named = "named";
        public const string Click = "click";
        public const string WindowOpened = "window.opened";
        public const string WindowClosed = "window.closed";
        public const string View = "view";
        public const string ModelEvents = "events";
        public const string LobbyTab = "lobby.tab";
        public const string ChestCollected = "chest.collected";
        public const string Battle = "battle.state";
        public const string BattleStage = "battle.stage";
        public const string CardSelected = "card.selected";
        public const string CardPlaced = "card.placed";
        public const string CardPicked = "card.picked";
        public const string TargetsHilited = "targets.hilited";
        public const string DeckSelected = "deck.selected";
        public const string CurrentDeckSelected = "deck.current";
        public const string DeckEditionStarted = "deck.edition.started";
        public const string DeckCardRemoved = "deck.card.removed";
        public const string DeckCardAdded = "deck.card.added";

        private static readonly Dictionary<string, object> _last = new Dictionary<string, object>();

        public static event Action<string, object> OnEvent;

        public static void Raise(string eventName, object arg = null)
        {
            _last[eventName] = arg;
            OnEvent?.Invoke(eventName, arg);
        }

        /// <summary>
        /// A trigger or condition whose game part fails does not hold; the fault is logged.
        /// </summary>
        public static bool Holds(object check, Func<bool> holds)
        {
            try
            {
                return holds();
            }
            catch (Exception e)
            {
                TutorialLog.Write("[TS] {0} failed: {1}", check, e.Message);
                return false;
            }
        }

        public static object Last(string eventName)
        {
            return _last.GetValueOrDefault(eventName);
        }
    }
}

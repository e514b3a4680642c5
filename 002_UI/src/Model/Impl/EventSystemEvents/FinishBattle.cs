/*
 * Shows the end-of-battle result window from a server event and acknowledges it. ShowWindow stores
 * the caller's callback, builds a WinLooseBattleInfo from the parameters, closes the AreYouHere
 * window and opens the result window. Pressing its button sends "battle.finish" with this event's
 * id and then runs the stored callback. BuildWindowInfo fills the chest and result fields, and
 * FillArenaInfo adds cup progress measured against the current and next arena from the catalog.
 */
using System;
using NorleTia;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using UI.Windows.Match3;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using Model.Chest;
using System.Linq;
using Model.Events;
using Model.Impl.Events;

namespace Model.Impl.EventSystemEvents
{
    public class FinishBattle : Event
    {
        private readonly IGameModel _gameModel;

        private Action _onWindowClosed;

        public FinishBattle(IEvent evt, IGameModel gameModel) : base(evt)
        {
            _gameModel = gameModel;
        }

        /// <summary>
        /// Throws when the current arena is missing from the catalog, or when a nonzero next arena
        /// id is missing; a next id of 0 means the player is on the last arena.
        /// </summary>
        private static void FillArenaInfo(
            WinLooseBattleInfo info, IObject parameters, ICatalog catalog)
        {
            int currentArenaId = parameters.GetInt("currentArena");
            IArena currentArena = catalog.arenas.FirstOrDefault(x => x.id == currentArenaId);

            int nextArenaId = parameters.GetInt("nextArena");
            IArena nextArena = catalog.arenas.FirstOrDefault(x => x.id == nextArenaId);

            if (currentArena == null)
            {
                Log.Trace("ArenaId: {0}", currentArenaId);
                throw new InvalidOperationException("Current arena not exists in catalogue");
            }

            if (nextArena == null && nextArenaId != 0)
            {
                Log.Trace("ArenaId: {0}", nextArenaId);
                throw new InvalidOperationException("Next arena not exists in catalogue");
            }

            info.cupsCurrentArena = currentArena.cups;
            // Cups is the player's total minus the current arena's threshold, e.g. 450 total on a
            // 400-cup arena gives 50.
            info.Cups = parameters.GetInt("cups") - currentArena.cups;

            if (nextArena == null)
            {
                info.NextArenaName = currentArena.title;
                info.CurrentArenaName = currentArena.title;
                info.CupsNeededToNextArena = currentArena.cups;
                // With no next arena the bar is shown full and the next arena name repeats the
                // current one.
                info.CupsProgressBar = 1;
                info.IsLastArena = true;
            }
            else
            {
                info.NextArenaName = nextArena.title;
                info.CurrentArenaName = currentArena.title;
                info.CupsNeededToNextArena = nextArena.cups;

                // Progress fraction of all the cups: e.g. 450, current 400, next 600 gives lowerCups
                // 400, upperCups 600, currentInAll 50, so the bar reads 0.25.
                int allCups = parameters.GetInt("cups");
                // Min and Max clamp the bar to 0..1: with 700 cups between arenas of 400 and 600,
                // upperCups becomes 700 and the bar reads 300/300 = 1; with 350, lowerCups is 350
                // and the bar reads 0.
                int lowerCups = Math.Min(allCups, currentArena.cups);
                int upperCups = Math.Max(allCups, nextArena.cups);
                int currentInAll = allCups - lowerCups;
                info.CupsProgressBar = (float) currentInAll / (upperCups - lowerCups);
            }
        }

        public void ShowWindow(Action onWindowClosed)
        {
            _onWindowClosed = onWindowClosed;
            var info = BuildWindowInfo();
            Singleton<WinManager>.instance.CloseWindow(EWindowType.AreYouHere);
            WndWinLooseBattle.Show(info, OnGetPressed);
        }

        private WinLooseBattleInfo BuildWindowInfo()
        {
            var chestSlotIndex = parameters.GetInt("slot");
            // Slot 0 marks that no chest slot was free, so the chest visual stays None and the
            // title null.
            var isChestSlotsNotAvailable = chestSlotIndex == 0;
            ChestVisualTypes chestVisual = ChestVisualTypes.None;
            string chestTitle = null;
            if (!isChestSlotsNotAvailable)
            {
                var chestProtoId = parameters.GetInt("chestId");
                // First throws InvalidOperationException when the prototype id is not in the
                // catalog.
                var chestPrototype = _gameModel.catalog.chestPrototypes.First(x => x.id == chestProtoId);
                chestVisual = chestPrototype.chestVisual;
                chestTitle = chestPrototype.title;
            }

            // IsVictory is true only for the exact string "win"; any other value counts as a loss.
            var info = new WinLooseBattleInfo
            {
                IsVictory = parameters.GetString("resultBattle") == "win",
                CupsEarned = parameters.GetInt("cupsEarned"),
                ChestVisualType = chestVisual,
                IsChestSlotsNotAvailable = isChestSlotsNotAvailable,
                ExpEarned = parameters.GetInt("expEarned"),
                chestTitle = chestTitle,
            };

            FillArenaInfo(info, parameters, _gameModel.catalog);

            return info;
        }

        private void OnGetPressed()
        {
            // The acknowledgement is sent before the callback runs.
            _gameModel.communicator.Send("battle.finish", new {id});
            _onWindowClosed.Fire();
        }
    }
}

using System;
using M3;

namespace Model
{
    /// <summary>
    /// The live battle request as battle handlers see it: sends the local user's battle actions to the server.
    /// </summary>
    public interface IBattleContext
    {
        IActiveBattleInfo activeBattleInfo { get; }

        /// <summary>
        /// The end of a match-3 move: the steps not yet sent, possibly none.
        /// </summary>
        void Match3FinalMove(PointsPath pathRemainings);

        void Match3PartialMove(PointsPath pathSteps);

        /// <summary>
        /// The gesture began, so the server starts the match-3 timer.
        /// </summary>
        void StartMatch3Timer();

        /// <summary>
        /// Answers the "are you here" prompt.
        /// </summary>
        void SendUserIsActive();

        /// <summary>
        /// Puts the card of that row slot on the local user's cell, or casts the spell on the opponent's unit there.
        /// </summary>
        void PlaceCard(int card, int cell);

        /// <summary>
        /// The hero ability kills the opponent's unit in that cell.
        /// </summary>
        void UseHeroAbility(int cell);
    }

    /// <summary>
    /// One matchmaking request; RequestAccepted fires when the server's battle info arrives.
    /// </summary>
    public interface IBattleRequest : IBattleContext, IDisposable
    {
        event Action<IActiveBattleInfo> RequestAccepted;
        event Action RequestCancelled;

        void StartRequest();
        void CancelRequest();
    }

    /// <summary>
    /// The battle in progress, parsed from "client.battle.battleActiveInfo".
    /// </summary>
    public interface IActiveBattleInfo
    {
        IArena arena { get; }
    }
}

using System;
using System.Collections;
using User;

namespace Model.Profile
{
    public interface IUserProfile
    {
        int moneyHard { get; }
        int moneySoft { get; }

        /// <summary>
        /// Arena ids are 1-based and consecutive.
        /// </summary>
        int arenaId { get; }

        int cups { get; }

        /// <summary>
        /// 0 means no deck is selected.
        /// </summary>
        int currentDeckId { get; }

        bool isTester { get; }

        /// <summary>
        /// Battles finished, and the losses since the last win.
        /// </summary>
        int battles { get; }

        int losesInRow { get; }
        event Action<IUserProfile> OnUserProfileUpdate;
    }

    public interface IUserProfileController
    {
        /// <summary>
        /// Null until the profile is loaded.
        /// </summary>
        IUserProfile profile { get; }

        bool isReady { get; }
        IUserDeckController deckController { get; }
        UserCollectionInfo collectionInfo { get; }
        IPuzzleController puzzleController { get; }
        IEnumerator Init();
    }

    public interface IUserDeckController
    {
        /// <summary>
        /// May be null.
        /// </summary>
        IUserDeck[] decks { get; }

        event Action OnDecksUpdate;

        /// <summary>
        /// Null when there is no such deck.
        /// </summary>
        IUserDeck GetDeckById(int id);

        /// <summary>
        /// Null when there is no current deck.
        /// </summary>
        IUserDeck GetCurrentDeck(IUserProfileController profileController);

        void CreateDefaultDeck();
    }

    public interface IUserDeck
    {
        int id { get; }
        bool isCorrect { get; }
        int factionId { get; }
        int[] units { get; }
    }

    public interface IPuzzleController
    {
        /// <summary>
        /// The ids of the puzzles the user has solved; null until loaded.
        /// </summary>
        int[] solved { get; }

        event Action OnUpdate;
        void RequestData();

        /// <summary>
        /// Records the puzzle as solved on the server.
        /// </summary>
        void Solve(int puzzleId);
    }
}

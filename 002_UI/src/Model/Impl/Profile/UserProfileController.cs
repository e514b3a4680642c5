using System;
using System.Collections;
using System.Linq;
using System.Text.Json;
using jsonrpc.v2;
using Model.Profile;
using NorleTia;
using NorleTia.JSON;
using User;

namespace Model.Impl.Profile
{
    /// <summary>
    /// Loads the profile and decks with user.profile.get: {"profile": {"moneyHard", "moneySoft", "arenaId", "cups",
    /// "currentDeckId", "isTester"}, "decks": [{"id", "factionId", "units": [], "isCorrect"}]}. The server pushes a
    /// changed profile with client.user.profile: {"profile"}, and changed decks with client.user.decks: {"decks"}.
    /// </summary>
    public class UserProfileController : IUserProfileController, INotificationsHandler
    {
        private readonly IGameModel _model;

        public UserProfileController(IGameModel model)
        {
            _model = model;
            _model.communicator.Subscribe(this);
            collectionInfo = new UserCollectionInfo(model);
            puzzleController = new PuzzleController(model);
        }

        public IUserProfile profile { get; private set; }
        public bool isReady { get; private set; }
        public IUserDeckController deckController { get; private set; }
        public UserCollectionInfo collectionInfo { get; private set; }
        public IPuzzleController puzzleController { get; private set; }

        /// <summary>
        /// Loads the profile.
        /// </summary>
        public IEnumerator Init()
        {
            return _model.communicator.Load<Data>("user.profile.get", null, x =>
            {
                profile = new UserProfile(new JsonObject(x.profile));
                deckController = new UserDeckController(_model.communicator) { decks = x.decks };
                isReady = true;
            });
        }

        public void OnNotification(string method, ObjectOrArray parameters, IJsonRpc context)
        {
            if (method == "client.user.profile" && profile != null)
                ((UserProfile)profile).Update(parameters.asObject.GetObject("profile"));
            if (method == "client.user.decks" && deckController != null)
                ((UserDeckController)deckController).Update(parameters.To<Data>().decks);
        }

        private class Data
        {
            public JsonElement profile;
            public UserDeck[] decks;
        }
    }

    public class UserProfile : IUserProfile
    {
        private JsonObject _values;

        public UserProfile(JsonObject values)
        {
            _values = values;
        }

        public int moneyHard
        {
            get { return _values.GetInt("moneyHard"); }
        }

        public int moneySoft
        {
            get { return _values.GetInt("moneySoft"); }
        }

        public int arenaId
        {
            get { return _values.GetInt("arenaId"); }
        }

        public int cups
        {
            get { return _values.GetInt("cups"); }
        }

        public int currentDeckId
        {
            get { return _values.GetInt("currentDeckId"); }
        }

        public bool isTester
        {
            get { return _values.GetBoolean("isTester"); }
        }

        public int battles
        {
            get { return _values.GetInt("battles"); }
        }

        public int losesInRow
        {
            get { return _values.GetInt("losesInRow"); }
        }

        public event Action<IUserProfile> OnUserProfileUpdate;

        /// <summary>
        /// Takes the server's new values, then raises OnUserProfileUpdate.
        /// </summary>
        public void Update(JsonObject values)
        {
            _values = values;
            OnUserProfileUpdate.Fire(this);
        }
    }

    public class UserDeckController : IUserDeckController
    {
        private readonly ICommunicator _communicator;

        public UserDeckController(ICommunicator communicator)
        {
            _communicator = communicator;
        }

        public IUserDeck[] decks { get; set; }

        public event Action OnDecksUpdate;

        public IUserDeck GetDeckById(int id)
        {
            return decks.FirstOrDefault(x => x.id == id);
        }

        public IUserDeck GetCurrentDeck(IUserProfileController profileController)
        {
            return GetDeckById(profileController.profile.currentDeckId);
        }

        /// <summary>
        /// The server makes the default deck the current one: client.user.decks and client.user.profile follow.
        /// </summary>
        public void CreateDefaultDeck()
        {
            _communicator.Send("user.deck.createDefault", null);
        }

        /// <summary>
        /// Takes the server's decks, then raises OnDecksUpdate.
        /// </summary>
        public void Update(IUserDeck[] values)
        {
            decks = values;
            OnDecksUpdate.Fire();
        }
    }

    public class UserDeck : IUserDeck
    {
        public int id { get; set; }
        public int factionId { get; set; }
        public int[] units { get; set; }

        /// <summary>
        /// Set by the server: the deck has its full size of cards of its faction, all of them owned.
        /// </summary>
        public bool isCorrect { get; set; }
    }

    /// <summary>
    /// The puzzles the user has solved, loaded by user.puzzles.get and, after a solve, by user.puzzle.solve {"id"}: both
    /// answer {"puzzles": [id]}.
    /// </summary>
    public class PuzzleController : IPuzzleController
    {
        private readonly IGameModel _model;

        public PuzzleController(IGameModel model)
        {
            _model = model;
        }

        public int[] solved { get; private set; }
        public event Action OnUpdate;

        public void RequestData()
        {
            Load("user.puzzles.get", null);
        }

        public void Solve(int puzzleId)
        {
            Load("user.puzzle.solve", new { id = puzzleId });
        }

        private void Load(string method, object parameters)
        {
            CoroutineHelper.Start(_model.communicator.Load<Data>(method, parameters, x =>
            {
                solved = x.puzzles;
                OnUpdate.Fire();
            }));
        }

        private class Data
        {
            public int[] puzzles;
        }
    }
}

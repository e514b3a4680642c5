using System;
using System.Collections;
using Model.Profile;
using User;

namespace Model.Impl.Profile
{
    public class UserProfileController : IUserProfileController
    {
        private readonly IGameModel _model;

        public UserProfileController(IGameModel model)
        {
            _model = model;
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
            throw new NotImplementedException("start-up");
        }
    }
}

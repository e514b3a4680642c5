/*
 * Plain data for an invite: a title, a message, and either the friends to invite or the friends to
 * exclude.
 */
namespace NorleTia.Social {
    public class SNInviteParams {
        public string postingMessage;
        public string postingTitle;

        public string[] invitingFriends;
        public string[] excludeFriends;
    }
}

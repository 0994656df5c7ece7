/*
 * A friend's info, opened from the friend's leaderboard row: the friend's name and a button that
 * removes the friend on the server; the answer is shown and the leaderboard fetched again.
 */
using Lorsalio.Localisation;
using SonicDash.UI.Content;
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.UI
{
    /// <summary>
    /// The dialog listens for the removal answer only while it is up: it registers in Show and
    /// drops all of its interests in Hide.
    /// </summary>
    public class FriendInfoDialog : DialogPage
    {
        [SerializeField]
        private Text m_name;
        [SerializeField]
        private Text m_result;

        private long m_friendId;

        public override void Show(object parameters)
        {
            base.Show(parameters);
            // The parameter must be a LeaderboardUIEntry. Null or any other type makes Show throw
            // here or on the next line.
            LeaderboardUIEntry row = (LeaderboardUIEntry)parameters;
            m_friendId = row.PlayerID;
            m_name.text = row.UserName;
            // This clears the answer left over from the last friend shown.
            m_result.text = string.Empty;
            HLEventDispatch.RegisterInterest("RemoveCustomFriendResponse", this);
        }

        public override void Hide()
        {
            base.Hide();
            HLEventDispatch.UnregisterAllInterests(this);
        }

        public void RemoveFriend()
        {
            // If the request goes out, the waiting label is shown until the answer arrives. If it
            // does not, the offline label is shown and no answer is expected.
            ShowResult(MonoSingleton<ServerDispatch>.Instance.RequestRemoveCustomFriend(m_friendId) ? LanguageStringIdentifier.LABEL_WAITING_SERVER : LanguageStringIdentifier.SERVER_OFFLINE);
        }

        private void Event_RemoveCustomFriendResponse(CTNetTypes.CustomFriendResponse response)
        {
            // Only a Result of 1 counts as removed. Any other value shows the error label and
            // leaves the leaderboard as it is.
            if (response.Result == 1)
            {
                ShowResult(LanguageStringIdentifier.LABEL_FRIEND_REMOVED);
                MonoSingleton<LeaderboardController>.Instance.RequestFetchFriendsLeaderboard(0f);
            }
            else
            {
                ShowResult(LanguageStringIdentifier.LABEL_FRIEND_ERROR);
            }
        }

        private void ShowResult(LanguageStringIdentifier id)
        {
            // Each result is also written to the log, with the dialog's name in front.
            m_result.text = HLLanguage.Strings.GetString(id);
            Debug.Log("FriendInfoDialog: " + m_result.text);
        }
    }
}

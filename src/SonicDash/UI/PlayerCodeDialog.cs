/*
 * The add-a-friend dialog: the friend code typed in becomes a friend request, which the server
 * dispatch sends when it can; the server's answer (added, not found, limit reached) is shown.
 */
using Lorsalio.Localisation;
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.UI
{
    public class PlayerCodeDialog : DialogPage
    {
        [SerializeField]
        private InputField m_code;
        [SerializeField]
        private Text m_result;

        /// <summary>
        /// The result text is cleared on each show, and interest in the friend-code response is
        /// registered only while the dialog is shown; Hide drops every interest this dialog holds,
        /// not just that one.
        /// </summary>
        public override void Show(object parameters)
        {
            base.Show(parameters);
            m_result.text = string.Empty;
            HLEventDispatch.RegisterInterest("AddCustomFriendResponse", this);
        }

        public override void Hide()
        {
            base.Hide();
            HLEventDispatch.UnregisterAllInterests(this);
        }

        /// <summary>
        /// The code is passed on exactly as typed. The waiting text stays until a response event
        /// replaces it.
        /// </summary>
        public void AddFriend()
        {
            MonoSingleton<FriendRequestManager>.Instance.AddRequest(m_code.text);
            ShowResult(LanguageStringIdentifier.LABEL_WAITING_SERVER);
        }

        /// <summary>
        /// A null response shows the error text. Result 1 shows success, 3 the limit reached and 4
        /// already friends. Any other value shows not found. The friendCode argument is not read.
        /// </summary>
        private void Event_AddCustomFriendResponse(CTNetTypes.CustomFriendResponse response, string friendCode)
        {
            if (response == null)
            {
                ShowResult(LanguageStringIdentifier.LABEL_FRIEND_ERROR);
            }
            else if (response.Result == 1)
            {
                ShowResult(LanguageStringIdentifier.LABEL_FRIEND_SUCCESS);
            }
            else if (response.Result == 3)
            {
                ShowResult(LanguageStringIdentifier.LABEL_FRIEND_LIMIT_REACHED);
            }
            else if (response.Result == 4)
            {
                ShowResult(LanguageStringIdentifier.LABEL_FRIEND_ALREADY_FRIENDS);
            }
            else
            {
                ShowResult(LanguageStringIdentifier.LABEL_FRIEND_NOT_FOUND);
            }
        }

        /// <summary>
        /// The localised text is both shown and logged, so every outcome also appears in the log.
        /// </summary>
        private void ShowResult(LanguageStringIdentifier id)
        {
            m_result.text = HLLanguage.Strings.GetString(id);
            Debug.Log("PlayerCodeDialog: " + m_result.text);
        }
    }
}

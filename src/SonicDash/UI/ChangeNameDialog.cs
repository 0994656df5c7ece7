/*
 * The change-name dialog: the name typed in is sent to the server's name check, and its answer
 * (set or rejected) is shown; a rejected name leaves the old one in place.
 */
using Lorsalio.Localisation;
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.UI
{
    public class ChangeNameDialog : DialogPage
    {
        [SerializeField]
        private InputField m_name;
        [SerializeField]
        private Text m_result;

        public override void Show(object parameters)
        {
            base.Show(parameters);
            m_result.text = string.Empty;
            HLEventDispatch.RegisterInterest("ChangeNameResponse", this);
        }

        public override void Hide()
        {
            base.Hide();
            HLEventDispatch.UnregisterAllInterests(this);
        }

        public void ChangeName()
        {
            ShowResult(ServerDispatch.RequestChangeName(m_name.text) ? LanguageStringIdentifier.LABEL_WAITING_SERVER : LanguageStringIdentifier.SERVER_OFFLINE);
        }

        private void Event_ChangeNameResponse(CTNetTypes.CheckNameResponse response)
        {
            if (response == null)
            {
                ShowResult(LanguageStringIdentifier.SERVER_OFFLINE);
            }
            else
            {
                ShowResult(response.Result == 0 ? LanguageStringIdentifier.ACTION_NAME_SET : LanguageStringIdentifier.LABEL_NAME_REJECTED);
            }
        }

        private void ShowResult(LanguageStringIdentifier id)
        {
            m_result.text = HLLanguage.Strings.GetString(id);
            Debug.Log("ChangeNameDialog: " + m_result.text);
        }
    }
}

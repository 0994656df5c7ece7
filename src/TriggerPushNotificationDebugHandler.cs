/*
 * Button handler that sends the same message text to two recipient groups in one server request,
 * with m_launch passed alongside.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class TriggerPushNotificationDebugHandler : MonoBehaviour
{
    public int[] m_targetIds0 = {10000002};
    public int[] m_targetIds1 = {10000003};
    public string m_message;
    public string m_launch;

    private void Awake()
    {
        // Registers Click with the Button that the RequireComponent attribute guarantees, so the
        // handler runs on each tap.
        GetComponent<Button>().onClick.AddListener(Click);
    }

    public void Click()
    {
        var messages = new CTNetTypes.PostNotificationMessage[2];

        messages[0] = new CTNetTypes.PostNotificationMessage();
        // Array.ConvertAll widens each inspector-editable int ID to the long the message type
        // stores.
        messages[0].RecipientIds = Array.ConvertAll(m_targetIds0, val => (long)val);
        messages[0].Message = m_message;

        messages[1] = new CTNetTypes.PostNotificationMessage();
        messages[1].RecipientIds = Array.ConvertAll(m_targetIds1, val => (long)val);
        messages[1].Message = m_message;

        MonoSingleton<ServerDispatch>.Instance.DoPostNotification(messages, m_launch);
    }
}

/*
 * Something that handles the Android back key: it joins AndroidBackButtonManager when it starts and
 * leaves it when destroyed. While active, a back press invokes its event, which consumes the key.
 */
using UnityEngine;
using UnityEngine.Events;

public class AndroidBackButtonTrigger : MonoBehaviour
{
    [SerializeField]
    private UnityEvent m_onBack = new UnityEvent();

    public UnityEvent OnBack
    {
        get { return m_onBack; }
    }

    public bool Process()
    {
        m_onBack.Invoke();
        return true;
    }

    private void Start()
    {
        AndroidBackButtonManager.Instance.Register(this);
    }

    private void OnDestroy()
    {
        if (AndroidBackButtonManager.Instance != null)
        {
            AndroidBackButtonManager.Instance.Unregister(this);
        }
    }
}

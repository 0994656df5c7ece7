/*
 * Raises inspector-assigned UnityEvents whenever the component is enabled or disabled, so scenes
 * can hook those transitions without code.
 */
using UnityEngine;
using UnityEngine.Events;


public class MonoBehaviourEvents : MonoBehaviour {

    [SerializeField]
    UnityEvent m_onEnable    = new UnityEvent();

    [SerializeField]
    UnityEvent m_onDisable   = new UnityEvent();

    protected void OnEnable() {
        m_onEnable.Invoke();
    }
    
    protected void OnDisable() {
        m_onDisable.Invoke();
    }
}

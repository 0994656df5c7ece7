using UnityEngine;

public class InputController : MonoBehaviour 
{
	[SerializeField] private	float	m_doubleTapTimeLimit	= 0.5f;

	void Start ()
	{
		SimpleGestureMonitor.Instance.DoubleTapTimeLimit = m_doubleTapTimeLimit;
	}
	
	// Update is called once per frame
	void Update () 
	{
		SimpleGestureMonitor.Instance.Update();
	}
	
}

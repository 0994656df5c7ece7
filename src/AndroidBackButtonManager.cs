/*
 * Each frame, an Escape key press is offered to registered triggers in registration order; the
 * first active, enabled trigger whose Process returns true consumes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AndroidBackButtonManager : MonoSingleton<AndroidBackButtonManager>
{
	List<AndroidBackButtonTrigger> m_triggers = new List<AndroidBackButtonTrigger>();

	public void Register (AndroidBackButtonTrigger trigger)
	{
		m_triggers.Add(trigger);
	}

	public void Unregister (AndroidBackButtonTrigger trigger)
	{
		m_triggers.Remove(trigger);
	}

	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			for(int i = 0; i < m_triggers.Count; i++)
			{
				if(m_triggers[i].isActiveAndEnabled && m_triggers[i].Process())
					break;
			}
		}
	}
}

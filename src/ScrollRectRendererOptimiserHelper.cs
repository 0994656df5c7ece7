/*
 * Keeps a snapshot of every Graphic under a list item, including inactive ones and the root's own,
 * and switches them all on or off together in SetEnabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// Reduces the rendering overhead on lists of controls
// Specifically where each list item has its own canvas that needs to be updated
// Attach this to the list element root - it'll get all the child graphics
public class ScrollRectRendererOptimiserHelper : MonoBehaviour
{
    private List<Graphic> m_graphics;

    public void SetEnabled( bool enabled )
    {
		// Awake doesn't run on an object that has never been active, so the list is built here if
		// SetEnabled comes first.
		if( m_graphics == null )
		{
			m_graphics = 
				new List<Graphic>( gameObject.GetComponentsInChildren<Graphic>( true ) );
		}
        
		if( m_graphics != null )
		{
	        for( int i=0; i<m_graphics.Count; i++ )
	        {
				// Destroyed graphics compare equal to null and are skipped.
				if( m_graphics[i] != null )
				{
		            m_graphics[i].enabled = enabled;
				}
	        }
		}
    }
	
	private void Awake()
	{
		
        m_graphics = 
            new List<Graphic>( gameObject.GetComponentsInChildren<Graphic>( true ) );
	}
}

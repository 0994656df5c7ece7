/*
 * Hides list items outside a ScrollRect's viewport by deactivating each item's first child
 * GameObject. LateUpdate runs a visibility pass only when a dirty flag is set. That flag is raised
 * at Start, by OnEnable, by scroll value changes, by a change in the content's child count and by
 * SetDirty. SetDirtySkipAFrame raises it one LateUpdate later.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;


// Reduces the rendering overhead on lists of controls
// Specifically where each list item has its own canvas that needs to be updated
// Each control must have a single child of their root, that is the
// the root object that gets hidden when it's not in view
[RequireComponent(typeof(ScrollRect))]
public class ScrollRectOptimiser : MonoBehaviour
{
	private ScrollRect m_scrollRect;
	private RectTransform m_clipRect;
	private RectTransform m_target;
	
	private bool m_dirty = false;
	private bool m_dirtySkipAFrame = false;
	/// <summary>
	/// The -1 start can't match a real child count, so the first LateUpdate always runs a pass.
	/// </summary>
	private int m_numChildren = -1;
	
	protected void Start()
	{
		m_scrollRect = GetComponent<ScrollRect>();
		m_clipRect = m_scrollRect.GetComponent<RectTransform>();
		m_target = m_scrollRect.content.GetComponent<RectTransform>();
		
		m_scrollRect.onValueChanged.AddListener( new UnityEngine.Events.UnityAction<Vector2>( ScrollRectChanged ) );
		
		m_dirty = true;
	}
	
	protected void ScrollRectChanged( Vector2 pos )
	{
		m_dirty = true;
	}
	
	protected void OnEnable()
	{
		m_dirty = true;
	}
	
	protected void LateUpdate()
	{
		DetectIfOptimisationRequired();
		
		if( m_dirty == true )
		{
			OptimiseElementVisibility();
			m_dirty = false;
		}
		
		// This is tested after the pass, so the raised flag is not cleared in the same frame and
		// triggers the pass next frame.
		if( m_dirtySkipAFrame == true )
		{
			m_dirty = true;
			m_dirtySkipAFrame = false;
		}
	}	
	
	public void SetDirty()
	{
		m_dirty = true;
	}
	
	public void SetDirtySkipAFrame()
	{
		m_dirtySkipAFrame = true;
	}
	
	protected void DetectIfOptimisationRequired()
	{
		int numChildren = m_target.childCount;
		
		if( numChildren != m_numChildren )
		{
			m_dirty = true;
			m_numChildren = numChildren;
		}
	}
	
	protected void OptimiseElementVisibility()
	{
		Vector3[] clipRectCorners = new Vector3[4];
		Vector3[] elementRectCorners = new Vector3[4];
		
		// Item bounds come from the item root, not the child that gets deactivated, so hidden
		// items can still be measured. clipTop takes the lower edge's y from corner 0 and
		// clipBottom the upper edge's y from corner 1.
		m_clipRect.GetWorldCorners( clipRectCorners );
		// 0 = bl
		// 1 = tl
		// 2 = tr
		// 3 = br
		
		float clipTop = clipRectCorners[0].y;
		float clipBottom = clipRectCorners[1].y;
		
		for( int i=0; i<m_target.childCount; i++ )
		{
			GameObject elem = m_target.GetChild(i).gameObject;
			GameObject childObj = elem.transform.GetChild(0).gameObject;
			
			if( childObj != null )
			{
				RectTransform child = elem.GetComponent<RectTransform>();
				
				if( child != null )
				{
					child.GetWorldCorners( elementRectCorners );
					
					float elementTop = elementRectCorners[0].y;
					float elementBottom = elementRectCorners[1].y;
					
					// With the viewport at y 100 to 500, an item at 520 to 600 is switched off.
					// One at 480 to 560 overlaps and is kept active.
					bool shouldBeVisible = 
						( elementTop > clipBottom || elementBottom < clipTop ) ? false : true;
					
					if( childObj.activeSelf != shouldBeVisible )
					{
						childObj.SetActive( shouldBeVisible );
					}
				}
			}
		}
	}
}

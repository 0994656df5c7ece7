/*
 * Hides list items outside a ScrollRect's viewport by disabling the Canvas on each item's first
 * child. A dirty flag makes LateUpdate run at most one visibility pass per frame. The flag is set
 * at Start, on OnEnable, on every scroll value change, when the content's child count changes, and
 * by SetDirty. SetDirtySkipAFrame puts the pass off to the following LateUpdate.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;


// Reduces the rendering overhead on lists of controls
// Specifically where each list item has its own canvas that needs to be updated
// Each control must have a single child of their root, that is the canvas
// and this is what gets hidden when it's not in view
[RequireComponent(typeof(ScrollRect))]
public class ScrollRectCanvasOptimiser : MonoBehaviour
{
	private ScrollRect m_scrollRect;
	private RectTransform m_clipRect;
	private RectTransform m_target;
	
	private bool m_dirty = false;
	private bool m_dirtySkipAFrame = false;
	/// <summary>
	/// Starting at -1 makes the first LateUpdate treat any child count, even 0, as a change.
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
		
		// Bounds are taken in world space from each item root, which stays active, so a disabled
		// child canvas doesn't change what is measured. Corner 0 gives the lower edge, so clipTop
		// holds the lower y and clipBottom the upper y.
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
			Canvas canvas = elem.transform.GetChild(0).GetComponent<Canvas>();
			
			if( canvas != null )
			{
				RectTransform child = elem.GetComponent<RectTransform>();
				
				if( child != null )
				{
					child.GetWorldCorners( elementRectCorners );
					
					float elementTop = elementRectCorners[0].y;
					float elementBottom = elementRectCorners[1].y;
					
					// With the viewport at y 100 to 500, an item at 520 to 600 is hidden. An item
					// at 480 to 560 overlaps the viewport and stays shown.
					bool shouldBeVisible = 
						( elementTop > clipBottom || elementBottom < clipTop ) ? false : true;
					
					if( canvas.enabled != shouldBeVisible )
					{
						canvas.enabled = shouldBeVisible;
					}
				}
			}
		}
	}
}

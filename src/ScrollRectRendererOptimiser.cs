/*
 * Hides list items outside a ScrollRect's viewport by switching off the Graphic components that
 * each item's ScrollRectRendererOptimiserHelper holds. Scroll changes, OnEnable, Start, SetDirty
 * and a change in child count set a dirty flag, and LateUpdate then runs one visibility pass.
 * SetDirtySkipAFrame makes that pass happen one LateUpdate later.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// Reduces the rendering overhead on lists of controls
// Specifically where each list item has its own canvas that needs to be updated
// Each list item should have the ScrollRectRendererOptimiserHelper
[RequireComponent(typeof(ScrollRect))]
public class ScrollRectRendererOptimiser : MonoBehaviour
{
	private ScrollRect m_scrollRect;
	private RectTransform m_clipRect;
	private RectTransform m_target;
	
	private bool m_dirty = false;
	private bool m_dirtySkipAFrame = false;
	/// <summary>
	/// Any child count, even 0, differs from -1, so the first LateUpdate always runs a pass.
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
		
		// Handled after the pass, so the flag set here lasts until the next frame's LateUpdate.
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
		
		// clipTop gets the viewport's lower y (corner 0) and clipBottom its upper y (corner 1).
		// The item root stays active, so its rect can always be measured.
		m_clipRect.GetWorldCorners( clipRectCorners );
		// 0 = bl
		// 1 = tl
		// 2 = tr
		// 3 = br
		
		float clipTop = clipRectCorners[0].y;
		float clipBottom = clipRectCorners[1].y;
		
		for( int i=0; i<m_target.childCount; i++ )
		{
			GameObject child = m_target.GetChild(i).gameObject;
			
			if( child != null )
			{
				ScrollRectRendererOptimiserHelper helper = child.GetComponent<ScrollRectRendererOptimiserHelper>();
				// Items without the helper are left as they are.
				if( helper != null )
				{
					RectTransform childRect = child.GetComponent<RectTransform>();
					if( childRect != null )
					{
						childRect.GetWorldCorners( elementRectCorners );
						
						float elementTop = elementRectCorners[0].y;
						float elementBottom = elementRectCorners[1].y;
						
						// With the viewport at y 100 to 500, an item at 520 to 600 is hidden. One
						// at 480 to 560 overlaps and stays drawn.
						bool shouldBeVisible = 
							( elementTop > clipBottom || elementBottom < clipTop ) ? false : true;
						
						// The helper's enabled flag records the current visibility. Helpers start
						// enabled, so the first pass only turns off graphics on hidden items.
						if( helper.enabled != shouldBeVisible )
						{
							helper.SetEnabled( shouldBeVisible );
							helper.enabled = shouldBeVisible;
						}
					}
				}
			}
		}
	}
}

/*
 * Draws measurement markers for the wardrobe modules placed along the front and right walls, and
 * reports the overall width and height of the built wardrobe. Each call to ShowDims destroys every
 * marker it created before and, when showing, builds up to four new ones from the prefab: one for
 * each row ("Bottom", "Top") on each wall that has modules. Sizes and positions come from the
 * totals and module lists in ConfigurationManager, the row sizes in ModuleArranger and the room
 * size in ResizeRoom. ModuleArranger calls Refresh or RefreshWithWait after moving modules, so the
 * markers are rebuilt from the current layout with the last show setting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MeasurementManager : Singleton< MeasurementManager >
{
	[SerializeField] protected RectTransform m_DimParent;
	[SerializeField] protected Transform	m_WardrobeParent;
	[SerializeField] protected Transform	m_FrontWallParent;
	[SerializeField] protected Transform	m_RightWallParent;
	[SerializeField] protected Vector3		m_TopModuleOffset;
	[SerializeField] protected Text         m_HorzText;
	[SerializeField] protected Text         m_VertText;

	[SerializeField] protected GameObject m_DimPrefab;
	/// <summary>
	/// Holds the marker objects made by the last ShowDims, so the next call can destroy them before
	/// building new ones.
	/// </summary>
	protected List< GameObject > _dimensions;

	protected bool _showingDims;

	public bool ShowingDims { get { return _showingDims; } }

	protected Vector2 m_dimensions = new Vector2();
	/// <summary>
	/// Recomputes on every read, so the value always follows the current configuration rather than
	/// a cached one.
	/// </summary>
	public Vector2 Dimensions { get { ComputeDimensions(); return m_dimensions; } }

	// Use this for initialization
	void Start()
	{
		// The list must exist before ShowDims runs, because ShowDims first loops over it to
		// destroy old markers.
		_dimensions = new List< GameObject >();

		ShowDims( false );
	}

	public void ComputeDimensions()
	{
		// Width is the wider of the two front rows, e.g. bottom 300 and top 280 give 300. Height
		// is the current height, plus the loft height when a loft is present, e.g. 240 + 50 = 290.
		m_dimensions.x = Mathf.Max( ConfigurationManager.Instance.TotalWidthFrontBottom, ConfigurationManager.Instance.TotalWidthFrontTop );
		m_dimensions.y = ModuleManager.Instance.CurHeight + ( ConfigurationManager.Instance.HasLoft == true ? ModuleManager.Instance.LoftHeight : 0f );
	}

	public void		Refresh()
	{
		ShowDims( _showingDims );
	}

	/// <summary>
	/// Coroutine form of Refresh. The caller must start it with StartCoroutine, and the rebuild
	/// runs only after the given number of seconds.
	/// </summary>
	public IEnumerator	RefreshWithWait( float time )
	{
		yield return new WaitForSeconds( time );
		Refresh();
	}

	public void ShowDims( bool show )
	{
		// Existing markers are destroyed first, so repeated calls replace the markers instead of
		// adding more.
		foreach ( var dim in _dimensions )
		{
			Destroy( dim );
		}
		_dimensions.Clear();
		if ( show )
		{
			if ( ConfigurationManager.Instance.GetModuleList( "Bottom", "Front" ).Length > 0 )
			{
				var dimObj = Instantiate( m_DimPrefab );
				// The front-wall marker sits at the front wall's x plus half the room width, and
				// half a module depth in front of the wall along z.
				var nrmPos = new Vector3( m_FrontWallParent.localPosition.x + ResizeRoom.Instance.RoomWidth * 0.5f, 0f, m_FrontWallParent.localPosition.z - ModuleArranger.Instance.BottomModuleDepth * 0.5f );
				// When the right wall also has bottom modules, the marker moves left by one module
				// depth so it does not cover the shared corner.
				nrmPos.x -= ConfigurationManager.Instance.GetModuleList( "Bottom", "Right" ).Length > 0 ? ModuleArranger.Instance.BottomModuleDepth : 0f;
				dimObj.transform.parent = m_WardrobeParent;
				dimObj.transform.localPosition = nrmPos;
				var dimensions = new Vector2( ConfigurationManager.Instance.TotalWidthFrontBottom, ModuleArranger.Instance.BottomModuleHeight );
				// The corner depth is also taken off the shown width, e.g. 300 total minus 60
				// depth shows 240.
				dimensions.x -= ConfigurationManager.Instance.GetModuleList( "Bottom", "Right" ).Length > 0 ? ModuleArranger.Instance.BottomModuleDepth : 0f;
				dimObj.GetComponent< DimensionHandler >().SetDimensions( dimensions );
				_dimensions.Add( dimObj );
			}
			if ( ConfigurationManager.Instance.GetModuleList( "Top", "Front" ).Length > 0 )
			{
				var dimObj = Instantiate( m_DimPrefab );
				var nrmPos = new Vector3( m_FrontWallParent.localPosition.x + ResizeRoom.Instance.RoomWidth * 0.5f, 0f, m_FrontWallParent.localPosition.z - ModuleArranger.Instance.TopModuleDepth * 0.5f );
				// Top-row markers on the front wall are moved by the full serialized offset, so
				// they line up with the raised top modules.
				nrmPos += m_TopModuleOffset;
				nrmPos.x -= ConfigurationManager.Instance.GetModuleList( "Top", "Right" ).Length > 0 ? ModuleArranger.Instance.TopModuleDepth : 0f;
				dimObj.transform.parent = m_WardrobeParent;
				dimObj.transform.localPosition = nrmPos;
				var dimensions = new Vector2( ConfigurationManager.Instance.TotalWidthFrontTop, ModuleArranger.Instance.TopModuleHeight );
				dimensions.x -= ConfigurationManager.Instance.GetModuleList( "Top", "Right" ).Length > 0 ? ModuleArranger.Instance.TopModuleDepth : 0f;
				dimObj.GetComponent< DimensionHandler >().SetDimensions( dimensions );
				_dimensions.Add( dimObj );
			}
			if ( ConfigurationManager.Instance.GetModuleList( "Bottom", "Right" ).Length > 0 )
			{
				var dimObj = Instantiate( m_DimPrefab );
				// Right-wall markers are turned 90 degrees about Y, so they run along the right
				// wall.
				dimObj.transform.Rotate( new Vector3( 0, 90, 0 ) );
				// The marker is placed half a module depth inside the right wall. Its z is half
				// the room length minus the right wall's total width.
				var nrmPos = new Vector3( m_RightWallParent.localPosition.x - ModuleArranger.Instance.BottomModuleDepth * 0.5f, 0f, ResizeRoom.Instance.RoomLength * 0.5f - ConfigurationManager.Instance.TotalWidthRightBottom );
				dimObj.transform.parent = m_WardrobeParent;
				dimObj.transform.localPosition = nrmPos;
				var dimensions = new Vector2( ConfigurationManager.Instance.TotalWidthRightBottom, ModuleArranger.Instance.BottomModuleHeight );
				dimensions.x -= ConfigurationManager.Instance.GetModuleList( "Bottom", "Front" ).Length > 0 ? ModuleArranger.Instance.BottomModuleDepth : 0f;
				dimObj.GetComponent< DimensionHandler >().SetDimensions( dimensions );
				_dimensions.Add( dimObj );
			}
			if ( ConfigurationManager.Instance.GetModuleList( "Top", "Right" ).Length > 0 )
			{
				var dimObj = Instantiate( m_DimPrefab );
				dimObj.transform.Rotate( new Vector3( 0, 90, 0 ) );
				var nrmPos = new Vector3( m_RightWallParent.localPosition.x - ModuleArranger.Instance.TopModuleDepth * 0.5f, 0f, ResizeRoom.Instance.RoomLength * 0.5f - ConfigurationManager.Instance.TotalWidthRightTop );
				// Because this marker is rotated, the offset's z component is applied to x, and
				// its y component to y.
				nrmPos.x += m_TopModuleOffset.z;
				nrmPos.y += m_TopModuleOffset.y;
				dimObj.transform.parent = m_WardrobeParent;
				dimObj.transform.localPosition = nrmPos;
				var dimensions = new Vector2( ConfigurationManager.Instance.TotalWidthRightTop, ModuleArranger.Instance.TopModuleHeight );
				dimensions.x -= ConfigurationManager.Instance.GetModuleList( "Top", "Front" ).Length > 0 ? ModuleArranger.Instance.TopModuleDepth : 0f;
				dimObj.GetComponent< DimensionHandler >().SetDimensions( dimensions );
				_dimensions.Add( dimObj );
			}
		}
		else
		{
			m_DimParent.gameObject.SetActive( false );
		}
		// The flag is stored so that Refresh can rebuild with the same show setting later.
		_showingDims = show;
	}

}

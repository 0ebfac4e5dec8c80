/*
 * Lays out the wardrobe modules in rows along the front and right walls, and keeps the corner
 * pieces in step with the rows. Each frame, Update turns on a corner counter for a row when both
 * walls have modules in that row. When a counter turns on or off, it adds or removes one module
 * depth from both wall totals in ConfigurationManager and refreshes the measurements. Arrange
 * first lays out the front wall, then calls itself for the right wall, sorting each row by current
 * x so modules keep their order. It then starts a short delayed measurement refresh. ConfigChanged
 * is the entry point after a module is added or changed.
 */
using System;
using UnityEngine;

public class ModuleArranger : Singleton< ModuleArranger >
{
	public float TopModuleHeight { get { return m_TopModuleHeight; } }
	public float BottomModuleHeight { get { return m_BottomModuleHeight; } }
	public float TopModuleDepth { get { return m_TopModuleDepth; } }
	public float BottomModuleDepth { get { return m_BottomModuleDepth; } }

	[SerializeField] private GameObject m_BottomCornerCounter;
	[SerializeField] private GameObject m_TopCornerCounter;

	[SerializeField] private float m_TopModuleHeight;
	[SerializeField] private float m_BottomModuleHeight;
	[SerializeField] private float m_TopModuleDepth;
	[SerializeField] private float m_BottomModuleDepth;

	public void ConfigChanged( ModuleBehaviour module )
	{
		// A module that is not a replacement is first placed at local x = 5, so the x sort in
		// Arrange chooses its slot from that position.
		if ( module != null && module.ReplacementModule == false )
		{
			module.transform.localPosition = Vector3.right * 5f;
		}
		Arrange( null, true, false );
	}

	private void Update()
	{
		// Sign of the adjustment: +1 adds the corner depth to the wall totals and -1 removes it.
		float changeAmnt = 1f;

		bool prevTop = m_TopCornerCounter.activeSelf;
		bool prevBottom = m_BottomCornerCounter.activeSelf;

		m_BottomCornerCounter.SetActive( ConfigurationManager.Instance.GetModuleList( "Bottom", "Front" ).Length > 0 &&
			ConfigurationManager.Instance.GetModuleList( "Bottom", "Right" ).Length > 0 );

		m_TopCornerCounter.SetActive( ConfigurationManager.Instance.GetModuleList( "Top", "Front" ).Length > 0 &&
			ConfigurationManager.Instance.GetModuleList( "Top", "Right" ).Length > 0 );

		// Totals change only when the counter's state changes, so each appearance adds the depth
		// once and each removal takes it off once, e.g. top depth 35 gives +35 and later -35.
		if ( prevTop != m_TopCornerCounter.activeSelf )
		{
			changeAmnt = m_TopCornerCounter.activeSelf ? 1f : -1f;
			ConfigurationManager.Instance.TotalWidthFrontTop += TopModuleDepth * changeAmnt;
			ConfigurationManager.Instance.TotalWidthRightTop += TopModuleDepth * changeAmnt;
			MeasurementManager.Instance.Refresh();
		}
		if ( prevBottom != m_BottomCornerCounter.activeSelf )
		{
			changeAmnt = m_BottomCornerCounter.activeSelf ? 1f : -1f;
			ConfigurationManager.Instance.TotalWidthFrontBottom += BottomModuleDepth * changeAmnt;
			ConfigurationManager.Instance.TotalWidthRightBottom += BottomModuleDepth * changeAmnt;
			MeasurementManager.Instance.Refresh();
		}
	}

	/// <summary>
	/// Called with rightSide false, the method handles the front wall and then calls itself with
	/// rightSide true. The measurement refresh runs only on that second pass.
	/// </summary>
	public void Arrange( ModuleBehaviour selectedModule = null, bool animated = true, bool rightSide = false )
	{
		float posX;
		// The front wall centres each module half a width left of its running edge, and the right
		// wall half a width right of it.
		float mulX = rightSide ? 1f : -1f;

		//calculate starting positions for placement alignment
		float ttlWFTop = rightSide ? ConfigurationManager.Instance.TotalWidthRightTop : ConfigurationManager.Instance.TotalWidthFrontTop;
		float ttlWFBottom = rightSide ? ConfigurationManager.Instance.TotalWidthRightBottom : ConfigurationManager.Instance.TotalWidthFrontBottom;
		string wallForward = rightSide ? "Right" : "Front";
		string wallSide = rightSide ? "Front" : "Right";
		bool isTopRight = ConfigurationManager.Instance.GetModuleList( "Top", wallSide ).Length > 0;
		bool isBottomRight = ConfigurationManager.Instance.GetModuleList( "Bottom", wallSide ).Length > 0;
		ModuleBehaviour[] topModules = ConfigurationManager.Instance.GetModuleList( "Top", wallForward );
		ModuleBehaviour[] bottomModules = ConfigurationManager.Instance.GetModuleList( "Bottom", wallForward );

		//sort by x position

		Array.Sort( topModules, ( x, y ) => x.transform.localPosition.x.CompareTo( y.transform.localPosition.x ) );
		Array.Sort( bottomModules, ( x, y ) => x.transform.localPosition.x.CompareTo( y.transform.localPosition.x ) );

		//start placing modules from right to left
		if ( bottomModules.Length > 0 )
		{
			// The row on the other wall takes up one module depth at the shared corner, so
			// placement is shifted by that depth.
			float offsetZ1 = isBottomRight ? m_BottomModuleDepth : 0;
			if ( rightSide == false )
			{
				// Start point for the front wall, chosen so the last module's right edge reaches
				// half the room width. E.g. width 400, total 180, no corner: posX starts at 20. A
				// 60-wide module gives posX 80 and centre 50, and a 120-wide one gives posX 200
				// and centre 140.
				posX = ( ResizeRoom.Instance.RoomWidth * 0.5f ) - ttlWFBottom - offsetZ1 +
					( m_BottomCornerCounter.activeSelf ? m_BottomModuleDepth : 0f );	//position for other wall forward last module
			}
			else
			{
				// Start point for the right wall: modules are packed upward from minus half the
				// room length. E.g. length 500 with a front row 60 deep starts at -190, so an
				// 80-wide module is centred at -150.
				posX = offsetZ1 - ( ResizeRoom.Instance.RoomLength * 0.5f );	//position for other wall forward last module
			}

			foreach ( var module in bottomModules )
			{
				// On the front wall the running edge moves before placing, so it marks the
				// module's right edge.
				if ( !rightSide ) posX += module.Info.Width;
				//move module unless it is selected (being dragged)
				if ( module != selectedModule )
					module.Move( Vector3.right * ( posX + module.Info.Width * 0.5f * mulX ), animated );

				if ( rightSide == true )
				{
					posX += module.Info.Width;
				}
			}
		}

		//start placing modules from right to left
		if ( topModules.Length > 0 )
		{
			float offsetZ2 = isTopRight ? m_TopModuleDepth : 0;
			if ( rightSide == false )
			{
				posX = ( ResizeRoom.Instance.RoomWidth * 0.5f ) - ttlWFTop - offsetZ2 +
					( m_TopCornerCounter.activeSelf ? m_TopModuleDepth : 0f );	//position for other wall forward last module
			}
			else
			{
				posX = offsetZ2 - ( ResizeRoom.Instance.RoomLength * 0.5f );	//position for other wall forward last module
			}

			foreach ( var module in topModules )
			{
				if ( !rightSide ) posX += module.Info.Width;
				//move module unless it is selected (being dragged)
				if ( module != selectedModule )
					module.Move( Vector3.right * ( posX + module.Info.Width * 0.5f * mulX ), animated );
				if ( rightSide == true )
				{
					posX += module.Info.Width;
				}
			}
		}

		if ( rightSide == false )
		{
			Arrange( selectedModule, animated, true );
		}
		else
		{
			// The delay lets the module moves start before the measurement markers are rebuilt.
			StartCoroutine( MeasurementManager.Instance.RefreshWithWait( 0.01f ) );
		}
	}
}

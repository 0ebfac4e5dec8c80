/*
 * Keeps day and night lightmap records for three detail levels of a model (high, low and lower
 * poly parents) and switches between them. Each record is a LmInfoComp added to the matching
 * parent object. The setters replace a record by copying from a given source, SaveCurLmAsDay
 * captures the parents' current state as the day records, and Switch applies the night or day set.
 * ClearLmInfo removes the record components from the parents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class VillaLightmapBehaviour : MonoBehaviour
{
	[SerializeField] protected Transform m_HighPolyParent;
	[SerializeField] protected Transform m_LowPolyParent;
	[SerializeField] protected Transform m_LowerPolyParent;
	[SerializeField] protected LmInfoComp m_HighPolyDayLmInfo;
	[SerializeField] protected LmInfoComp m_HighPolyNightLmInfo;
	[SerializeField] protected LmInfoComp m_LowPolyDayLmInfo;
	[SerializeField] protected LmInfoComp m_LowPolyNightLmInfo;
	[SerializeField] protected LmInfoComp m_LowerPolyDayLmInfo;
	[SerializeField] protected LmInfoComp m_LowerPolyNightLmInfo;

	public Transform	HighPolyParent	{ get { return m_HighPolyParent; }		set { m_HighPolyParent = value; } }
	public Transform	LowPolyParent	{ get { return m_LowPolyParent; }		set { m_LowPolyParent = value; } }
	public Transform	LowerPolyParent	{ get { return m_LowerPolyParent; }		set { m_LowerPolyParent = value; } }

	public void		SetHighPolyNight	( LmInfoComp lmInfo )	{ SetLmInfo( lmInfo, ref m_HighPolyNightLmInfo, HighPolyParent ); }
	public void		SetLowPolyNight		( LmInfoComp lmInfo )	{ SetLmInfo( lmInfo, ref m_LowPolyNightLmInfo, LowPolyParent ); }
	public void		SetHighPolyDay		( LmInfoComp lmInfo )	{ SetLmInfo( lmInfo, ref m_HighPolyDayLmInfo, HighPolyParent ); }
	public void		SetLowPolyDay		( LmInfoComp lmInfo )	{ SetLmInfo( lmInfo, ref m_LowPolyDayLmInfo, LowPolyParent ); }
	public void		SetLowerPolyDay		( LmInfoComp lmInfo )	{ SetLmInfo( lmInfo, ref m_LowerPolyDayLmInfo, LowerPolyParent ); }
	public void		SetLowerPolyNight	( LmInfoComp lmInfo )	{ SetLmInfo( lmInfo, ref m_LowerPolyNightLmInfo, LowerPolyParent ); }

	/// <summary>
	/// The old record is destroyed at once rather than at the end of the frame, before a new
	/// component is added to the parent. With no parent, the old record is still removed but no new
	/// one is made.
	/// </summary>
	private void	SetLmInfo( LmInfoComp lmInfoSource, ref LmInfoComp lmInfoTarget, Transform parentObj )
	{
		if ( lmInfoTarget != null ) {
			DestroyImmediate( lmInfoTarget );
		}
		if ( parentObj == null ) {
			Debug.Log( "Did not find low poly for " + gameObject.name, gameObject );
			return;
		}
		lmInfoTarget = parentObj.gameObject.AddComponent<LmInfoComp>();
		// The new component is filled by copying from the source, so the source object can be
		// dropped afterwards.
		lmInfoSource.CopyTo( lmInfoTarget );
	}

	/// <summary>
	/// The high and low poly parents must be set. The lower poly level is optional, and the method
	/// stops after removing its old day record when there is no lower parent.
	/// </summary>
	public void		SaveCurLmAsDay()
	{
		if ( m_HighPolyDayLmInfo != null ) DestroyImmediate( m_HighPolyDayLmInfo );
		m_HighPolyDayLmInfo = HighPolyParent.gameObject.AddComponent<LmInfoComp>();
		m_HighPolyDayLmInfo.SaveInfo( HighPolyParent.gameObject );
		if ( m_LowPolyDayLmInfo != null ) DestroyImmediate( m_LowPolyDayLmInfo );
		m_LowPolyDayLmInfo = LowPolyParent.gameObject.AddComponent<LmInfoComp>();
		m_LowPolyDayLmInfo.SaveInfo( LowPolyParent.gameObject );
		if ( m_LowerPolyDayLmInfo != null ) DestroyImmediate( m_LowerPolyDayLmInfo );
		if ( LowerPolyParent == null ) return;
		m_LowerPolyDayLmInfo = LowerPolyParent.gameObject.AddComponent<LmInfoComp>();
		m_LowerPolyDayLmInfo.SaveInfo( LowerPolyParent.gameObject );
	}

	/// <summary>
	/// Only records that exist are applied, so a level with no night or day record keeps its
	/// current lightmap.
	/// </summary>
	public void		Switch( bool night )
	{
		if ( night == true )
		{
			if ( m_HighPolyNightLmInfo != null ) m_HighPolyNightLmInfo.Apply();
			if ( m_LowPolyNightLmInfo )  m_LowPolyNightLmInfo.Apply();
			if ( m_LowerPolyNightLmInfo )  m_LowerPolyNightLmInfo.Apply();
		}
		else
		{
			if ( m_HighPolyDayLmInfo != null ) m_HighPolyDayLmInfo.Apply();
			if ( m_LowPolyDayLmInfo != null ) m_LowPolyDayLmInfo.Apply();
			if ( m_LowerPolyDayLmInfo != null ) m_LowerPolyDayLmInfo.Apply();
		}
	}

	public void		ClearLmInfo()
	{
		// Removes the LmInfoComp components from each parent that is set, by calling the utility's
		// DestroyComp.
		if ( m_HighPolyParent != null ) NorvanorUtil.DestroyComp<LmInfoComp>( m_HighPolyParent );
		if ( m_LowPolyParent != null ) NorvanorUtil.DestroyComp<LmInfoComp>( m_LowPolyParent );
		if ( m_LowerPolyParent != null ) NorvanorUtil.DestroyComp<LmInfoComp>( m_LowerPolyParent );
	}
} // class VillaLightmapBehaviour

/*
 * Looks up short codes for type strings in tables of Type/Code pairs that are filled in through
 * the Unity inspector, with a separate table for each dimension or product kind. It is reached as
 * a single shared instance through its Singleton base. Every getter does the same first-match
 * search over its own table and returns a fixed fallback on a miss. The fallback differs between
 * getters: width, height, depth and length lookups return "00", while the internal partition,
 * shelf, drawer, bookshelf, dresser, TV unit and study table lookups return "##".
 */
using System;
using UnityEngine;

public class SKUCodeGenerator : Singleton <SKUCodeGenerator> {

	[Serializable]
	public class CodePair {
		public string Type;
		public string Code;
	}

	/// <summary>
	/// General table read only by GetCode; the other arrays below each back exactly one getter.
	/// </summary>
	[SerializeField]
	protected CodePair[] m_CodePairList;[SerializeField]
	protected CodePair[] m_FullWidthCodePairList;
	[SerializeField]
	protected CodePair[] m_HalfWidthCodePairList;[SerializeField]
	protected CodePair[] m_LWardrobeCarcassWidthCodePairList;
	[SerializeField]
	protected CodePair[] m_CarcassWidthCodePairList;
	[SerializeField]
	protected CodePair[] m_SwingingDoorWidthCodePairList;
	[SerializeField]
	protected CodePair[] m_SlidingDoorWidthCodePairList;
	[SerializeField]
	protected CodePair[] m_HeightCodePairList;
	[SerializeField]
	protected CodePair[] m_InternalPartitionHeightCodePairList;[SerializeField]
	protected CodePair[] m_SingleDoorShelfWidthCodePairList;
	[SerializeField]
	protected CodePair[] m_TwoDoorShelfWidthCodePairList;
	[SerializeField]
	protected CodePair[] m_SingleDoorDrawerWidthCodePairList;
	[SerializeField]
	protected CodePair[] m_TwoDoorDrawerWidthCodePairList;[SerializeField]
	protected CodePair[] m_BoxLoftWidhtCodePairList;
	
	[SerializeField]
	protected CodePair[] m_DepthCodePairList;
	[SerializeField]
	protected CodePair[] m_LengthCodePairList;

	[SerializeField]
	protected CodePair[] m_BSDepthCodePairList;
	[SerializeField]
	protected CodePair[] m_BSWidthCodePairList;

	[SerializeField]
	protected CodePair[] m_DresserWidthCodePairList;

	[SerializeField]
	protected CodePair[] m_BaseTVUnitHeightCodePairList;

	[SerializeField]
	protected CodePair[] m_BaseTVUnitWidthCodePairList;

	[SerializeField]
	protected CodePair[] m_StudyTableWidthCodePairList;
	
	/// <summary>
	/// Array.Find scans from index 0 and stops at the first match, so with duplicate keys the
	/// earlier row wins: rows ("A","01"),("A","02") make GetCode("A") return "01", and GetCode("B")
	/// returns "00". A null type matches a row whose Type is also null. Array.Find throws
	/// ArgumentNullException if the table itself is null.
	/// </summary>
	public string GetCode(string type) {
		var codePair = Array.Find<CodePair>(m_CodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "00";
	}

	/// <summary>
	/// Same search and "00" fallback as GetCode, but over the L-wardrobe carcass width table.
	/// </summary>
	public string GetLWardrobeCarcassWidthCode(string type) {
		var codePair = Array.Find<CodePair>(m_LWardrobeCarcassWidthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "00";
	}

	public string GetCarcassWidthCode(string type) {
		var codePair = Array.Find<CodePair>(m_CarcassWidthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "00";
	}

	public string GetFullWidthCode(string type) {
		var codePair = Array.Find<CodePair>(m_FullWidthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "00";
	}

	public string GetHalfWidthCode(string type) {
		var codePair = Array.Find<CodePair>(m_HalfWidthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "00";
	}

	/// <summary>
	/// Swinging and sliding door widths use separate tables, so the same type string can map to
	/// different codes for each door style.
	/// </summary>
	public string GetSwingingWidthCode(string type) {
		var codePair = Array.Find<CodePair>(m_SwingingDoorWidthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "00";
	}

	public string GetSlidingWidthCode(string type) {
		var codePair = Array.Find<CodePair>(m_SlidingDoorWidthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "00";
	}

	public string GetHeightCode(string type) {
		var codePair = Array.Find<CodePair>(m_HeightCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "00";
	}	

	/// <summary>
	/// From here through GetTwoDoorDrawerWidthCode a miss yields "##" rather than "00".
	/// </summary>
	public string GetInternalPartitionHeightCode(string type) {
		var codePair = Array.Find<CodePair>(m_InternalPartitionHeightCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "##";
	}

	public string GetSingleDoorShelfWidthCode(string type) {
		var codePair = Array.Find<CodePair>(m_SingleDoorShelfWidthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "##";
	}

	public string GetTwoDoorShelfWidthCode(string type) {
		var codePair = Array.Find<CodePair>(m_TwoDoorShelfWidthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "##";
	}

	public string GetSingleDoorDrawerWidthCode(string type) {
		var codePair = Array.Find<CodePair>(m_SingleDoorDrawerWidthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "##";
	}

	public string GetTwoDoorDrawerWidthCode(string type) {
		var codePair = Array.Find<CodePair>(m_TwoDoorDrawerWidthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "##";
	}

	/// <summary>
	/// Falls back to "00" like the width getters, not "##" like its neighbours, and reads the
	/// m_BoxLoftWidhtCodePairList table.
	/// </summary>
	public string GetBoxLoftWidthCode(string type) {
		var codePair = Array.Find<CodePair>(m_BoxLoftWidhtCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "00";
	}

	public string GetDepthCode(string type) {
		var codePair = Array.Find<CodePair>(m_DepthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "00";
	}

	public string GetLengthCode(string type) {
		var codePair = Array.Find<CodePair>(m_LengthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "00";
	}

	/// <summary>
	/// The two bookshelf getters read the m_BS tables and return "##" on a miss.
	/// </summary>
	public string GetBookshelfDepthCode(string type) {
		var codePair = Array.Find<CodePair>(m_BSDepthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "##";
	}

	public string GetBookshelfWidthCode(string type) {
		var codePair = Array.Find<CodePair>(m_BSWidthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "##";
	}

	public string GetDresserWidthCode(string type) {
		var codePair = Array.Find<CodePair>(m_DresserWidthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "##";
	}

	/// <summary>
	/// The TV unit height and width lookups use separate tables, so a height type and a width type
	/// never collide.
	/// </summary>
	public string GetBaseTVUnitHeightCode(string type) {
		var codePair = Array.Find<CodePair>(m_BaseTVUnitHeightCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "##";
	}

	public string GetBaseTVUnitWidthCode(string type) {
		var codePair = Array.Find<CodePair>(m_BaseTVUnitWidthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "##";
	}

	public string GetStudyTableWidthCode(string type) {
		var codePair = Array.Find<CodePair>(m_StudyTableWidthCodePairList, x => x.Type == type);
		if(codePair != null) { return codePair.Code; }
		return "##";
	}
}

/*
 * Holds an inspector-set interior number and option number (default -1), exposed read-only.
 */
using UnityEngine;

public class InteriorDetails : MonoBehaviour {
	[SerializeField] protected int m_InteriorNum;
	[SerializeField] protected int m_OptionNum = -1;

	public int OptionNum{
		get{
			return m_OptionNum;
		}
	}

	public int InteriorNum{
		get{
			return m_InteriorNum;
		}
	}
}

/*
 * Lets a CanvasGroup take input and block raycasts only while fully opaque, using flag values
 * captured from the group while editing.
 */
using UnityEngine;

[RequireComponent (typeof(CanvasGroup))]
[ExecuteInEditMode]
public class CanvasGroup_Norvanor : MonoBehaviour
{
    private CanvasGroup _canvasGroup;
    [SerializeField]
    private bool m_Interactable;
    [SerializeField]
    private bool m_BlockRaycasts;
    [SerializeField]
    private bool m_IgnoreParentGroups;

	void Start ()
	{
        _canvasGroup = GetComponent<CanvasGroup>();
	}
	
	void Update()
	{
	    // Outside play mode the group's own flags are copied into the serialized fields, which
	    // hold the values applied during play.
	    if (!Application.isPlaying)//Change In Editor Mode
	    {
	        m_Interactable = _canvasGroup.interactable;
	        m_BlockRaycasts = _canvasGroup.blocksRaycasts;
	        m_IgnoreParentGroups = _canvasGroup.ignoreParentGroups;
	        return;
	    }

	    // The comparison is exact: any alpha below 1, such as 0.99 during a fade, turns all three
	    // flags off.
	    bool fullyVisible = _canvasGroup.alpha == 1;
	    _canvasGroup.interactable = m_Interactable && fullyVisible;
	    _canvasGroup.blocksRaycasts = m_BlockRaycasts && fullyVisible;
	    _canvasGroup.ignoreParentGroups = m_IgnoreParentGroups && fullyVisible;
	}
}

/*
 * Drags a UI element with the mouse or a single touch, from a press on it until the button is
 * released or a second touch appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Drag2D : MonoBehaviour
{
    [SerializeField]
    protected bool m_RestrictYAxis;

    public void OnTapped()
    {
        Debug.Log("Tapped On: " + gameObject.name);
    }

    public void OnMouseDown()
    {
        Debug.Log("Mouse Down On: " + gameObject.name);
        StartCoroutine(DoInteraction());
    }

    /// <summary>
    /// The offset is measured from the pointer and element positions at press time, and
    /// Drag2DManager turns it into a new position each frame.
    /// </summary>
    private IEnumerator DoInteraction()
    {
        Vector2 mousePosOnCanvasInit = Drag2DManager.Instance.MousePosInCanvas;
        Vector2 localPosOnCanvasInit = transform.localPosition;
        while (Input.GetMouseButton(0) && Input.touchCount < 2)
        {
            yield return new WaitForEndOfFrame();
            
            Vector2 mousePosOnCanvas = Drag2DManager.Instance.MousePosInCanvas;
            Vector2 mouseDiffFromInit = mousePosOnCanvas - mousePosOnCanvasInit;

            Drag2DManager.Instance.UpdatePosOnCanvas(transform, localPosOnCanvasInit, mouseDiffFromInit, m_RestrictYAxis);
        }
    }
}

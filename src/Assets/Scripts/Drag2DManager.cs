/*
 * Maps the pointer into canvas coordinates and moves dragged UI elements by a canvas-space offset,
 * whether or not they sit directly under the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class Drag2DManager : Singleton<Drag2DManager>
{
    [SerializeField]
    private RectTransform m_Canvas;

    public Vector2 MousePosInCanvas
    {
        get
        {
            // Scales the pointer across the canvas rect: x 250 on a 1000-pixel screen with a rect
            // from -400 to 400 gives -200. InverseLerp clamps, so an off-screen pointer maps to
            // the edge of the rect.
            return new Vector2(Mathf.Lerp(m_Canvas.rect.xMin, m_Canvas.rect.xMax, Mathf.InverseLerp(0, Screen.width, Input.mousePosition.x)),
                Mathf.Lerp(m_Canvas.rect.yMin, m_Canvas.rect.yMax, Mathf.InverseLerp(0, Screen.height, Input.mousePosition.y)));
        }
    }

    public void UpdatePosOnCanvas(Transform drag2d, Vector2 initLocalPos, Vector2 offsetOnCanvas, bool restrictYAxis = false)
    {
        // The dragged transform must be a RectTransform; its anchored y is saved so the Y
        // restriction can restore it.
        float originalYAnchoredPos = (drag2d as RectTransform).anchoredPosition.y;

        if (m_Canvas == drag2d.parent)
        {
            drag2d.localPosition = initLocalPos + offsetOnCanvas;
            if (restrictYAxis)
            {
                (drag2d as RectTransform).anchoredPosition = new Vector2((drag2d as RectTransform).anchoredPosition.x, originalYAnchoredPos);
            }
            return;
        }

        // For a deeper element the offset goes through world space into the parent's local space,
        // which accounts for rotation and scale along the way.
        Vector3 posInWorldSpace = m_Canvas.transform.TransformVector(offsetOnCanvas);
        Vector3 localPos = drag2d.transform.parent.InverseTransformVector(posInWorldSpace);
        drag2d.localPosition = localPos + new Vector3(initLocalPos.x, initLocalPos.y, 0);
        if (restrictYAxis)
        {
            (drag2d as RectTransform).anchoredPosition = new Vector2((drag2d as RectTransform).anchoredPosition.x, originalYAnchoredPos);
        }
    }
}

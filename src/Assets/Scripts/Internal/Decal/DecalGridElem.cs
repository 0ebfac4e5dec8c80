/*
 * Shows one decal choice in the picker grid, with its icon fitted into a 150-unit box, and sends
 * that texture to DecalsManager when tapped.
 */
using UnityEngine;

public class DecalGridElem : MonoBehaviour
{

    [SerializeField]
    protected UnityEngine.UI.RawImage m_DecalIcon;

    public Texture2D DecalIcon
    {
        // Fits width to 150 first and switches to fitting height if the result is too tall. A
        // 300x600 texture becomes (75, 150); a 600x300 one becomes (150, 75) with anchored y 75 +
        // (75 − 150) × 0.5 = 37.5.
        set {
            m_DecalIcon.texture = value;
            RectTransform imgRect = (RectTransform)m_DecalIcon.transform;
            Vector2 size = new Vector2(value.width, value.height);
            float aspect = size.x / size.y;
            size = new Vector2(150, 150 / aspect);
            imgRect.sizeDelta = size;
            if (size.y > 150)
            {
                size = new Vector2(150 * aspect, 150);
                imgRect.sizeDelta = size;
            }
            float anchoredPosX = imgRect.anchoredPosition.x;
            float anchoredPosY = 75 + ((size.y - 150) * .5f);
            imgRect.anchoredPosition = new Vector2(anchoredPosX, anchoredPosY);
        }
    }

    public void OnBtnTapped()
    {
        Debug.Log("Decal button clicked");
        // The 'as' cast gives null if the icon is not a Texture2D.
        Singleton<DecalsManager>.Instance.ApplyDecal(m_DecalIcon.texture as Texture2D);
    }
}

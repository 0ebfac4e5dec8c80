/*
 * Sets the floor texture's tiling to half the object's x and z scale and centres it with an offset
 * of minus half that tiling; scale 6 by 4 gives tiling (3, 2) and offset (-1.5, -1).
 */
using UnityEngine;

public class FloorTiling : MonoBehaviour
{
    private MeshRenderer _renderer;

    void Start()
    {
        _renderer = GetComponent<MeshRenderer>();
    }

    void Update()
    {
        Vector2 newTiling = new Vector2(transform.localScale.x / 2f, transform.localScale.z / 2f);
        // The material is written only when the tiling differs, so an unchanged scale costs just
        // this comparison.
        if (_renderer.material.mainTextureScale != newTiling)
        {
            _renderer.material.mainTextureScale = newTiling;
            _renderer.material.mainTextureOffset = -newTiling / 2f;
        }
    }
}

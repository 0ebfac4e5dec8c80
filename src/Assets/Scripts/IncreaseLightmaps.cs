/*
 * Replaces the scene's lightmap array with four entries: the first two existing lightmaps followed
 * by two empty LightmapData slots.
 */
using UnityEngine;

public class IncreaseLightmaps : MonoBehaviour {

    void Start()
    {
        LightmapData[] lightmaps = LightmapSettings.lightmaps;
        LightmapData[] newLightmaps = new LightmapData[4];

        // The scene must already hold at least two lightmaps or these reads throw; any lightmaps
        // after the second are dropped.
        newLightmaps[0] = lightmaps[0];
        newLightmaps[1] = lightmaps[1];

        newLightmaps[2] = new LightmapData();
        newLightmaps[3] = new LightmapData();

        LightmapSettings.lightmaps = newLightmaps;
    }
}

// Desc: To add, update or remove lightmaps while products are instantiated or destroyed
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps LightmapSettings.lightmaps in step with placed products. Products hold indices into that
/// array, so entries are replaced or nulled in place and never removed or reordered.
/// </summary>
public class LightmapsManager : Singleton<LightmapsManager>
{
    protected List<LightmapData> m_LightmapData = new List<LightmapData>(); //Will contain all the lightmapped textures

    /**
     * Add the lightmap of the new product instantiated to the lightmap list
     * @Param - Reference to the newly added product
	 **/
    public void AddLightmap(ProductBehaviour product)
    {
        // The list is only a scratch copy; it is rebuilt from LightmapSettings.lightmaps on every
        // call.
        m_LightmapData.Clear();

        LightmapData lightmapData = new LightmapData();

        // Loft and HangingLoft share one "Loft" folder; other families use their enum name as the
        // folder, e.g. "Lightmaps/Loft/<resource name>". Resources.Load returns null when no
        // texture is found at that path.
        string famName = (product.Info.Family == ProductInfo.ProductFamily.Loft || product.Info.Family == ProductInfo.ProductFamily.HangingLoft) ? "Loft" : product.Info.Family.ToString();
        string path = "Lightmaps/" + famName + "/" + product.GetResourceName();
        
        lightmapData.lightmapFar = Resources.Load<Texture2D>(path); //Add this texture to our lightmap list
        // Existing entries keep their positions, so indices already stored by other products stay
        // valid.
        m_LightmapData.AddRange(LightmapSettings.lightmaps); //Backup existing textures to our own list

        //For wardrobe types, add an additional interior lightmapped texture
        if ((product.Info.Family == ProductInfo.ProductFamily.Wardrobe) || product.Info.Family == ProductInfo.ProductFamily.CornerWardrobe || product.Info.Family == ProductInfo.ProductFamily.Dresser || product.Info.Family == ProductInfo.ProductFamily.BaseTVUnit
            || product.Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft || product.Info.Family == ProductInfo.ProductFamily.Loft || product.Info.Family == ProductInfo.ProductFamily.HangingLoft)
        {
            LightmapData intLightmapData = new LightmapData();
            string textureName = "Lightmaps/" + famName + "/" + product.GetResourceName(true);
            intLightmapData.lightmapFar = Resources.Load<Texture2D>(textureName);
            m_LightmapData.Add(intLightmapData);

            // The interior entry is appended before the exterior one. With 3 existing lightmaps,
            // the interior lands at 3 and the exterior at 4. Without an interior, the exterior
            // lands at 3.
            product.LMInfoOffsetIndex_Ext = m_LightmapData.Count - 1; //Store index of interior lightmapped texture
        }

        //Add the default lightmapped textures
        m_LightmapData.Add(lightmapData);

        //Set Lightmaps
        LightmapSettings.lightmaps = m_LightmapData.ToArray();

        // This equals the index of lightmapData only because it was the last item added.
        product.LMInfoOffsetIndex = LightmapSettings.lightmaps.Length - 1; //Store index of lightmapped texture, so that it can be updated when resizing
    }

    /**
     * Update the lightmap of the resized product
     * @Param - Reference to the resized product
	 **/
    public void UpdateLightmap(ProductBehaviour product)
    {
        m_LightmapData.Clear();

        //Backup existing textures to our own list
        m_LightmapData.AddRange(LightmapSettings.lightmaps);

        string famName = (product.Info.Family == ProductInfo.ProductFamily.Loft || product.Info.Family == ProductInfo.ProductFamily.HangingLoft) ? "Loft" : product.Info.Family.ToString();

        //Replace existing texture with the new one
        string path = "Lightmaps/" + famName + "/" + product.GetResourceName();
        // Relies on the indices stored by AddLightmap. The slot is overwritten rather than
        // appended, so the array length and other products' indices do not change.
        m_LightmapData[product.LMInfoOffsetIndex].lightmapFar = Resources.Load<Texture2D>(path);

        //Replace existing interior lightmapped texture
        if ((product.Info.Family == ProductInfo.ProductFamily.Wardrobe) || product.Info.Family == ProductInfo.ProductFamily.CornerWardrobe || product.Info.Family == ProductInfo.ProductFamily.Dresser || product.Info.Family == ProductInfo.ProductFamily.BaseTVUnit
            || product.Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft || product.Info.Family == ProductInfo.ProductFamily.Loft || product.Info.Family == ProductInfo.ProductFamily.HangingLoft)
        {
            string textureName = "Lightmaps/" + famName + "/" + product.GetResourceName(true);            
            m_LightmapData[product.LMInfoOffsetIndex_Ext].lightmapFar = Resources.Load<Texture2D>(textureName);
        }

        //Set Lightmaps
        LightmapSettings.lightmaps = m_LightmapData.ToArray();
    }

    /**
     * Remove the lightmap of the product that is unequip
     * @Param - Index of the unequipped product in lightmap list
	 **/
    public void RemoveLightmap(int index)
    {
        m_LightmapData.Clear();

        //Backup existing textures to our own list
        m_LightmapData.AddRange(LightmapSettings.lightmaps);

        // The slot is nulled, not removed, so later indices held by other products still point at
        // their own textures. The index must be within the array, or the list indexer throws.
        m_LightmapData[index].lightmapFar = null; //Clear existing texture data

        //Set Lightmaps
        LightmapSettings.lightmaps = m_LightmapData.ToArray();
    }
}

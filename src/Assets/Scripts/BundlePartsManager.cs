/*
 * Loads a JSON table of bundle part counts when it wakes and answers how many of a named part a
 * configuration holds. GetNumParts picks the list by door count: "DoubleDoor"/"SingleDoor" for
 * wardrobes and the "KidsWardrobe_" variants for kids wardrobes. It indexes that list by
 * InteriorIndex for wardrobes and by OptionNum for kids wardrobes. It returns 0 for any other
 * family or when the key is absent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class BundlePartsManager : Singleton<BundlePartsManager> 
{
    [SerializeField]
    protected TextAsset m_BundlePartsJSON;

    protected JsonData _bundlePartsMap;

    void Awake()
    {
        // The table is parsed once here, so lookups depend on Awake having run.
        _bundlePartsMap = JsonMapper.ToObject<JsonData>(m_BundlePartsJSON.text);
    }

    public int GetNumParts(ProductInfo info, string key)
    {
        int numParts = 0;

        switch(info.Family)
        {
            case ProductInfo.ProductFamily.Wardrobe:
            {
                JsonData familyList = _bundlePartsMap[info.TwoDoor ? "DoubleDoor" : "SingleDoor"];

                JsonData interiorList = familyList[info.InteriorIndex];

                // Casting to IDictionary allows a key check before reading; the stored value is
                // read as an int.
                if (familyList != null && interiorList != null && ((IDictionary)interiorList).Contains(key)) numParts = (int)interiorList[key];
            }

            break;

            case ProductInfo.ProductFamily.KidsWardrobe:
            {
                JsonData familyList = _bundlePartsMap[info.TwoDoor ? "KidsWardrobe_DoubleDoor" : "KidsWardrobe_SingleDoor"];

                JsonData interiorList = familyList[info.OptionNum];

                if (familyList != null && interiorList != null && ((IDictionary)interiorList).Contains(key)) numParts = (int)interiorList[key];
            }

            break;
        }        

        return numParts;
    }
}

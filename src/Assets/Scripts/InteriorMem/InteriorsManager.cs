/*
 * Holds a serialized catalogue of interior models as a tree of family, width, interior option,
 * height and depth, and answers lookups by walking that tree with Array.FindIndex at each level.
 * Lookups take a product argument or read the currently selected product from InteractionManager.
 * They match family exactly, width by equality or Mathf.Approximately, the option by the product's
 * InteriorIndex, height by equality, and depth by ConfigManager's CurrentDepth. Other methods
 * gather one level's entries for UI choices, and SetSizeValues applies a chosen option's width to
 * the selected product after a room-fit check.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class InteriorsManager : Singleton<InteriorsManager>
{
    #region Variables

    /// <summary>
    /// Root of the catalogue, one entry per family. Searches go front to back, so the first entry
    /// with a matching family wins.
    /// </summary>
    [SerializeField]
    protected InteriorInfo[] m_InteriorsList;

    #endregion

    #region Public Function                

    /// <summary>
    /// A family, width or height with no catalogue entry makes FindIndex return -1, and indexing
    /// with -1 throws IndexOutOfRangeException. Every combination a product can reach must
    /// therefore exist in the catalogue; only depth has a fallback.
    /// </summary>
    public ModelDepthPair GetModelDepthPair(ProductBehaviour product) {
        if(product != null) {

            Debug.Log(string.Format("Getting model for {0} of {1}mm height, {2}mm width, {3}mm depth, style#{4}",
                product.Info.Family, product.Info.Height, product.Info.Width, Singleton<ConfigManager>.Instance.CurrentDepth, product.Info.InteriorIndex));

            // A HangingLoft product also accepts a Loft entry. If only Loft is listed it resolves
            // to that entry; if both are listed, whichever comes first in the list is used.
            int interiorInfoIndex = System.Array.FindIndex(m_InteriorsList, x => x.Family == product.Info.Family || (product.Info.Family == ProductInfo.ProductFamily.HangingLoft && x.Family == ProductInfo.ProductFamily.Loft));
            // Mathf.Approximately tolerates float rounding in width, unlike the exact == used by
            // some other methods below.
            int interiorDefIndex = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList, x => Mathf.Approximately(x.Width, product.Info.Width));

            InteriorsDef interiorsDef = m_InteriorsList[interiorInfoIndex].InteriorsDefList[interiorDefIndex];

            // InteriorIndex is used directly as an array index, so it must lie within this width's
            // option list.
            int interiorOptnIndex = product.Info.InteriorIndex;
            int heightPairIdx = System.Array.FindIndex(interiorsDef.InteriorsOptnList[interiorOptnIndex].HeightPairList, x => x.Height == product.Info.Height);
            ModelHeightPair heightPair = interiorsDef.InteriorsOptnList[interiorOptnIndex].HeightPairList[heightPairIdx];

                int depthPairIndex = System.Array.FindIndex(heightPair.DepthPairList, x => x.Depth == Singleton<ConfigManager>.Instance.CurrentDepth);
                // An unmatched depth falls back to the first depth entry and writes that depth
                // into product.Info.Depth. For example, CurrentDepth 600 against depths [560, 650]
                // selects 560 and sets Info.Depth to 560.
                if (depthPairIndex < 0) {
                    depthPairIndex = 0;
                    product.Info.Depth = heightPair.DepthPairList[depthPairIndex].Depth;
                }
                ModelDepthPair depthPair = heightPair.DepthPairList[depthPairIndex];

            return depthPair;
        }
        
        return null;
    }    

    /// <summary>
    /// Same walk for the selected product, but width uses exact equality, there is no HangingLoft
    /// fallback, and the depth fallback does not write back to Info.Depth.
    /// </summary>
    public Sprite GetDimsDepthSprite() {
        ProductBehaviour product = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;
        if (product != null) {

            int interiorInfoIndex = System.Array.FindIndex(m_InteriorsList, x => x.Family == product.Info.Family);
            int interiorDefIndex = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList, x => x.Width == product.Info.Width);

            int interiorOptnIndex = product.Info.InteriorIndex;
            int heightPairIdx = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList[interiorDefIndex].InteriorsOptnList[interiorOptnIndex].HeightPairList, x => x.Height == product.Info.Height);
            int depthPairIdx = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList[interiorDefIndex].InteriorsOptnList[interiorOptnIndex].HeightPairList[heightPairIdx].DepthPairList, x => x.Depth == Singleton<ConfigManager>.Instance.CurrentDepth);
            if (depthPairIdx < 0) {
                depthPairIdx = 0;
            }

            return m_InteriorsList[interiorInfoIndex].InteriorsDefList[interiorDefIndex].InteriorsOptnList[interiorOptnIndex].HeightPairList[heightPairIdx].DepthPairList[depthPairIdx].DimsDepthSprite;
        }
        return null;
    }
    
    /// <summary>
    /// The height sprite sits at the height level, so depth is never consulted here.
    /// </summary>
    public Sprite GetDimsHeightSprite(ProductBehaviour product) {
        if(product != null) {
            int interiorInfoIndex = System.Array.FindIndex(m_InteriorsList, x => x.Family == product.Info.Family);
            int interiorDefIndex = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList, x => Mathf.Approximately(x.Width,product.Info.Width));

            int interiorOptnIndex = product.Info.InteriorIndex;
            int heightPairIdx = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList[interiorDefIndex].InteriorsOptnList[interiorOptnIndex].HeightPairList, x => x.Height == product.Info.Height);
            return m_InteriorsList[interiorInfoIndex].InteriorsDefList[interiorDefIndex].InteriorsOptnList[interiorOptnIndex].HeightPairList[heightPairIdx].DimsHeightSprite;
        }
        return null;
    }

    /// <summary>
    /// The returned sprites are in option order, so the position of each sprite equals the
    /// InteriorIndex that selects it.
    /// </summary>
    public Sprite[] GetInteriorSpritesUI() {
        ProductBehaviour product = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;
        if(product != null) {

            int interiorInfoIndex = System.Array.FindIndex(m_InteriorsList, x => x.Family == product.Info.Family);
            int interiorDefIndex = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList, x => x.Width == product.Info.Width);
            BtnInteriorPair[] btnInteriorPairList = m_InteriorsList[interiorInfoIndex].InteriorsDefList[interiorDefIndex].InteriorsOptnList;

            Sprite[] btnSprtArr = new Sprite[btnInteriorPairList.Length];

            for (int interiorIndx = 0; interiorIndx < btnInteriorPairList.Length; interiorIndx++) {
                btnSprtArr[interiorIndx] = new Sprite();
                btnSprtArr[interiorIndx] = btnInteriorPairList[interiorIndx].ButtonUI;
            }
            return btnSprtArr;
        }
        return null;        
    }

    /// <summary>
    /// The option is identified by sprite reference equality with the grid element's ButtonUI.
    /// Returns -1 if no option matches and 0 when nothing is selected.
    /// </summary>
    public int GetInteriorIndex(InteriorGridElement gridElem) {
        ProductBehaviour product = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;
        if (product != null) {
            
            int interiorInfoIndex = System.Array.FindIndex(m_InteriorsList, x => x.Family == product.Info.Family);
            int interiorDefIndex = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList, x => Mathf.Approximately(x.Width,product.Info.Width));
            int btnInteriorPairIdx = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList[interiorDefIndex].InteriorsOptnList, x => x.ButtonUI == gridElem.BtnInteriorPair.ButtonUI);
            
            Debug.Log("Found interior index: " + btnInteriorPairIdx);

            return btnInteriorPairIdx;
        }
        return 0;
    }
    /// <summary>
    /// Same lookup as the overload above, for an explicit product instead of the current selection.
    /// </summary>
    public int GetInteriorIndex(InteriorGridElement gridElem, ProductBehaviour product) {
        if (product != null) {
            
            int interiorInfoIndex = System.Array.FindIndex(m_InteriorsList, x => x.Family == product.Info.Family);
            int interiorDefIndex = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList, x => Mathf.Approximately(x.Width,product.Info.Width));
            int btnInteriorPairIdx = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList[interiorDefIndex].InteriorsOptnList, x => x.ButtonUI == gridElem.BtnInteriorPair.ButtonUI);
            
            Debug.Log("Found interior index: " + btnInteriorPairIdx);

            return btnInteriorPairIdx;
        }
        return 0;
    }

    public BtnInteriorPair[] GetBtnInteriorPairList(bool ignoreWidth = false) {
        ProductBehaviour product = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;
        if (product != null) {
            int interiorInfoIndex = System.Array.FindIndex(m_InteriorsList, x => x.Family == product.Info.Family);
            if(!ignoreWidth) {
                int interiorDefIndex = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList, x => Mathf.Approximately(x.Width,product.Info.Width));
                return m_InteriorsList[interiorInfoIndex].InteriorsDefList[interiorDefIndex].InteriorsOptnList;
            }  else {
                // With ignoreWidth the options come from the family's first width entry regardless
                // of the product's width, so the family needs at least one width entry.
                return m_InteriorsList[interiorInfoIndex].InteriorsDefList[0].InteriorsOptnList;
            }          
        }
        return null;
    }

    public BtnInteriorPair[] GetBtnInteriorPairList(ProductBehaviour product) {
        if (product != null) {
            int interiorInfoIndex = System.Array.FindIndex(m_InteriorsList, x => x.Family == product.Info.Family);

            int interiorDefIndex = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList, x => Mathf.Approximately(x.Width,product.Info.Width));
            return m_InteriorsList[interiorInfoIndex].InteriorsDefList[interiorDefIndex].InteriorsOptnList;
        }
        return null;
    }

    /// <summary>
    /// Collects the width definitions whose options include the product's current button sprite, in
    /// catalogue order. A definition is added once per matching option, so two matching options add
    /// it twice. Array.Find returns null for an unknown family and the foreach then throws, so the
    /// family must exist.
    /// </summary>
    public InteriorsDef[] GetWidthOptions(ProductBehaviour product) {
        List<InteriorsDef> intDefList = new List<InteriorsDef>(0);

        if (product != null) {
            Sprite btnSprite = product.InteriorBtnSprite;

            InteriorInfo intInfo = System.Array.Find(m_InteriorsList, x => x.Family == product.Info.Family);

            foreach(InteriorsDef intDef in intInfo.InteriorsDefList) {
                foreach(BtnInteriorPair btnPair in intDef.InteriorsOptnList) {
                    if (btnPair.ButtonUI == btnSprite) {
                        intDefList.Add(intDef);
                    }
                }
            }
            return intDefList.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Looks up by an explicit sprite within the selected product's family. Returns an empty array
    /// when nothing matches and null when nothing is selected.
    /// </summary>
    public InteriorsDef[] GetWidthOptions(Sprite btnSprite) {
        ProductBehaviour product = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;

        List<InteriorsDef> intDefList = new List<InteriorsDef>(0);
        if (product != null) {
            InteriorInfo intInfo = System.Array.Find(m_InteriorsList, x => x.Family == product.Info.Family);

            foreach(InteriorsDef intDef in intInfo.InteriorsDefList) {
                foreach(BtnInteriorPair btnPair in intDef.InteriorsOptnList) {
                    if (btnPair.ButtonUI == btnSprite) {
                        intDefList.Add(intDef);
                    }
                }
            }
            return intDefList.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Returns the whole height list for the product's family, width and option, not only the entry
    /// matching its height.
    /// </summary>
    public ModelHeightPair[] GetHeightOptions(ProductBehaviour product) {
        if (product != null) {
            int interiorInfoIndex = System.Array.FindIndex(m_InteriorsList, x => x.Family == product.Info.Family);
            int interiorDefIndex = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList, x => x.Width == product.Info.Width);

            int interiorOptnIndex = product.Info.InteriorIndex;
            int heightPairIdx = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList[interiorDefIndex].InteriorsOptnList[interiorOptnIndex].HeightPairList, x => x.Height == product.Info.Height);
            return m_InteriorsList[interiorInfoIndex].InteriorsDefList[interiorDefIndex].InteriorsOptnList[interiorOptnIndex].HeightPairList;
        }
        return null;
    }

    /// <summary>
    /// Depth choices are always read from the first height entry of that list, whatever the
    /// product's height.
    /// </summary>
    public ModelDepthPair[] GetDepthOptions(ProductBehaviour product) {
        if (product != null) {
            return GetHeightOptions(product)[0].DepthPairList;      
        }
        return null;
    }
    
    /// <summary>
    /// Returns the button sprite of the option currently chosen through Info.InteriorIndex.
    /// </summary>
    public Sprite GetInteriorSpriteUI(ProductBehaviour product) {
        if (product != null) {
            int interiorInfoIndex = System.Array.FindIndex(m_InteriorsList, x => x.Family == product.Info.Family);
            int interiorDefIndex = System.Array.FindIndex(m_InteriorsList[interiorInfoIndex].InteriorsDefList, x => x.Width == product.Info.Width);
            
            return m_InteriorsList[interiorInfoIndex].InteriorsDefList[interiorDefIndex].InteriorsOptnList[product.Info.InteriorIndex].ButtonUI;
        }
        return null;
    }
        
    public BtnInteriorPair[] GetAllPossibeInteriorBtnPair(ProductBehaviour product) {
        
        List<BtnInteriorPair> allBtnInteriorPairs = new List<BtnInteriorPair>(0);

        if (product != null) {
            InteriorInfo intInfo = System.Array.Find(m_InteriorsList, x => x.Family == product.Info.Family);
            
            foreach(InteriorsDef intDef in intInfo.InteriorsDefList) {
                foreach (BtnInteriorPair btnPair in intDef.InteriorsOptnList) {
                    allBtnInteriorPairs.Add(btnPair);
                }
            }

            // De-duplicates by sprite reference and keeps the first occurrence in catalogue order.
            // If widths 900 and 1200 both offer sprite A, only the pair from the width listed
            // first is kept.
            return allBtnInteriorPairs.GroupBy(x => x.ButtonUI).Select(x => x.First()).ToArray();
        }
        return null;
    }

    /// <summary>
    /// Takes the first width definition that offers the clicked sprite. This needs a selected
    /// product and at least one match; otherwise intDefArr[0] throws.
    /// </summary>
    public bool SetSizeValues(Sprite ButtonUI) {
        InteriorsDef[] intDefArr = GetWidthOptions(ButtonUI);

        Debug.Log(string.Format("Changed width from {0} to {1}", Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Width, intDefArr[0].Width));

        // On a failed fit the size panels are hidden and the width is left unchanged. Only
        // Info.Width is written on success; this method does not rebuild the model.
        if(Singleton<ProductManager>.Instance.FitInRoom(Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info, intDefArr[0].Width) == false) {
            Singleton<GUIManager>.Instance.HideAllSizePanels();
            return false;
        } else {

            Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Width = intDefArr[0].Width;
            
            return true;
        }
    }

    /// <summary>
    /// Returns null when no entry has the family.
    /// </summary>
    public InteriorInfo GetInteriorInfoOfProductType(ProductInfo.ProductFamily prodFamily) {
        return System.Array.Find(m_InteriorsList, x => x.Family == prodFamily);
    }

    #endregion

    #region Serialized Classes
    /// <summary>
    /// Nesting of the catalogue: InteriorInfo, then InteriorsDef by width, then BtnInteriorPair by
    /// option, then ModelHeightPair, then ModelDepthPair. The lookup log reports these sizes in
    /// millimetres.
    /// </summary>
    [System.Serializable]
    public class InteriorInfo
    {
        public ProductInfo.ProductFamily Family;
        public InteriorsDef[] InteriorsDefList;
    }

    [System.Serializable]
    public class InteriorsDef
    {
        public float Width;
        public BtnInteriorPair[] InteriorsOptnList;
    }

    [System.Serializable]
    public class BtnInteriorPair
    {
        /// <summary>
        /// This sprite doubles as the identity of an option: GetInteriorIndex, GetWidthOptions and
        /// GetAllPossibeInteriorBtnPair compare it by reference.
        /// </summary>
        public Sprite ButtonUI;
        public ModelHeightPair[] HeightPairList;
    }

    [System.Serializable]
    public class ModelHeightPair
    {
        public float Height;
        public Sprite DimsHeightSprite;
        /// <summary>
        /// The first entry is the fallback used when CurrentDepth has no match.
        /// </summary>
        public ModelDepthPair[] DepthPairList;
    }

    [System.Serializable]
    public class ModelDepthPair
    {
        public float Depth;
        public GameObject MainShellObj;
        public GameObject MainInteriorObj;

        public GameObject MainLeftDoorObj;
        public GameObject LeftHandle;
        public GameObject MainRightDoorObj;
        public GameObject RightHandle;

        public GameObject SlidingDoorObj;

        public Sprite DimsDepthSprite;
        /// <summary>
        /// KidsWardrobeBehaviour instantiates this as the whole model and reads InteriorDetails
        /// from it.
        /// </summary>
        public GameObject ParentModelObj;
    }
    #endregion
}

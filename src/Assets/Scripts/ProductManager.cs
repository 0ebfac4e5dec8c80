/*
 * Places and removes furniture sections in a room configurator and keeps the other managers in
 * step with each change. New sections are cloned from template components gathered in Awake,
 * checked against free wall width and the wall-combination rules, parented to one of six wall and
 * height anchors, registered with ConfigManager, then sized, arranged, finished, lit and priced.
 * Once sections stand on both the front wall and a side wall, a corner wardrobe is created
 * automatically, and walls that carry lofts get a loft on each section. Door-style switches
 * rebuild a wall's wardrobes by destroying and recreating them, and registered products' SKUs are
 * summed into a cart line item. Most branches read RoomResize's camera facing, so the wall a call
 * acts on depends on where the camera points when it runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ProductManager : Singleton<ProductManager>
{
    /// <summary>
    /// Six anchors, one per wall (left, front, right) and height (top, bottom); SetProductParent
    /// puts new sections under one of them with worldPositionStays false, so the prefab's local
    /// transform is kept relative to the anchor.
    /// </summary>
    [SerializeField]
    protected Transform m_ProductParentLeftTop;
    [SerializeField]
    protected Transform m_ProductParentLeftBottom;
    [SerializeField]
    protected Transform m_ProductParentFrontTop;
    [SerializeField]
    protected Transform m_ProductParentFrontBottom;
    [SerializeField]
    protected Transform m_ProductParentRightTop;
    [SerializeField]
    protected Transform m_ProductParentRightBottom;

    /// <summary>
    /// Parent object whose child ProductInfoComponents are read once in Awake to fill
    /// m_DefaultProducts.
    /// </summary>
    [SerializeField]
    protected GameObject m_DefaultProductListParent;
    /// <summary>
    /// Template lookup keyed by family, holding one entry per family; CreateProduct and
    /// CreateTopProducts clone each template's ModelObject from here.
    /// </summary>
    protected Dictionary<ProductInfo.ProductFamily, ProductInfoComponent> m_DefaultProducts;

    /// <summary>
    /// Prefab cloned once per interior option by AddInteriorSprites and AddWallUnitInteriorSprites.
    /// </summary>
    [SerializeField]
    protected GameObject m_InteriorGridElemPrefab;

    /// <summary>
    /// Grid parents for interior buttons; _interiorGridElemParent picks one of them from the
    /// selected product's family.
    /// </summary>
    [SerializeField]
    protected Transform m_WardrobeInteriorGridElemParent;
    [SerializeField]
    protected Transform m_DresserInteriorGridElemParent;
    [SerializeField]
    protected Transform m_CornerWardrobeInteriorGridElemParent;
    [SerializeField]
    protected Transform m_BookshelfInteriorGridElemParent;
    [SerializeField]
    protected Transform m_SplitUIBtnUnitGridElemParent;
    /// <summary>
    /// Wardrobe and KidsWardrobe share one grid, BaseTVUnit and Studytable share another, and any
    /// other family gives null. It reads CurrentSelectedProduct without a null check, so a product
    /// must be selected before AddInteriorSprites or RemoveOldInteriorsSprites use it.
    /// </summary>
    protected Transform _interiorGridElemParent
    {
        get
        {
            ProductBehaviour currentProduct = InteractionManager.Instance.CurrentSelectedProduct;
            if (currentProduct.Info.Family == ProductInfo.ProductFamily.Wardrobe || currentProduct.Info.Family == ProductInfo.ProductFamily.KidsWardrobe)
            {
                return m_WardrobeInteriorGridElemParent;
            }
            else if (currentProduct.Info.Family == ProductInfo.ProductFamily.CornerWardrobe)
            {
                return m_CornerWardrobeInteriorGridElemParent;
            }
            else if (currentProduct.Info.Family == ProductInfo.ProductFamily.Dresser)
            {
                return m_DresserInteriorGridElemParent;
            }
            else if (currentProduct.Info.Family == ProductInfo.ProductFamily.Bookshelf)
            {
                return m_BookshelfInteriorGridElemParent;
            }
            else if (currentProduct.Info.Family == ProductInfo.ProductFamily.BaseTVUnit || currentProduct.Info.Family == ProductInfo.ProductFamily.Studytable)
            {
                return m_SplitUIBtnUnitGridElemParent;
            }

            return null;
        }
    }

    /// <summary>
    /// The setter only stores the flag; ShowAllInteriors is the path that also pushes the value to
    /// every product.
    /// </summary>
    protected bool m_ShowingAllInteriors;
    public bool ShowingAllInteriors
    {
        get
        {
            return m_ShowingAllInteriors;
        }
        set
        {
            m_ShowingAllInteriors = value;
        }
    }

    /// <summary>
    /// Assigned to each toggle built by AddInteriorSprites, so picking one interior button clears
    /// the others in that grid.
    /// </summary>
    [SerializeField]
    protected ToggleGroup m_InteriorsToggleGroup;

    /// <summary>
    /// One loft flag per wall; LoftsActive reads and writes only the flag of the wall the camera
    /// currently faces.
    /// </summary>
    protected bool m_LeftLoftsActive;
    protected bool m_FrontLoftsActive;
    protected bool m_RightLoftsActive;
    /// <summary>
    /// Left and Front map to their own flags, and every other facing, Right included, falls through
    /// to the right-wall flag, in both the getter and the setter.
    /// </summary>
    public bool LoftsActive
    {
        get
        {
            if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Left)
            {
                return m_LeftLoftsActive;
            }
            else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Front)
            {
                return m_FrontLoftsActive;
            }
            return m_RightLoftsActive;
        }
        set
        {
            if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Left)
            {
                m_LeftLoftsActive = value;
            }
            else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Front)
            {
                m_FrontLoftsActive = value;
            }
            else
            {
                m_RightLoftsActive = value;
            }
        }
    }

    /// <summary>
    /// Clears all three wall flags at once, whatever the camera facing, unlike the LoftsActive
    /// setter, which touches only one.
    /// </summary>
    public void DeactivateAllLofts()
    {
        m_LeftLoftsActive = false;
        m_FrontLoftsActive = false;
        m_RightLoftsActive = false;
    }

    /// <summary>
    /// SKUs found unavailable by UpdateMissingSKUList, each kept once, and kept until
    /// ClearMissingSKUList runs.
    /// </summary>
    List<string> m_MissingSKUList = new List<string>();

    /// <summary>
    /// Builds the family-to-template map before any other code asks for products. Dictionary.Add
    /// throws if two child components share a family, so each family may appear only once under
    /// m_DefaultProductListParent.
    /// </summary>
    void Awake()
    {
        m_DefaultProducts = new Dictionary<ProductInfo.ProductFamily, ProductInfoComponent>();
        // Unity's GetComponentsInChildren with no argument skips inactive children, so only active
        // template objects become entries.
        ProductInfoComponent[] productList = m_DefaultProductListParent.GetComponentsInChildren<ProductInfoComponent>();
        foreach (ProductInfoComponent prodInfoComp in productList)
        {
            m_DefaultProducts.Add(prodInfoComp.Family, prodInfoComp);
            Debug.Log("Product info of " + prodInfoComp.Family + " family added to the list");
        }
    }

    /// <summary>
    /// Gets the free width on the wall the camera faces: wall length, minus the wider of that
    /// wall's top and bottom rows, minus the corner wardrobe width. For example, a 4000 room
    /// length, rows of 1800 and 2400 and a 950 corner give 4000 - 2400 - 950 = 650. Both side walls
    /// use CurrentRoomLength and the front wall uses CurrentRoomWidth. Any other facing returns 0.
    /// </summary>
    public float GetAvailableSpace(ProductInfo.ProductPosition position)
    {
        // Called first so the camera facing read below matches the view RoomResize settles on.
        RoomResize.Instance.CheckAndResetCameraView();
        float availableSpace = 0.0f;
        if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Left)
        {
            availableSpace = ConfigManager.Instance.CurrentRoomLength - Mathf.Max(ConfigManager.Instance.TotalWidthLeftBottom, ConfigManager.Instance.TotalWidthLeftTop);
            availableSpace -= ConfigManager.Instance.CornerWardrobeWidth;
        }
        else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Front)
        {
            availableSpace = ConfigManager.Instance.CurrentRoomWidth - Mathf.Max(ConfigManager.Instance.TotalWidthFrontBottom, ConfigManager.Instance.TotalWidthFrontTop);
            availableSpace -= ConfigManager.Instance.CornerWardrobeWidth;
        }
        else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Right)
        {
            availableSpace = ConfigManager.Instance.CurrentRoomLength - Mathf.Max(ConfigManager.Instance.TotalWidthRightBottom, ConfigManager.Instance.TotalWidthRightTop);
            availableSpace -= ConfigManager.Instance.CornerWardrobeWidth;
        }
        return availableSpace;
    }

    /// <summary>
    /// Resize check for an existing section: its current width is taken off the wall total and the
    /// requested width added, with the corner wardrobe width included. E.g. left top total 2400,
    /// corner 950, section resized from 900 to 1200 gives 2400 + 950 - 900 + 1200 = 3650, rejected
    /// if the room length is below that. A zero width is always rejected, positions other than Top
    /// or Bottom pass, and each failure shows a dialog before returning false.
    /// </summary>
    public bool FitInRoom(ProductInfo productInfo, float width)
    {
        if (productInfo.Position == ProductInfo.ProductPosition.Top)
        {
            if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Left)
            {
                if (ConfigManager.Instance.TotalWidthLeftTop + ConfigManager.Instance.CornerWardrobeWidth - productInfo.Width + width > ConfigManager.Instance.CurrentRoomLength || width == 0.0f)
                {
                    Debug.LogWarning("Maximum size exceed on left top.");
                    DlgManager.Instance.ShowMessage("Maximum size exceeded", "Please remove top sections or increase the size of the room to add new top sections", null);
                    return false;
                }
            }
            else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Front)
            {
                if (ConfigManager.Instance.TotalWidthFrontTop + ConfigManager.Instance.CornerWardrobeWidth - productInfo.Width + width > ConfigManager.Instance.CurrentRoomWidth || width == 0.0f)
                {
                    Debug.LogWarning("Maximum size exceed on front top.");
                    DlgManager.Instance.ShowMessage("Maximum size exceeded", "Please remove top sections or increase the size of the room to add new top sections", null);
                    return false;
                }
            }
            else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Right)
            {
                if (ConfigManager.Instance.TotalWidthRightTop + ConfigManager.Instance.CornerWardrobeWidth - productInfo.Width + width > ConfigManager.Instance.CurrentRoomLength || width == 0.0f)
                {
                    Debug.LogWarning("Maximum size exceed on right top.");
                    DlgManager.Instance.ShowMessage("Maximum size exceeded", "Please remove top sections or increase the size of the room to add new top sections", null);
                    return false;
                }
            }
        }
        else if (productInfo.Position == ProductInfo.ProductPosition.Bottom)
        {
            if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Left)
            {
                if (ConfigManager.Instance.TotalWidthLeftBottom + ConfigManager.Instance.CornerWardrobeWidth - productInfo.Width + width > ConfigManager.Instance.CurrentRoomLength || width == 0.0f)
                {
                    Debug.LogWarning("Maximum size exceed on left bottom");
                    DlgManager.Instance.ShowMessage("Maximum size exceeded", "Please remove bottom sections or increase the size of the room to add new bottom sections", null);
                    return false;
                }
            }
            else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Front)
            {
                if (ConfigManager.Instance.TotalWidthFrontBottom + ConfigManager.Instance.CornerWardrobeWidth - productInfo.Width + width > ConfigManager.Instance.CurrentRoomWidth || width == 0.0f)
                {
                    Debug.LogWarning("Maximum size exceed on front bottom");
                    DlgManager.Instance.ShowMessage("Maximum size exceeded", "Please remove bottom sections or increase the size of the room to add new bottom sections", null);
                    return false;
                }
            }
            else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Right)
            {
                if (ConfigManager.Instance.TotalWidthRightBottom + ConfigManager.Instance.CornerWardrobeWidth - productInfo.Width + width > ConfigManager.Instance.CurrentRoomLength || width == 0.0f)
                {
                    Debug.LogWarning("Maximum size exceed on right bottom");
                    DlgManager.Instance.ShowMessage("Maximum size exceeded", "Please remove bottom sections or increase the size of the room to add new bottom sections", null);
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Add check for a new section: the requested width is added to the facing wall's current total
    /// for the template's position, without the corner wardrobe width the resize overload includes.
    /// Zero width fails, and a failure shows the same dialogs as the other overload.
    /// </summary>
    private bool FitInRoom(ProductInfoComponent prodInfoComp, float width)
    {
        if (prodInfoComp.Position == ProductInfo.ProductPosition.Top)
        {
            if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Left)
            {
                if (ConfigManager.Instance.TotalWidthLeftTop + width > ConfigManager.Instance.CurrentRoomLength || width == 0.0f)
                {
                    Debug.LogWarning("Maximum size exceed on left top.");
                    DlgManager.Instance.ShowMessage("Maximum size exceeded", "Please remove top sections or increase the size of the room to add new top sections", null);
                    return false;
                }
            }
            else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Front)
            {
                if (ConfigManager.Instance.TotalWidthFrontTop + width > ConfigManager.Instance.CurrentRoomWidth || width == 0.0f)
                {
                    Debug.LogWarning("Maximum size exceed on front top.");
                    DlgManager.Instance.ShowMessage("Maximum size exceeded", "Please remove top sections or increase the size of the room to add new top sections", null);
                    return false;
                }
            }
            else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Right)
            {
                if (ConfigManager.Instance.TotalWidthRightTop + width > ConfigManager.Instance.CurrentRoomLength || width == 0.0f)
                {
                    Debug.LogWarning("Maximum size exceed on right top.");
                    DlgManager.Instance.ShowMessage("Maximum size exceeded", "Please remove top sections or increase the size of the room to add new top sections", null);
                    return false;
                }
            }
        }
        else if (prodInfoComp.Position == ProductInfo.ProductPosition.Bottom)
        {
            if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Left)
            {
                if (ConfigManager.Instance.TotalWidthLeftBottom + width > ConfigManager.Instance.CurrentRoomLength || width == 0.0f)
                {
                    Debug.LogWarning("Maximum size exceed on left bottom");
                    DlgManager.Instance.ShowMessage("Maximum size exceeded", "Please remove bottom sections or increase the size of the room to add new bottom sections", null);
                    return false;
                }
            }
            else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Front)
            {
                if (ConfigManager.Instance.TotalWidthFrontBottom + width > ConfigManager.Instance.CurrentRoomWidth || width == 0.0f)
                {
                    Debug.LogWarning("Maximum size exceed on front bottom");
                    DlgManager.Instance.ShowMessage("Maximum size exceeded", "Please remove bottom sections or increase the size of the room to add new bottom sections", null);
                    return false;
                }
            }
            else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Right)
            {
                if (ConfigManager.Instance.TotalWidthRightBottom + width > ConfigManager.Instance.CurrentRoomLength || width == 0.0f)
                {
                    Debug.LogWarning("Maximum size exceed on right bottom");
                    DlgManager.Instance.ShowMessage("Maximum size exceeded", "Please remove bottom sections or increase the size of the room to add new bottom sections", null);
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the template for a family; the dictionary indexer throws KeyNotFoundException for a
    /// family that had no template in Awake.
    /// </summary>
    public ProductInfoComponent GetProductInfoComponent(ProductInfo.ProductFamily family)
    {
        return m_DefaultProducts[family];
    }

    /// <summary>
    /// Creates one section on the wall the camera faces, and returns false if any check rejects it.
    /// The order of steps matters: the fit and wall-combination checks run before anything is
    /// instantiated, the product is registered with ConfigManager before sizing and arranging, and
    /// corner-wardrobe and loft creation run only after the wall anchors are refreshed. A corner
    /// wardrobe created from here skips CreateCornerWardrobeIfRequired, which is what stops
    /// CreateCornerWardrobe's own call back into this method from recursing.
    /// </summary>
    public bool CreateProduct(ProductInfo.ProductFamily family, float width = 1200.0f, ProductInfo.DoorType doorType = ProductInfo.DoorType.Swinging, ProductInfo.SlidingDoorPosition slidingDoorPos = ProductInfo.SlidingDoorPosition.Left, int interiorIndex = 0)
    {
        // The indexer throws for an unknown family, so the null check below only catches a family
        // whose stored template is null.
        ProductInfoComponent prodInfoComp = m_DefaultProducts[family];
        if (prodInfoComp == null)
        {
            Debug.LogWarning("Not found module with family " + family);
            return false;
        }

        if (!FitInRoom(prodInfoComp, width))
        {
            return false;
        }

        // Wall occupancy is fetched up front for the rule below that forbids sections on both side
        // walls at once.
        ProductBehaviour[] topLeftWardrobes = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Left);
        ProductBehaviour[] topRightWardrobes = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Right);

        ProductBehaviour[] bottomLeftWardrobes = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Left);
        ProductBehaviour[] bottomRightWardrobes = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Right);

        ProductBehaviour[] cWardrobes = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe);

        // Facing Left is refused when the right wall has any section or the corner wardrobe sits
        // in the right corner; facing Right is the mirror case. Facing Front is never blocked
        // here.
        if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Left)
        {
            if ((topRightWardrobes.Length > 0 || bottomRightWardrobes.Length > 0) || (cWardrobes.Length > 0 && cWardrobes[0].CWPosition == ProductBehaviour.CornerWardrobePosition.RightCorner))
            {
                Debug.Log("Can't add sections on the left wall");
                DlgManager.Instance.ShowMessage("INFO", "U-Shaped configurations are not possible at this point of time. Please remove sections on the right wall to add sections", null);
                return false;
            }
        }
        else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Right)
        {
            if ((topLeftWardrobes.Length > 0 || bottomLeftWardrobes.Length > 0) || (cWardrobes.Length > 0 && cWardrobes[0].CWPosition == ProductBehaviour.CornerWardrobePosition.LeftCorner))
            {
                Debug.Log("Can't add sections on the right wall");
                DlgManager.Instance.ShowMessage("INFO", "U-Shaped configurations are not possible at this point of time. Please remove sections on the left wall to add sections", null);
                return false;
            }
        }

        // The clone is placed under a wall anchor and activated at once, because the templates may
        // be inactive in the scene.
        GameObject obj = Instantiate(prodInfoComp.ModelObject);

        SetProductParent(obj, prodInfoComp);
        ProductBehaviour productBehaviour = obj.GetComponent<ProductBehaviour>();
        productBehaviour.gameObject.SetActive(true);

        // Only plain wardrobes record the right door's current material as their default door
        // material, read from the first Renderer under RightDoorObject.
        if (prodInfoComp.Family == ProductInfo.ProductFamily.Wardrobe)
        {
            productBehaviour.DefaultDoorMaterial = productBehaviour.RightDoorObject.GetComponentInChildren<Renderer>().sharedMaterial;
        }

        // TV units use their own height, Loft and HangingLoft start at MinLoftHeight, and every
        // other family uses BottomSectionHeight.
        float height = 0.0f;
        if (prodInfoComp.Family == ProductInfo.ProductFamily.BaseTVUnit)
        {
            height = ConfigManager.Instance.TVUnitHeight;
        }
        else
        {
            height = (prodInfoComp.Family == ProductInfo.ProductFamily.Loft || prodInfoComp.Family == ProductInfo.ProductFamily.HangingLoft) ? ConfigManager.Instance.MinLoftHeight : ConfigManager.Instance.BottomSectionHeight;
        }

        // The finish is a fixed string here, and FinishManager.ChangeFinish is applied further
        // down.
        productBehaviour.Info = new ProductInfo(prodInfoComp.Family, prodInfoComp.Position, doorType, width, height, prodInfoComp.TwoDoor, prodInfoComp.HandleOnLeft, "Ross~Champagne", interiorIndex);

        // Overrides the template's TwoDoor passed to the constructor: a 900 wide section gets two
        // doors, while 750 or narrower gets one.
        productBehaviour.Info.TwoDoor = width > 750;

        // Corner wardrobes always count as front-wall products; other sections take the wall the
        // camera faces, and any facing other than Left or Front counts as Right.
        if (family == ProductInfo.ProductFamily.CornerWardrobe)
        {
            productBehaviour.Info.Placement = ProductInfo.ProductPlacement.Front;
        }
        else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Left)
        {
            productBehaviour.Info.Placement = ProductInfo.ProductPlacement.Left;
        }
        else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Front)
        {
            productBehaviour.Info.Placement = ProductInfo.ProductPlacement.Front;
        }
        else
        {
            productBehaviour.Info.Placement = ProductInfo.ProductPlacement.Right;
        }

        // Registered before UpdateSize and the arranger run, so the ConfigManager totals and lists
        // they read already include this section.
        ConfigManager.Instance.RegisterProduct(productBehaviour);

        productBehaviour.UpdateSize();
        
        // Lofts need their height set after UpdateSize, and other families skip this step.
        if(productBehaviour.Info.Family == ProductInfo.ProductFamily.Loft || productBehaviour.Info.Family == ProductInfo.ProductFamily.HangingLoft)
        {
            productBehaviour.UpdateLoftheight();
        }
        productBehaviour.UpdateDoorStyle(slidingDoorPos);
        ProductArranger.Instance.ConfigChanged(productBehaviour);
        productBehaviour.UpdateCollider();
        FinishManager.Instance.ChangeFinish(productBehaviour);
        ConfigManager.Instance.UpdateConfigString();

        // Camera focus waits in a coroutine until the arranger's move animation ends; corner
        // wardrobes and sliding-door sections are not focused.
        if (productBehaviour.Info.Family != ProductInfo.ProductFamily.CornerWardrobe && productBehaviour.Info.DoorStyle != ProductInfo.DoorType.Sliding)
        {
            StartCoroutine(WaitForProductMoveAndFocus(productBehaviour));
        }

        // Wall anchors and parents are refreshed before the corner-wardrobe check, because
        // CornerWardrobeRequirementsFulfilled reads FrontWallAnchor.
        RoomResize.Instance.UpdateFrontWallAnchor();
        RoomResize.Instance.UpdateWallParents();

        // When the new section needs a corner wardrobe that cannot be made, the section is
        // destroyed again and the call fails. Otherwise, if its wall already has a loft, a
        // matching loft is stacked on the new section.
        if (productBehaviour.Info.Family != ProductInfo.ProductFamily.CornerWardrobe && !CreateCornerWardrobeIfRequired())
        {
            ProductManager.Instance.DestroyProduct(productBehaviour);
            Debug.LogWarning("Maximum size exceed");
            DlgManager.Instance.ShowMessage("Maximum size exceeded", "Can't create corner wardrobes. Please remove some sections or increase the size of the room to add new sections", null);
            return false;
        }
        else if (productBehaviour.Info.Family != ProductInfo.ProductFamily.CornerWardrobe && ConfigManager.Instance.DoesWallHaveLoft(productBehaviour.Info.Placement))
        {
            CreateTopProducts(productBehaviour.transform, productBehaviour.Info);
        }

        // Lighting and price come last, so they see the final set of products, including any
        // corner wardrobe and loft added above.
        LightingManager.Instance.AttachLighting(productBehaviour);

        UsPriceCalculator.Instance.CalculatePrice();

        return true;
    }

    /// <summary>
    /// True only when the wall holds at least one product and every product there has the given
    /// family, so an empty wall returns false. CreateTopProducts uses it to find a wall made up
    /// only of hanging lofts.
    /// </summary>
    bool DoesWallHasOnlyThisFamily(ProductInfo.ProductFamily family, ProductInfo.ProductPlacement wall)
    {
        ProductBehaviour[] wardrobes = ConfigManager.Instance.GetProductListByPlacement(wall, true);
        foreach(ProductBehaviour prodBehaviour in wardrobes)
        {
            if(prodBehaviour.Info.Family != family)
            {
                return false;
            }
        }
        if(wardrobes.Length == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Waits half a second so the arranger's animation has time to start, then checks Animating
    /// once per frame until it stops, and only then moves the camera. A product that never stops
    /// animating keeps the coroutine running.
    /// </summary>
    IEnumerator WaitForProductMoveAndFocus(ProductBehaviour prodBehaviour)
    {
        yield return new WaitForSeconds(0.5f);
        while(prodBehaviour.Animating)
        {
            yield return new WaitForEndOfFrame();
        }
        GUIManager.Instance.FocusCameraOnItem(prodBehaviour);
    }

    /// <summary>
    /// Returns false only when a corner wardrobe was needed and could not be created. An existing
    /// corner wardrobe, or no section on a wall next to the one faced, returns true. Facing Left or
    /// Right looks at the front wall; facing Front looks at the left wall first, then the right.
    /// </summary>
    bool CreateCornerWardrobeIfRequired()
    {
        ProductBehaviour[] cWardrobes = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe);
        if (cWardrobes != null && cWardrobes.Length > 0)
        {
            return true;
        }

        if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Left)
        {
            if (ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Front).Length > 0 || ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Front).Length > 0)
            {
                return CreateCornerWardrobe();
            }
        }
        else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Front)
        {
            if (ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Left).Length > 0 || ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Left).Length > 0)
            {
                return CreateCornerWardrobe();
            }
            else if (ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Right).Length > 0 || ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Right).Length > 0)
            {
                return CreateCornerWardrobe();
            }
        }
        else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Right)
        {
            if (ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Front).Length > 0 || ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Front).Length > 0)
            {
                return CreateCornerWardrobe();
            }
        }

        return true;
    }

    /// <summary>
    /// Checks that a corner wardrobe still fits on both walls it joins. A CurrentDepth of exactly
    /// 500 gives a 950 wide corner, and any other depth gives 1050. With the front wall anchored
    /// left, the left row's wider level plus that width must stay below NewLength, and the front
    /// row's must stay below NewWidth: left rows 1800 and 2100 with a 950 corner give 3050, which
    /// fails for a NewLength of 3000. An anchor that is neither Left nor Right passes.
    /// </summary>
    bool CornerWardrobeRequirementsFulfilled()
    {
        float cornerWardrobeWidth = 0.0f;

        if (ConfigManager.Instance.CurrentDepth == 500.0f)
        {
            cornerWardrobeWidth = 950.0f;
        }
        else
        {
            cornerWardrobeWidth = 1050.0f;
        }

        if (RoomResize.Instance.FrontWallAnchor == RoomResize.WallAnchor.Left)
        {
            if (Mathf.Max(ConfigManager.Instance.TotalWidthLeftBottom, ConfigManager.Instance.TotalWidthLeftTop) + cornerWardrobeWidth >= RoomResize.Instance.NewLength ||
                Mathf.Max(ConfigManager.Instance.TotalWidthFrontBottom, ConfigManager.Instance.TotalWidthFrontTop) + cornerWardrobeWidth >= RoomResize.Instance.NewWidth)
            {
                return false;
            }
        }
        else if (RoomResize.Instance.FrontWallAnchor == RoomResize.WallAnchor.Right)
        {
            if (Mathf.Max(ConfigManager.Instance.TotalWidthRightBottom, ConfigManager.Instance.TotalWidthRightTop) + cornerWardrobeWidth >= RoomResize.Instance.NewLength ||
                Mathf.Max(ConfigManager.Instance.TotalWidthFrontBottom, ConfigManager.Instance.TotalWidthFrontTop) + cornerWardrobeWidth >= RoomResize.Instance.NewWidth)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Builds the corner wardrobe through CreateProduct with a fixed width of 450, then adds a
    /// corner loft and wall lofts if any wall already has one.
    /// </summary>
    bool CreateCornerWardrobe()
    {
        if (!CornerWardrobeRequirementsFulfilled())
        {
            return false;
        }

        // CreateProduct can still refuse here, for example if the width check or the side-wall
        // rule fails, and that failure is passed back to the caller.
        if (!ProductManager.Instance.CreateProduct(ProductInfo.ProductFamily.CornerWardrobe, 450.0f))
        {
            return false;
        }

        if(ConfigManager.Instance.DoesWallHaveLoft(ProductInfo.ProductPlacement.Left) || ConfigManager.Instance.DoesWallHaveLoft(ProductInfo.ProductPlacement.Front) || ConfigManager.Instance.DoesWallHaveLoft(ProductInfo.ProductPlacement.Right))
        {
            CreateCornerWardrobeLoftIfRequired();
        }

        UsPriceCalculator.Instance.CalculatePrice();

        return true;
    }

    /// <summary>
    /// Adds the missing corner loft, scaled to fill the room height, then lets
    /// CreateWallLoftsIfRequired top a wall that lacks lofts. With NewHeight 2700,
    /// BottomSectionHeight 2100 and MinLoftHeight 300, the ratio is (2700 - 2100) / 300 = 2.
    /// </summary>
    public void CreateCornerWardrobeLoftIfRequired()
    {
        ProductBehaviour[] cWardrobe = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe);

        // Only the first corner wardrobe is looked at, and it gets a loft only when its LoftObj is
        // empty.
        if (cWardrobe.Length > 0 && (cWardrobe[0].LoftObj == null))
        {
            float scaleRatio = (RoomResize.Instance.NewHeight - ConfigManager.Instance.BottomSectionHeight) / ConfigManager.Instance.MinLoftHeight;
            ProductManager.Instance.CreateTopProducts(cWardrobe[0].transform, cWardrobe[0].Info, true, scaleRatio);
        }

        CreateWallLoftsIfRequired();
    }

    /// <summary>
    /// Walls are tried in the order left, right, front, and the else-if chain means one call fills
    /// at most one wall. Every non-corner bottom section on that wall gets a loft through
    /// CreateTopProducts, which skips sections that already carry one.
    /// </summary>
    private void CreateWallLoftsIfRequired()
    {
        ProductBehaviour[] prods;
        if (ConfigManager.Instance.TotalWidthLeftBottom > 0.0f && !ConfigManager.Instance.DoesWallHaveLoft(ProductInfo.ProductPlacement.Left, true))
        {
            prods = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Left);

            foreach (ProductBehaviour prod in prods)
            {
                if (prod.Info.Family != ProductInfo.ProductFamily.CornerWardrobe)
                {
                    CreateTopProducts(prod.transform, prod.Info);
                }
            }
        }
        else if (ConfigManager.Instance.TotalWidthRightBottom > 0.0f && !ConfigManager.Instance.DoesWallHaveLoft(ProductInfo.ProductPlacement.Right, true))
        {
            prods = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Right);

            foreach (ProductBehaviour prod in prods)
            {
                if (prod.Info.Family != ProductInfo.ProductFamily.CornerWardrobe)
                {
                    CreateTopProducts(prod.transform, prod.Info);
                }
            }
        }
        else if (ConfigManager.Instance.TotalWidthFrontBottom > 0.0f && !ConfigManager.Instance.DoesWallHaveLoft(ProductInfo.ProductPlacement.Front, true))
        {
            prods = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Front);
            foreach (ProductBehaviour prod in prods)
            {
                if (prod.Info.Family != ProductInfo.ProductFamily.CornerWardrobe)
                {
                    CreateTopProducts(prod.transform, prod.Info);
                }
            }
        }
    }

    /// <summary>
    /// Picks the anchor from the camera facing and the template's position, with corner wardrobes
    /// always on the front anchors. Side-wall pieces are turned by -90 degrees (left) or +90
    /// degrees (right) around Y on top of their prefab rotation, so they face into the room.
    /// </summary>
    void SetProductParent(GameObject obj, ProductInfoComponent prodInfoComp)
    {
        if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Front || prodInfoComp.Family == ProductInfo.ProductFamily.CornerWardrobe)
        {
            if (prodInfoComp.Position == ProductInfo.ProductPosition.Bottom)
            {
                obj.transform.SetParent(m_ProductParentFrontBottom, false);
            }
            else if (prodInfoComp.Position == ProductInfo.ProductPosition.Top)
            {
                obj.transform.SetParent(m_ProductParentFrontTop, false);
            }
        }
        else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Left)
        {
            if (prodInfoComp.Position == ProductInfo.ProductPosition.Bottom)
            {
                obj.transform.SetParent(m_ProductParentLeftBottom, false);
            }
            else if (prodInfoComp.Position == ProductInfo.ProductPosition.Top)
            {
                obj.transform.SetParent(m_ProductParentLeftTop, false);
            }

            Vector3 eulerAng = obj.transform.localEulerAngles;
            eulerAng.y -= 90.0f;
            obj.transform.localEulerAngles = eulerAng;
        }
        else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Right)
        {
            if (prodInfoComp.Position == ProductInfo.ProductPosition.Bottom)
            {
                obj.transform.SetParent(m_ProductParentRightBottom, false);
            }
            else if (prodInfoComp.Position == ProductInfo.ProductPosition.Top)
            {
                obj.transform.SetParent(m_ProductParentRightTop, false);
            }

            Vector3 eulerAng = obj.transform.localEulerAngles;
            eulerAng.y += 90.0f;
            obj.transform.localEulerAngles = eulerAng;
        }
    }

    /// <summary>
    /// Puts a loft under its wardrobe at the height of the bottom section: local X and Z are zeroed
    /// and local Y is BottomSectionHeight times MmToMtFactor. The Y rotation is zeroed so the loft
    /// lines up with its parent and does not keep a wall turn.
    /// </summary>
    void SetProductParent(GameObject obj, Transform parent)
    {
        obj.transform.SetParent(parent, false);
        Vector3 position = Vector3.zero;
        position.y = ConfigManager.Instance.BottomSectionHeight * ConfigManager.Instance.MmToMtFactor;
        obj.transform.localPosition = position;
        Vector3 eulerAngles = obj.transform.localEulerAngles;
        eulerAngles.y = 0.0f;
        obj.transform.localEulerAngles = eulerAngles;
    }

    /// <summary>
    /// Creates a loft: on top of wardrobeParent when one is given, as a free hanging loft when it
    /// is null, or as the corner loft when cWardrobe is true. yScale is not read in this body; loft
    /// height comes from UpdateLoftheight.
    /// </summary>
    public void CreateTopProducts(Transform wardrobeParent, ProductInfo info, bool cWardrobe = false, float yScale = 1.0f)
    {
        // A section that already carries a loft is skipped, which keeps repeated calls from
        // CreateWallLoftsIfRequired and CreateCornerWardrobeLoftIfRequired from stacking a second
        // loft.
        if (wardrobeParent != null && wardrobeParent.GetComponent<ProductBehaviour>().LoftObj != null)
        {
            return;
        }

        if (cWardrobe && wardrobeParent.GetComponent<ProductBehaviour>().LoftObj != null)
        {
            return;
        }

        ProductBehaviour[] topLeftWardrobes = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Left);
        ProductBehaviour[] topRightWardrobes = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Right);

        ProductBehaviour[] bottomLeftWardrobes = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Left);
        ProductBehaviour[] bottomRightWardrobes = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Right);

        ProductBehaviour[] cWardrobes = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe);

        // Same side-wall rule as CreateProduct. HangingLoft infos are also refused, with no corner
        // wardrobe present, when the wall opposite the one faced (front for a side wall, either
        // side wall for front) already holds only hanging lofts.
        if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Left)
        {
            if ((topRightWardrobes.Length > 0 || bottomRightWardrobes.Length > 0) || (cWardrobes.Length > 0 && cWardrobes[0].CWPosition == ProductBehaviour.CornerWardrobePosition.RightCorner))
            {
                Debug.Log("Can't add sections on the left wall");
                DlgManager.Instance.ShowMessage("INFO", "U-Shaped configurations are not possible at this point of time. Please remove sections on the right wall to add sections", null);
                return;
            }
            else if (info.Family == ProductInfo.ProductFamily.HangingLoft && cWardrobes.Length == 0 && DoesWallHasOnlyThisFamily(ProductInfo.ProductFamily.HangingLoft, ProductInfo.ProductPlacement.Front))
            {
                DlgManager.Instance.ShowMessage("INFO", "Can't add box lofts on both the walls.", null);
                return;
            }
        }
        else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Right)
        {
            if ((topLeftWardrobes.Length > 0 || bottomLeftWardrobes.Length > 0) || (cWardrobes.Length > 0 && cWardrobes[0].CWPosition == ProductBehaviour.CornerWardrobePosition.LeftCorner))
            {
                Debug.Log("Can't add sections on the right wall");
                DlgManager.Instance.ShowMessage("INFO", "U-Shaped configurations are not possible at this point of time. Please remove sections on the left wall to add sections", null);
                return;
            }
            else if(info.Family == ProductInfo.ProductFamily.HangingLoft && cWardrobes.Length == 0 && DoesWallHasOnlyThisFamily(ProductInfo.ProductFamily.HangingLoft, ProductInfo.ProductPlacement.Front))
            {
                DlgManager.Instance.ShowMessage("INFO", "Can't add box lofts on both the walls.", null);
                return;
            }
        }
        else if(info.Family == ProductInfo.ProductFamily.HangingLoft && cWardrobes.Length == 0)
        {
            if(DoesWallHasOnlyThisFamily(ProductInfo.ProductFamily.HangingLoft, ProductInfo.ProductPlacement.Left) || DoesWallHasOnlyThisFamily(ProductInfo.ProductFamily.HangingLoft, ProductInfo.ProductPlacement.Right))
            {
                DlgManager.Instance.ShowMessage("INFO", "Can't add box lofts on both the walls.", null);
                return;
            }
        }

        // A parent wardrobe selects the Loft template and no parent selects HangingLoft; the
        // Transform in the condition converts to bool through Unity's null check.
        ProductInfoComponent prodInfoComp;
        if (!cWardrobe)
        {
            prodInfoComp = m_DefaultProducts[wardrobeParent ? ProductInfo.ProductFamily.Loft : ProductInfo.ProductFamily.HangingLoft];
        }
        else
        {
            prodInfoComp = m_DefaultProducts[ProductInfo.ProductFamily.CornerWardrobeLoft];
        }

        // The fit check uses the template's position and the width taken from the given info, so a
        // loft must fit the top row of the wall faced.
        if (!FitInRoom(prodInfoComp, info.Width))
        {
            return;
        }
        GameObject obj = Instantiate(prodInfoComp.ModelObject);

        if (wardrobeParent)
        {
            SetProductParent(obj, wardrobeParent);
            wardrobeParent.GetComponent<ProductBehaviour>().LoftObj = obj;
        }
        else
        {
            SetProductParent(obj, prodInfoComp);
        }

        ProductBehaviour productBehaviour = obj.GetComponent<ProductBehaviour>();
        productBehaviour.gameObject.SetActive(true);

        // Height from the template is replaced two lines down by MinLoftHeight, and TwoDoor
        // follows the same rule as in CreateProduct, two doors above 750.
        productBehaviour.Info = new ProductInfo(prodInfoComp.Family, prodInfoComp.Position, ProductInfo.DoorType.Swinging, info.Width, prodInfoComp.Height, info.TwoDoor, info.HandleOnLeft, "Ross~Champagne", 0);

        productBehaviour.Info.TwoDoor = info.Width > 750;
        productBehaviour.Info.Height = ConfigManager.Instance.MinLoftHeight;

        // OnTopOfNewOffering is false for lofts on a Wardrobe and true on other non-corner
        // families; GetNumOfAdjacentLofts counts a neighbouring Loft only when this flag is false.
        if (wardrobeParent)
        {
            if (info.Family == ProductInfo.ProductFamily.Wardrobe)
            {
                (productBehaviour as WardrobeLoftBehaviour).OnTopOfNewOffering = false;
            }
            else if (info.Family != ProductInfo.ProductFamily.CornerWardrobe)
            {
                (productBehaviour as WardrobeLoftBehaviour).OnTopOfNewOffering = true;
            }
            
            wardrobeParent.GetComponent<ProductBehaviour>().LoftObj = obj;
        }

        // The corner loft goes on the front wall, free hanging lofts take the wall faced (left,
        // front or right), and lofts on a wardrobe copy their parent's placement.
        if (productBehaviour.Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft)
        {
            productBehaviour.Info.Placement = ProductInfo.ProductPlacement.Front;
        }
        else if(wardrobeParent == null)
        {
            if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Left)
            {
                productBehaviour.Info.Placement = ProductInfo.ProductPlacement.Left;
            }
            else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Front)
            {
                productBehaviour.Info.Placement = ProductInfo.ProductPlacement.Front;
            }
            else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Right)
            {
                productBehaviour.Info.Placement = ProductInfo.ProductPlacement.Right;
            }
        }
        else
        {
            productBehaviour.Info.Placement = info.Placement;
        }

        ConfigManager.Instance.RegisterProduct(productBehaviour);

        productBehaviour.UpdateSize();
        productBehaviour.UpdateLoftheight();
        // Only free hanging lofts go through the arranger; a loft under a wardrobe is a child of
        // it and moves with its parent.
        if (wardrobeParent == null)
        {
            ProductArranger.Instance.ConfigChanged(productBehaviour);
        }
        productBehaviour.UpdateDoorStyle(ProductInfo.SlidingDoorPosition.Left);
        productBehaviour.UpdateCollider();
        FinishManager.Instance.ChangeFinish(productBehaviour);

        // A hanging loft may need a corner wardrobe just like a bottom section, and is destroyed
        // again when one cannot be made. Otherwise the corner loft and wall lofts are brought up
        // to date, which calls back into CreateTopProducts for any untopped wardrobe.
        if (productBehaviour.Info.Family == ProductInfo.ProductFamily.HangingLoft && !CreateCornerWardrobeIfRequired())
        {
            ProductManager.Instance.DestroyProduct(productBehaviour);
            Debug.LogWarning("Maximum size exceed");
            DlgManager.Instance.ShowMessage("Maximum size exceeded", "Can't create corner wardrobes. Please remove some sections or increase the size of the room to add new sections", null);
            return;
        }
        else
        {
            CreateCornerWardrobeLoftIfRequired();
        }

        LightingManager.Instance.AttachLighting(productBehaviour);

        UsPriceCalculator.Instance.CalculatePrice();
    }

    /// <summary>
    /// Deregisters before calling Destroy, because Unity's Destroy takes effect at the end of the
    /// frame and the config string and price are recomputed right after. The selection is cleared,
    /// since it may point at the removed product.
    /// </summary>
    public void DestroyProduct(ProductBehaviour productToRemove)
    {
        Debug.Log("Removing product");
        GUIManager.Instance.SetDeleteBtnParentToCanvas();
        ConfigManager.Instance.DeRegisterProduct(productToRemove);
        Destroy(productToRemove.gameObject);
        InteractionManager.Instance.CurrentSelectedProduct = null;
        ConfigManager.Instance.UpdateConfigString();
        UsPriceCalculator.Instance.CalculatePrice();

        GUIManager.Instance.CloseAllDoors();
    }

    /// <summary>
    /// Each product goes through DestroyProduct, so the selection, config string and price are
    /// updated once per removed product.
    /// </summary>
    public void RemoveAllProducts()
    {
        Debug.Log("Removing all products");
        GUIManager.Instance.SetDeleteBtnParentToCanvas();
        ProductBehaviour[] productList = ConfigManager.Instance.GetProductList();
        foreach (ProductBehaviour productBehaviour in productList)
        {
            DestroyProduct(productBehaviour);
        }
    }

    /// <summary>
    /// Clears the current interior buttons immediately, then builds new ones after WaitAndExecute's
    /// delay of 1. The grid is chosen from the selected product's family, so a product must still
    /// be selected when the callback runs.
    /// </summary>
    public void AddInteriorSprites()
    {
        RemoveOldInteriorsSprites();

        Singleton<NorvanorUtil>.Instance.WaitAndExecute(1, () =>
        {
            //Create sprites in UI
            InteriorsManager.BtnInteriorPair[] interiorPairList;
            if (InteractionManager.Instance.CurrentSelectedProduct.Info.Family == ProductInfo.ProductFamily.Studytable)
            {
                // Study tables ask for the list with true, bookshelves ask for the options that
                // match the selected bookshelf, and every other family asks with false.
                interiorPairList = InteriorsManager.Instance.GetBtnInteriorPairList(true);
            }
            else if (InteractionManager.Instance.CurrentSelectedProduct.Info.Family == ProductInfo.ProductFamily.Bookshelf)
            {
                //As the bottom section of bookshelf is asymmetrical the colours of the top and bottom should be matched
                interiorPairList = InteriorsManager.Instance.GetAllPossibeInteriorBtnPair(InteractionManager.Instance.CurrentSelectedProduct);
            }
            else
            {
                interiorPairList = InteriorsManager.Instance.GetBtnInteriorPairList(false);
            }

            int listIdx = 0;
            foreach (InteriorsManager.BtnInteriorPair intPairs in interiorPairList)
            {
                GameObject obj = Instantiate(m_InteriorGridElemPrefab);
                obj.SetActive(true);
                // Parented without a worldPositionStays argument, so Unity keeps the element's
                // world position while moving it under the grid.
                obj.transform.SetParent(_interiorGridElemParent);
                obj.GetComponent<Toggle>().group = m_InteriorsToggleGroup;

                InteriorGridElement interiorGridElement = obj.GetComponent<InteriorGridElement>();
                interiorGridElement.BtnInteriorPair = intPairs;

                // Post-increment compares first and counts after, so element i is selected when
                // the stored index equals i; bookshelves compare against InteriorDet.InteriorNum
                // instead of Info.InteriorIndex.
                if (InteractionManager.Instance.CurrentSelectedProduct.Info.Family != ProductInfo.ProductFamily.Bookshelf)
                {
                    interiorGridElement.SetSelected(InteractionManager.Instance.CurrentSelectedProduct.Info.InteriorIndex == (listIdx++));
                }
                else
                {
                    BookshelfBehaviour bookshelf = InteractionManager.Instance.CurrentSelectedProduct as BookshelfBehaviour;
                    interiorGridElement.SetSelected(bookshelf.InteriorDet.InteriorNum == (listIdx++));
                }
            }
        });
    }

    /// <summary>
    /// Same as AddInteriorSprites, but for a caller-supplied product and grid, without the delay.
    /// Each new toggle joins the first ToggleGroup found from itself upward through its parents,
    /// and is marked as a top part.
    /// </summary>
    public void AddWallUnitInteriorSprites(ProductBehaviour product, Transform gridParent)
    {
        var interiors = gridParent.GetComponentsInChildren<InteriorGridElement>(false);
        foreach (InteriorGridElement elem in interiors)
        {
            // DestroyImmediate removes old elements at once, so the new ones added below do not
            // sit beside elements still waiting for end-of-frame destruction.
            DestroyImmediate(elem.gameObject);
        }

        InteriorsManager.BtnInteriorPair[] interiorPairList = InteriorsManager.Instance.GetBtnInteriorPairList(product);
        int listIdx = 0;
        foreach (InteriorsManager.BtnInteriorPair intPairs in interiorPairList)
        {
            GameObject obj = Instantiate(m_InteriorGridElemPrefab);
            obj.SetActive(true);
            obj.transform.SetParent(gridParent);
            obj.GetComponent<Toggle>().group = obj.GetComponentInParent<ToggleGroup>();

            InteriorGridElement interiorGridElement = obj.GetComponent<InteriorGridElement>();
            interiorGridElement.BtnInteriorPair = intPairs;
            interiorGridElement.IsTopPart = true;
            interiorGridElement.SetSelected(product.Info.InteriorIndex == listIdx++);
        }
    }

    /// <summary>
    /// Finds only active InteriorGridElements under the current grid and removes them at once.
    /// Needs a selected product whose family maps to a grid.
    /// </summary>
    public void RemoveOldInteriorsSprites()
    {
        var interiors = _interiorGridElemParent.GetComponentsInChildren<InteriorGridElement>(false);
        foreach (InteriorGridElement elem in interiors)
        {
            DestroyImmediate(elem.gameObject);
        }
    }

    /// <summary>
    /// Switches to sliding doors only when a product is selected and the door type is not already
    /// sliding. Clearing the selection first makes AddSlidingWardrobes choose its wall from the
    /// camera facing. The four listed config strings map to layout codes 6, 7, 8 and 9 with
    /// interiors kept; any other layout gets code 6 with interiors reset, if it fits.
    /// </summary>
    public void ChangeToSlidingDoors()
    {
        if (InteractionManager.Instance.CurrentSelectedProduct != null)
        {
            if (ConfigManager.Instance.CurrentDoorType != ProductInfo.DoorType.Sliding)
            {
                ConfigManager.Instance.CurrentDoorType = ProductInfo.DoorType.Sliding;
                InteractionManager.Instance.CurrentSelectedProduct = null;
                ConfigManager.Instance.UpdateConfigString();
                if (ConfigManager.Instance.ConfigString == "33")
                {
                    AddSlidingWardrobes(6, true);
                }
                else if (ConfigManager.Instance.ConfigString == "55")
                {
                    AddSlidingWardrobes(7, true);
                }
                else if (ConfigManager.Instance.ConfigString == "44")
                {
                    AddSlidingWardrobes(8, true);
                }
                else if (ConfigManager.Instance.ConfigString == "333")
                {
                    AddSlidingWardrobes(9, true);
                }
                else
                {
                    float totalWidth = 0.0f;
                    ProductBehaviour[] productList = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe);
                    foreach (ProductBehaviour productBehaviour in productList)
                    {
                        totalWidth += productBehaviour.Info.Width;
                    }
                    // The default layout adds 1800 of wardrobes in place of all current wardrobes,
                    // checked against the front wall. For example, a front total of 3000,
                    // wardrobes of 1800 and a room width of 3200 give 3000 - 1800 + 1800 = 3000,
                    // which fits. On failure the door type is set back to swinging.
                    if (ConfigManager.Instance.TotalWidthFrontBottom - totalWidth + 1800.0f > ConfigManager.Instance.CurrentRoomWidth)
                    {
                        Debug.Log("Default sliding wardrobes doesnt fit with current config \n Please remove sections to add wardrobes");
                        ConfigManager.Instance.CurrentDoorType = ProductInfo.DoorType.Swinging;
                        DlgManager.Instance.ShowMessage("Info", "Default sliding wardrobes doesnt fit with current config \n Please remove sections to add wardrobes", null);
                        return;
                    }
                    else
                    {
                        AddSlidingWardrobes(6);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds every wardrobe with swinging doors, keeping each one's width and interior index.
    /// Infos are saved before each DestroyProduct, and the new wardrobes are created through
    /// CreateProduct on the wall the camera faces, then arranged after WaitAndExecute's delay of 1.
    /// </summary>
    public void ChangeToSwingingDoors()
    {
        if (InteractionManager.Instance.CurrentSelectedProduct != null)
        {
            if (ConfigManager.Instance.CurrentDoorType != ProductInfo.DoorType.Swinging)
            {
                ConfigManager.Instance.CurrentDoorType = ProductInfo.DoorType.Swinging;
                InteractionManager.Instance.CurrentSelectedProduct = null;
                ConfigManager.Instance.UpdateConfigString();
                ProductBehaviour[] productList = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe);

                List<ProductInfo> infoList = new List<ProductInfo>(0);
                foreach (ProductBehaviour prodBehaviour in productList)
                {
                    infoList.Add(prodBehaviour.Info);
                    DestroyProduct(prodBehaviour);
                }
                foreach (ProductInfo info in infoList)
                {
                    CreateProduct(ProductInfo.ProductFamily.Wardrobe, info.Width, ConfigManager.Instance.CurrentDoorType, ProductInfo.SlidingDoorPosition.Left, info.InteriorIndex);
                }

                Singleton<NorvanorUtil>.Instance.WaitAndExecute(1, () =>
                {
                    ProductArranger.Instance.Arrange();
                });
            }
        }
    }

    /// <summary>
    /// Replaces the wardrobes on one wall with a fixed sliding layout. The wall comes from the
    /// selected product, else from the camera facing. Width is a layout code, not a size: 6 gives
    /// two 900 wardrobes, 7 two of 1050, 8 two of 1200, 9 three of 900. Any other value removes the
    /// wardrobes and creates none.
    /// </summary>
    public void AddSlidingWardrobes(float width, bool matchInteriors = false)
    {
        ProductBehaviour[] currentWardrobes;
        ProductInfo.ProductPlacement placement = ProductInfo.ProductPlacement.Front;
        if (InteractionManager.Instance.CurrentSelectedProduct != null)
        {
            currentWardrobes = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, InteractionManager.Instance.CurrentSelectedProduct.Info.Placement);
            placement = InteractionManager.Instance.CurrentSelectedProduct.Info.Placement;
        }
        else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Left)
        {
            currentWardrobes = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Left);
            placement = ProductInfo.ProductPlacement.Left;
        }
        else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Front)
        {
            currentWardrobes = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Front);
            placement = ProductInfo.ProductPlacement.Front;
        }
        else if (RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Right)
        {
            currentWardrobes = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Right);
            placement = ProductInfo.ProductPlacement.Right;
        }
        else
        {
            currentWardrobes = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Front);
        }

        // Infos are saved in the wall's list order before each wardrobe is destroyed, so
        // matchInteriors can hand their interior indexes to the new ones.
        List<ProductInfo> productInfoList = new List<ProductInfo>();
        foreach (ProductBehaviour productBehaviour in currentWardrobes)
        {
            productInfoList.Add(productBehaviour.Info);

            DestroyProduct(productBehaviour);
        }

        // Sections are created right door first, so saved info 1 goes to the right door and info 0
        // to the left. Matching interiors needs at least two removed wardrobes, or three for code
        // 9, or the index lookup throws.
        if (width == 6)
        {
            CreateProduct(ProductInfo.ProductFamily.Wardrobe, 900.0f, ConfigManager.Instance.CurrentDoorType, ProductInfo.SlidingDoorPosition.Right, matchInteriors ? productInfoList[1].InteriorIndex : 0);
            CreateProduct(ProductInfo.ProductFamily.Wardrobe, 900.0f, ConfigManager.Instance.CurrentDoorType, ProductInfo.SlidingDoorPosition.Left, matchInteriors ? productInfoList[0].InteriorIndex : 0);
        }
        else if (width == 7)
        {
            CreateProduct(ProductInfo.ProductFamily.Wardrobe, 1050.0f, ConfigManager.Instance.CurrentDoorType, ProductInfo.SlidingDoorPosition.Right, matchInteriors ? productInfoList[1].InteriorIndex : 0);
            CreateProduct(ProductInfo.ProductFamily.Wardrobe, 1050.0f, ConfigManager.Instance.CurrentDoorType, ProductInfo.SlidingDoorPosition.Left, matchInteriors ? productInfoList[0].InteriorIndex : 0);
        }
        else if (width == 8)
        {
            CreateProduct(ProductInfo.ProductFamily.Wardrobe, 1200.0f, ConfigManager.Instance.CurrentDoorType, ProductInfo.SlidingDoorPosition.Right, matchInteriors ? productInfoList[1].InteriorIndex : 0);
            CreateProduct(ProductInfo.ProductFamily.Wardrobe, 1200.0f, ConfigManager.Instance.CurrentDoorType, ProductInfo.SlidingDoorPosition.Left, matchInteriors ? productInfoList[0].InteriorIndex : 0);
        }
        else if (width == 9)
        {
            CreateProduct(ProductInfo.ProductFamily.Wardrobe, 900.0f, ConfigManager.Instance.CurrentDoorType, ProductInfo.SlidingDoorPosition.Right, matchInteriors ? productInfoList[2].InteriorIndex : 0);
            CreateProduct(ProductInfo.ProductFamily.Wardrobe, 900.0f, ConfigManager.Instance.CurrentDoorType, ProductInfo.SlidingDoorPosition.Third, matchInteriors ? productInfoList[1].InteriorIndex : 0);
            CreateProduct(ProductInfo.ProductFamily.Wardrobe, 900.0f, ConfigManager.Instance.CurrentDoorType, ProductInfo.SlidingDoorPosition.Left, matchInteriors ? productInfoList[0].InteriorIndex : 0);
        }

        // Arranging is deferred by WaitAndExecute's delay of 1; the SlidingDoorInfo setup below
        // runs at once on the newly created wardrobes.
        Singleton<NorvanorUtil>.Instance.WaitAndExecute(1, () =>
        {
            ProductArranger.Instance.Arrange();
        });

        ProductBehaviour[] allSlidingWardrobes = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, placement);
        // Two passes are needed: every wardrobe on the wall gets its SlidingDoorInfo first, and
        // only then does each one look up its siblings, so each sibling already has the component
        // when it is read.
        foreach (ProductBehaviour prodBehav in allSlidingWardrobes)
        {
            SlidingDoorInfo info = prodBehav.gameObject.AddComponent<SlidingDoorInfo>();
            info.ProdBehaviour = prodBehav;
        }

        foreach (ProductBehaviour prodBehav in allSlidingWardrobes)
        {
            SlidingDoorInfo info = prodBehav.gameObject.GetComponent<SlidingDoorInfo>();
            info.UpdateSiblingProducts();
            ConfigManager.Instance.RegisterProduct(prodBehav);
        }

        UsPriceCalculator.Instance.CalculatePrice();
    }

    /// <summary>
    /// Stores the flag and applies it to every registered product, unlike the ShowingAllInteriors
    /// setter.
    /// </summary>
    public void ShowAllInteriors(bool show)
    {
        m_ShowingAllInteriors = show;

        ProductBehaviour[] allProducts = ConfigManager.Instance.GetProductList();
        foreach (ProductBehaviour prodBehav in allProducts)
        {
            prodBehav.ShowInteriors(m_ShowingAllInteriors);
        }
    }

    /// <summary>
    /// Changes visibility for a screen capture without changing m_ShowingAllInteriors, so the
    /// normal setting can be reapplied afterwards.
    /// </summary>
    public void ShowAllInteriorsForScreenGrab(bool show)
    {
        ProductBehaviour[] allProducts = ConfigManager.Instance.GetProductList();
        foreach (ProductBehaviour prodBehav in allProducts)
        {
            prodBehav.ShowInteriorsForScreenGrab(show);
        }
    }

    /// <summary>
    /// Rescales every top product to fill the height above the bottom sections, using the same
    /// ratio as CreateCornerWardrobeLoftIfRequired; e.g. (2700 - 2100) / 300 = 2.
    /// </summary>
    public void UpdateTopSectionHeight()
    {
        float scaleRatio = (RoomResize.Instance.NewHeight - ConfigManager.Instance.BottomSectionHeight) / ConfigManager.Instance.MinLoftHeight;
        ProductBehaviour[] allProducts = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top);
        foreach (ProductBehaviour prodBehav in allProducts)
        {
            prodBehav.UpdateLoftheight(scaleRatio);
        }
    }

    /// <summary>
    /// Asks each product's SkuInfo to rebuild its SKU codes from the product's current state;
    /// GetCombinedSKUs calls this first so totals match the scene.
    /// </summary>
    public void UpdateAllSKUs()
    {
        ProductBehaviour[] prodList = ConfigManager.Instance.GetProductList();
        foreach (ProductBehaviour prod in prodList)
        {
            prod.SkuInfo.GenerateSKUCodes(prod);
        }
    }


    /// <summary>
    /// Starts from the neighbours on the selected product's own wall, then adds one if the end
    /// section of the left wall is a Wardrobe, or, when the left wall is empty, the end section of
    /// the right wall.
    /// </summary>
    public int GetNumOfCWAdjacentWardrobes(ProductBehaviour selProd)
    {
        int wardrobeCount = GetNumOfAdjacentWardrobes(selProd);

        if (ConfigManager.Instance.GetProductListByPlacement(ProductInfo.ProductPlacement.Left).Length > 0)
        {
            ProductBehaviour[] wardrobesLeft = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Left);
            ProductBehaviour[] loftsLeft = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.HangingLoft, ProductInfo.ProductPlacement.Left);
            if (loftsLeft.Length > 0)
            {
                List<ProductBehaviour> tempList = new List<ProductBehaviour>(wardrobesLeft);
                tempList.InsertRange(0, loftsLeft);
                wardrobesLeft = tempList.ToArray();
            }

            // Sorted by local Z, largest first, so index 0 is the section at the largest Z on that
            // wall after hanging lofts are merged with the bottom row.
            System.Array.Sort(wardrobesLeft, (ProductBehaviour a, ProductBehaviour b) => { return b.transform.localPosition.z.CompareTo(a.transform.localPosition.z); });

            if (wardrobesLeft.Length > 0 && wardrobesLeft[0].Info.Family == ProductInfo.ProductFamily.Wardrobe)
            {
                wardrobeCount++;
            }
        }
        else if (ConfigManager.Instance.GetProductListByPlacement(ProductInfo.ProductPlacement.Right).Length > 0)
        {
            ProductBehaviour[] wardrobesRight = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Right);
            ProductBehaviour[] loftsRight = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.HangingLoft, ProductInfo.ProductPlacement.Right);
            if (loftsRight.Length > 0)
            {
                List<ProductBehaviour> tempList = new List<ProductBehaviour>(wardrobesRight);
                tempList.InsertRange(0, loftsRight);
                wardrobesRight = tempList.ToArray();
            }

            System.Array.Sort(wardrobesRight, (ProductBehaviour a, ProductBehaviour b) => { return b.transform.localPosition.z.CompareTo(a.transform.localPosition.z); });

            if (wardrobesRight.Length > 0 && wardrobesRight[0].Info.Family == ProductInfo.ProductFamily.Wardrobe)
            {
                wardrobeCount++;
            }
        }

        return wardrobeCount;
    }

    /// <summary>
    /// Counts how many of the selected product's immediate neighbours (0, 1 or 2) are Wardrobe,
    /// KidsWardrobe or CornerWardrobe. Neighbours come from the same position and wall plus that
    /// wall's hanging lofts, ordered along the wall.
    /// </summary>
    public int GetNumOfAdjacentWardrobes(ProductBehaviour selProd)
    {
        ProductBehaviour[] products = ConfigManager.Instance.GetProductListByPosition(selProd.Info.Position, selProd.Info.Placement);
        ProductBehaviour[] hangingLofts = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.HangingLoft, selProd.Info.Placement);
        if (hangingLofts.Length > 0)
        {
            List<ProductBehaviour> tempList = new List<ProductBehaviour>(products);
            tempList.InsertRange(0, hangingLofts);
            products = tempList.ToArray();
        }

        // Side walls are ordered by world Z, largest first, and the front wall by world X,
        // smallest first, so array neighbours are neighbours along the wall.
        if (selProd.Info.Placement == ProductInfo.ProductPlacement.Left || selProd.Info.Placement == ProductInfo.ProductPlacement.Right)
        {
            System.Array.Sort(products, (ProductBehaviour x, ProductBehaviour y) => { return y.transform.position.z.CompareTo(x.transform.position.z); });
        }
        else
        {
            System.Array.Sort(products, (ProductBehaviour a, ProductBehaviour b) => { return a.transform.position.x.CompareTo(b.transform.position.x); });
        }

        int wardrobeCount = 0;

        ProductBehaviour[] cWardrobes = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe);
        // On side walls the corner wardrobes are put at the start after sorting, so the first
        // section in the sorted order counts the corner wardrobe as its left-hand neighbour.
        if (cWardrobes.Length > 0 && selProd.Info.Placement != ProductInfo.ProductPlacement.Front)
        {
            List<ProductBehaviour> tempList = new List<ProductBehaviour>(products);
            tempList.InsertRange(0, cWardrobes);
            products = tempList.ToArray();
        }

        int index = System.Array.IndexOf(products, selProd);
        if (index > 0 && products[index - 1] != null)
        {
            if (products[index - 1].Info.Family == ProductInfo.ProductFamily.Wardrobe || products[index - 1].Info.Family == ProductInfo.ProductFamily.KidsWardrobe || products[index - 1].Info.Family == ProductInfo.ProductFamily.CornerWardrobe)
            {
                wardrobeCount++;
            }
        }

        if (index < products.Length - 1 && products[index + 1] != null)
        {
            if (products[index + 1].Info.Family == ProductInfo.ProductFamily.Wardrobe || products[index + 1].Info.Family == ProductInfo.ProductFamily.KidsWardrobe || products[index + 1].Info.Family == ProductInfo.ProductFamily.CornerWardrobe)
            {
                wardrobeCount++;
            }
        }

        return wardrobeCount;
    }

    /// <summary>
    /// Same neighbour walk as GetNumOfAdjacentWardrobes but for the top row, without hanging lofts.
    /// A neighbour counts when it is a Loft with OnTopOfNewOffering false or a CornerWardrobeLoft,
    /// and corner lofts go at the start of side-wall lists.
    /// </summary>
    public int GetNumOfAdjacentLofts(ProductBehaviour selProd)
    {
        ProductBehaviour[] products = ConfigManager.Instance.GetProductListByPosition(selProd.Info.Position, selProd.Info.Placement);

        if (selProd.Info.Placement == ProductInfo.ProductPlacement.Left || selProd.Info.Placement == ProductInfo.ProductPlacement.Right)
        {
            System.Array.Sort(products, (ProductBehaviour x, ProductBehaviour y) => { return y.transform.position.z.CompareTo(x.transform.position.z); });
        }
        else
        {
            System.Array.Sort(products, (ProductBehaviour x, ProductBehaviour y) => { return x.transform.position.x.CompareTo(y.transform.position.x); });
        }

        ProductBehaviour[] cWardrobeLofts = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobeLoft);
        if (cWardrobeLofts.Length > 0 && selProd.Info.Placement != ProductInfo.ProductPlacement.Front)
        {
            List<ProductBehaviour> tempList = new List<ProductBehaviour>(products);
            tempList.InsertRange(0, cWardrobeLofts);
            products = tempList.ToArray();
        }

        int index = System.Array.IndexOf(products, selProd);
        int loftCount = 0;

        if (index > 0 && products[index - 1] != null)
        {
            if ((products[index - 1].Info.Family == ProductInfo.ProductFamily.Loft && !(products[index - 1] as WardrobeLoftBehaviour).OnTopOfNewOffering) || products[index - 1].Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft)
            {
                loftCount++;
            }
        }

        if (index < products.Length - 1 && products[index + 1] != null)
        {
            if ((products[index + 1].Info.Family == ProductInfo.ProductFamily.Loft && !(products[index + 1] as WardrobeLoftBehaviour).OnTopOfNewOffering) || products[index + 1].Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft)
            {
                loftCount++;
            }
        }
        return loftCount;
    }

    /// <summary>
    /// Builds one cart line item for the whole room: quantity 1, every combined SKU as a bundle
    /// part, one filler kit, and one sliding rail per wall whose first wardrobe has sliding doors.
    /// The finished item goes to OrderPlacingManager.AddLineItem.
    /// </summary>
    public void AddConfigToTheCart()
    {
        OrderPlacingManager.LineItemInfo item = new OrderPlacingManager.LineItemInfo();
        item.line_item.room_name = OrderPlacingManager.Instance.RoomName;

        item.line_item.variant_id = OrderPlacingManager.Instance.VariantID;
        item.line_item.quantity = 1;

        Dictionary<string, int> allSKUs = GetCombinedSKUs();

        foreach (KeyValuePair<string, int> tempSKUs in allSKUs)
        {
            OrderPlacingManager.BundleParts partSkus = new OrderPlacingManager.BundleParts();
            partSkus.sku = tempSKUs.Key;
            partSkus.quantity = tempSKUs.Value;
            item.line_item.bundle_parts.Add(partSkus);
        }

        ProductBehaviour[] wardrobes = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe);
        ProductBehaviour[] kidsWardrobes = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.KidsWardrobe);
        // Kids wardrobes stand in only when there are no plain wardrobes; the two families are
        // never mixed here.
        if (wardrobes.Length == 0)
        {
            wardrobes = kidsWardrobes;
        }

        if (wardrobes.Length > 0)
        {
            // The filler kit comes from the first swinging-door wardrobe, or from the first
            // wardrobe when none swings, and falls back to the first corner wardrobe when there
            // are no wardrobes at all.
            int index = System.Array.FindIndex(wardrobes, (ProductBehaviour x) => { return x.Info.DoorStyle == ProductInfo.DoorType.Swinging; });
            ProductBehaviour wardrobe = index == -1 ? wardrobes[0] : wardrobes[index];
            OrderPlacingManager.BundleParts fillerKit = new OrderPlacingManager.BundleParts();
            fillerKit.sku = wardrobe.SkuInfo.GetFillerSKU(wardrobe.Info);
            fillerKit.quantity = 1;
            item.line_item.bundle_parts.Add(fillerKit);
        }
        else
        {
            ProductBehaviour[] cWardrobes = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe);
            if (cWardrobes.Length > 0)
            {
                ProductBehaviour cWardrobe = cWardrobes[0];
                OrderPlacingManager.BundleParts fillerKit = new OrderPlacingManager.BundleParts();
                fillerKit.sku = cWardrobe.SkuInfo.GetFillerSKU(cWardrobe.Info);
                fillerKit.quantity = 1;
                item.line_item.bundle_parts.Add(fillerKit);
            }
        }

        // Each wall is judged by its first wardrobe only, so a wall adds at most one rail, and
        // only when that wardrobe has sliding doors.
        if (ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Left).Length > 0)
        {
            ProductBehaviour swingingSlidingWardrobeLeft = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Left)[0];
            if (swingingSlidingWardrobeLeft.Info.DoorStyle == ProductInfo.DoorType.Sliding)
            {
                OrderPlacingManager.BundleParts railLeft = new OrderPlacingManager.BundleParts();
                railLeft.sku = swingingSlidingWardrobeLeft.SkuInfo.GetSlidingsystemSKU(swingingSlidingWardrobeLeft);
                railLeft.quantity = 1;
                item.line_item.bundle_parts.Add(railLeft);
            }
        }

        if (ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Front).Length > 0)
        {
            ProductBehaviour swingingSlidingWardrobeFront = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Front)[0];
            if (swingingSlidingWardrobeFront.Info.DoorStyle == ProductInfo.DoorType.Sliding)
            {
                OrderPlacingManager.BundleParts railFront = new OrderPlacingManager.BundleParts();
                railFront.sku = swingingSlidingWardrobeFront.SkuInfo.GetSlidingsystemSKU(swingingSlidingWardrobeFront);
                railFront.quantity = 1;
                item.line_item.bundle_parts.Add(railFront);
            }
        }

        if (ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Right).Length > 0)
        {
            ProductBehaviour swingingSlidingWardrobeRight = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Right)[0];
            if (swingingSlidingWardrobeRight.Info.DoorStyle == ProductInfo.DoorType.Sliding)
            {
                OrderPlacingManager.BundleParts railRight = new OrderPlacingManager.BundleParts();
                railRight.sku = swingingSlidingWardrobeRight.SkuInfo.GetSlidingsystemSKU(swingingSlidingWardrobeRight);
                railRight.quantity = 1;
                item.line_item.bundle_parts.Add(railRight);
            }
        }

        OrderPlacingManager.Instance.AddLineItem(item);
    }

    /// <summary>
    /// Regenerates all SKUs, then sums quantities per SKU over every product; two products listing
    /// the same SKU with 2 and 1 give 3. Entries whose total is not above zero are dropped before
    /// returning.
    /// </summary>
    public Dictionary<string, int> GetCombinedSKUs()
    {
        UpdateAllSKUs();
        ProductBehaviour[] products = ConfigManager.Instance.GetProductList();
        Dictionary<string, int> allSKUs = new Dictionary<string, int>();
        foreach (ProductBehaviour prod in products)
        {
            // Reads the SKUInfo component directly rather than through SkuInfo, so every
            // registered product must carry one.
            Dictionary<string, int> tempSKUs = prod.GetComponent<SKUInfo>().SKUList;
            foreach (KeyValuePair<string, int> tempSKUPair in tempSKUs)
            {
                if (allSKUs.ContainsKey(tempSKUPair.Key))
                {
                    allSKUs[tempSKUPair.Key] += tempSKUPair.Value;
                }
                else
                {
                    allSKUs.Add(tempSKUPair.Key, tempSKUPair.Value);
                }
            }
        }
        return RemoveZeroQuantities(allSKUs);
    }

    /// <summary>
    /// Keeps only strictly positive quantities, so zero and negative totals from GetCombinedSKUs
    /// never reach the cart.
    /// </summary>
    private Dictionary<string, int> RemoveZeroQuantities(Dictionary<string, int> allSKUs)
    {
        Dictionary<string, int> returnSkus = new Dictionary<string, int>();
        foreach (KeyValuePair<string, int> tempSKUPair in allSKUs)
        {
            if (tempSKUPair.Value > 0)
            {
                returnSkus.Add(tempSKUPair.Key, tempSKUPair.Value);
            }
        }
        return returnSkus;
    }

    /// <summary>
    /// ContextMenu lets this be run from the component's menu in the Unity editor; each missing SKU
    /// is logged as an error.
    /// </summary>
    [ContextMenu("Print missing SKUs")]
    public void PrintAllMissingSKUs()
    {
        foreach (string sku in m_MissingSKUList)
        {
            Debug.LogError("Missing SKU : " + sku);
        }
    }

    /// <summary>
    /// Checks every current SKU against OrderPlacingManager and adds unavailable ones not already
    /// listed, so the list only grows until ClearMissingSKUList runs.
    /// </summary>
    public void UpdateMissingSKUList()
    {
        Dictionary<string, int> allSKUs = GetCombinedSKUs();
        foreach (KeyValuePair<string, int> tempSKUPair in allSKUs)
        {
            if (!OrderPlacingManager.Instance.GetSKUAvailability(tempSKUPair.Key) && !m_MissingSKUList.Contains(tempSKUPair.Key))
            {
                m_MissingSKUList.Add(tempSKUPair.Key);
            }
        }
    }

    [ContextMenu("Clear missing SKU List")]
    public void ClearMissingSKUList()
    {
        m_MissingSKUList.Clear();
    }
}

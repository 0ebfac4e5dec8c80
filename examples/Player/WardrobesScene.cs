// The Wardrobes scene (GUIManager world), built as loading it in Unity would: the managers with their serialized
// fields, the room and camera, the UI the managers touch, one ProductInfoComponent per family with an inactive model
// template, and the interiors table with placeholder models (there is no art here: a model is a plain object with
// the children, renderers and components that the scripts look up). Its data tables come from WardrobesData.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Player.SceneBuilder;

namespace Player
{
    public static class WardrobesScene
    {
        /// <summary>
        /// The room's sizes here are millimetres. RoomResize gets them as its starting size, and
        /// Describe divides by the config's FtToMmFactor to print feet.
        /// </summary>
        public const float RoomWidthMm = 3657.6f, RoomHeightMm = 2743.2f, RoomLengthMm = 3048f;   // 12 x 9 x 10 ft

        /// <summary>
        /// Each family is paired with the behaviour its model template carries, and BuildProducts
        /// makes one ProductInfoComponent per pair. Template casts the added component to
        /// ProductBehaviour, so every type here is used as one.
        /// </summary>
        static readonly Dictionary<ProductInfo.ProductFamily, Type> Behaviours = new Dictionary<ProductInfo.ProductFamily, Type>
        {
            { ProductInfo.ProductFamily.Wardrobe, typeof(ProductBehaviour) },
            { ProductInfo.ProductFamily.Loft, typeof(WardrobeLoftBehaviour) },
            { ProductInfo.ProductFamily.HangingLoft, typeof(HangingLoftBehaviour) },
            { ProductInfo.ProductFamily.KidsWardrobe, typeof(KidsWardrobeBehaviour) },
            { ProductInfo.ProductFamily.CornerWardrobe, typeof(CornerWardrobeBehaviour) },
            { ProductInfo.ProductFamily.CornerWardrobeLoft, typeof(CornerWardrobeLoftBehaviour) },
            { ProductInfo.ProductFamily.Dresser, typeof(DresserBehaviour) },
            { ProductInfo.ProductFamily.Bookshelf, typeof(BookshelfBehaviour) },
            { ProductInfo.ProductFamily.BaseTVUnit, typeof(TVUnitBehaviour) },
            { ProductInfo.ProductFamily.WallUnit, typeof(WallUnitBehaviour) },
            { ProductInfo.ProductFamily.Studytable, typeof(StudyTableBehaviour) },
            { ProductInfo.ProductFamily.StudyWallUnit, typeof(StudyWallUnitBehaviour) },
        };

        /// <summary>
        /// The main canvas is shared by the helpers: sliders, panels, dialogs and Wire's
        /// placeholders are created under it. It is set at the start of Load, before any helper
        /// runs.
        /// </summary>
        static Transform s_Canvas;

        public static void Load()
        {
            BeginLoad();
            // Composite reuses prefabs from this cache by key. Without clearing it, a second Load
            // would hand out prefabs from the scene before.
            s_Composites.Clear();                                   // the last load's prefabs went with its scene
            s_Canvas = UI("Canvas", null).transform;
            s_Canvas.gameObject.AddComponent<Canvas>();
            // The GraphicRaycaster lets pointer events reach this canvas's UI.
            s_Canvas.gameObject.AddComponent<GraphicRaycaster>();
            Add<EventSystem>("EventSystem");
            var managers = Obj("Managers").transform;
            // Each manager gets an object named after its type under Managers, and every one of
            // them is wired at the end of Load.
            T Manager<T>() where T : Component { return Add<T>(typeof(T).Name, managers); }

            // camera and room
            var camObj = Obj("Main Camera");
            camObj.tag = "MainCamera";
            // The vertical field of view is set to 60°.
            camObj.AddComponent<Camera>().fieldOfView = 60f;
            camObj.transform.position = new Vector3(0f, 1.5f, -3f);
            // The three orbit components start disabled, so none of them updates until something
            // enables it.
            foreach (var c in new Component[] { camObj.AddComponent<OrbitCam>(), camObj.AddComponent<OrbitCamKeys>(), camObj.AddComponent<OrbitCamMouse>() })
                ((Behaviour)c).enabled = false;
            var orbit = camObj.AddComponent<OrbitCameraManager>();

            var room = Obj("Room").transform;
            var roomResize = room.gameObject.AddComponent<RoomResize>();
            // A wall is a plain object with a renderer, a box collider and a local z scale of 0.1.
            Transform Wall(string name) { var w = Obj(name, room); w.AddComponent<MeshRenderer>(); w.AddComponent<BoxCollider>(); w.transform.localScale = new Vector3(1f, 1f, 0.1f); return w.transform; }
            var front = Wall("FrontWall"); var back = Wall("BackWall"); var left = Wall("LeftWall"); var right = Wall("RightWall");
            var roof = Wall("Roof"); var floor = Wall("Floor");
            Transform WallParent(string name, Vector3 euler) { var t = Obj(name, room).transform; t.localEulerAngles = euler; return t; }
            var leftParent = WallParent("LeftWallParent", Vector3.zero);
            var frontParent = WallParent("FrontWallParent", Vector3.zero);
            // The three wall parents all start unrotated.
            var rightParent = WallParent("RightWallParent", Vector3.zero);
            // A pose is an empty transform under the room at the given local position.
            Transform CamPose(string name, Vector3 pos) { var t = Obj(name, room).transform; t.localPosition = pos; return t; }
            var newRoom = Obj("NewRoom", room).transform;
            Set(roomResize, "m_FrontWall", front); Set(roomResize, "m_BackWall", back);
            Set(roomResize, "m_LeftWall", left); Set(roomResize, "m_RightWall", right);
            Set(roomResize, "m_Roof", roof); Set(roomResize, "m_Floor", floor);
            Set(roomResize, "m_DefaultCamera", camObj);
            // In millimetres, 1828.8 is 6 ft and 6096 is 20 ft, at 304.8 mm per foot. The 6–20 ft
            // width and depth sliders in BuildUI span the same range.
            Set(roomResize, "m_MinSize", 1828.8f); Set(roomResize, "m_MaxSize", 6096f);
            Set(roomResize, "m_RotationMultiplier", 5f);
            Set(roomResize, "m_NewWidth", RoomWidthMm); Set(roomResize, "m_NewHeight", RoomHeightMm); Set(roomResize, "m_NewLength", RoomLengthMm);
            Set(roomResize, "m_LeftViewCamTrans", CamPose("LeftViewCam", new Vector3(1f, 1.5f, 0f)));
            Set(roomResize, "m_FrontViewCamTrans", CamPose("FrontViewCam", new Vector3(0f, 1.5f, -1.2f)));
            Set(roomResize, "m_RightViewCamTrans", CamPose("RightViewCam", new Vector3(-1f, 1.5f, 0f)));
            Set(roomResize, "m_LeftWallParent", leftParent); Set(roomResize, "m_FrontWallParent", frontParent); Set(roomResize, "m_RightWallParent", rightParent);
            // 2.7432 is 9 ft expressed in metres, not millimetres.
            Set(roomResize, "m_NewRoomTrans", newRoom); Set(roomResize, "m_NewRoomDefaultHeight", 2.7432f);
            Set(roomResize, "m_NewRoomBackWall", Obj("BackWall", newRoom).transform);
            Set(roomResize, "m_NewRoomRightWall", Obj("RightWall", newRoom).transform);
            Set(roomResize, "m_NewRoomProps", Obj("Props", newRoom).transform);
            // Run after the Sets, Wire fills only RoomResize's fields that are still empty, under
            // the canvas.
            Wire(roomResize, s_Canvas);
            // the room's baked lightmap, slot 0; LightmapsManager adds the products' lightmaps after it
            LightmapSettings.lightmaps = new[] { new LightmapData { lightmapFar = new Texture2D(4, 4) { name = "Lightmap-0_comp_light" } } };

            // product parents: bottom ones on the floor, top ones at the bottom sections' height (GUIManager moves them)
            Transform Parent(Transform wall, string name) { return Obj(name, wall).transform; }
            var pm = Manager<ProductManager>();
            var gui = Manager<GUIManager>();
            // Each bottom parent is a direct child of its wall parent. The top parents are also
            // given to GUIManager, which moves them.
            Set(pm, "m_ProductParentLeftBottom", Parent(leftParent, "LeftBottom"));
            Set(pm, "m_ProductParentFrontBottom", Parent(frontParent, "FrontBottom"));
            Set(pm, "m_ProductParentRightBottom", Parent(rightParent, "RightBottom"));
            var leftTop = Parent(leftParent, "LeftTop"); var frontTop = Parent(frontParent, "FrontTop"); var rightTop = Parent(rightParent, "RightTop");
            Set(pm, "m_ProductParentLeftTop", leftTop); Set(pm, "m_ProductParentFrontTop", frontTop); Set(pm, "m_ProductParentRightTop", rightTop);
            Set(gui, "m_LeftTopParent", leftTop); Set(gui, "m_FrontTopParent", frontTop); Set(gui, "m_RightTopParent", rightTop);
            // This GUIManager field takes the Camera component, not its object.
            Set(gui, "m_MainCamera", camObj.GetComponent<Camera>());

            // managers
            WardrobesData.FillConfig(Manager<ConfigManager>());
            // Each manager is created through Manager<T> as the argument and filled from
            // WardrobesData's tables.
            WardrobesData.FillSkuCodes(Manager<SKUCodeGenerator>());
            WardrobesData.FillBundleParts(Manager<BundlePartsManager>());
            var finishes = Manager<FinishManager>();
            WardrobesData.FillFinishes(finishes, Manager<FinishMapping>());
            var decals = Manager<DecalsManager>(); WardrobesData.FillDecals(decals);
            WardrobesData.FillTextureTiling(Manager<TextureTilingManager>());
            WardrobesData.FillPriceDetails(Manager<OrderPlacingManager>());
            // These managers get no fields here. Their serialized references are filled by the
            // Wire pass at the end of Load.
            foreach (var t in new[] { typeof(ProductArranger), typeof(InteractionManager), typeof(UsPriceCalculator), typeof(OrderNow), typeof(EmailSnaps),
                                      typeof(SocialNetworkingScript), typeof(UsSaveGameManager), typeof(DimsManager), typeof(MirrorManager), typeof(AdtnlShelvesManager),
                                      typeof(LightmapsManager), typeof(WardrobeFrameManager), typeof(DlgManager), typeof(DialogManager),
                                      typeof(AnalyticsManager), typeof(AnalyticsManagerV3), typeof(NorvanorUtil), typeof(LightingManager), typeof(ScreenShotManager), typeof(SkuLogging),
                                      typeof(InteriorsManager), typeof(WallMaterialManager), typeof(FloorMaterialManager) })
                Obj(t.Name, managers).AddComponent(t);

            Set(orbit, "m_LeftViewTarget", CamPose("LeftViewTarget", new Vector3(-1.5f, 1f, 0f)));
            Set(orbit, "m_FrontViewTarget", CamPose("FrontViewTarget", new Vector3(0f, 1f, 1.5f)));
            Set(orbit, "m_RightViewTarget", CamPose("RightViewTarget", new Vector3(1.5f, 1f, 0f)));
            // FindObjectOfType finds the OrderNow made just above, so this step has to follow that
            // loop.
            var orderNow = UnityEngine.Object.FindObjectOfType<OrderNow>();
            Set(orderNow, "m_BackWall", back.gameObject); Set(orderNow, "m_LeftWall", left.gameObject); Set(orderNow, "m_RightWall", right.gameObject);
            // The order matters: the UI comes first, then the dialogs and drags, then the
            // products, whose ProductInfoComponents go under DefaultProducts, then the frames.
            BuildUI(gui);
            BuildDialogsAndDrags(decals, finishes);
            BuildProducts(pm, Parent(room, "DefaultProducts"));
            BuildFrames(UnityEngine.Object.FindObjectOfType<WardrobeFrameManager>());
            Set(UnityEngine.Object.FindObjectOfType<FloorMaterialManager>(), "m_FloorMeshRenderer", floor.GetComponent<Renderer>());
            // Materials Floor0 to Floor2 for the floor's renderer.
            Set(UnityEngine.Object.FindObjectOfType<FloorMaterialManager>(), "m_FloorMatList", Materials("Floor", 3).ToList());
            // All four walls' renderers are listed, but not the roof or the floor.
            Set(UnityEngine.Object.FindObjectOfType<WallMaterialManager>(), "m_WallMeshRendererList", new[] { front, back, left, right }.Select(w => w.GetComponent<Renderer>()).ToList());
            Set(UnityEngine.Object.FindObjectOfType<WallMaterialManager>(), "m_WallMatList", Materials("Wall", 3).ToList());
            var dimsParents = UnityEngine.Object.FindObjectOfType<DimsManager>();
            // DimsManager gets the room as its wardrobe parent, together with the three wall
            // parents.
            Set(dimsParents, "m_WardrobeParent", room); Set(dimsParents, "m_LeftWallParent", leftParent);
            Set(dimsParents, "m_FrontWallParent", frontParent); Set(dimsParents, "m_RightWallParent", rightParent);
            // each wall's surface, facing the room, pans the camera along the wall when dragged (InteractionManager)
            foreach (var w in new[] { (front, 0f), (left, -90f), (right, 90f) })
            {
                // A child of each wall, yawed 0°, −90° or 90°, that receives the pointer drags.
                var bg = Obj(w.Item1.name + "BG", w.Item1); bg.transform.localEulerAngles = new Vector3(0f, w.Item2, 0f);
                Trigger(bg, EventTriggerType.BeginDrag, UnityEngine.Object.FindObjectOfType<InteractionManager>(), "OnWallBeginDrag");
                // BeginDrag and Drag both go to the InteractionManager. Trigger puts both entries
                // in the one EventTrigger.
                Trigger(bg, EventTriggerType.Drag, UnityEngine.Object.FindObjectOfType<InteractionManager>(), "OnWallDrag");
            }

            // every reference the scene wires and that is not built above: a plain object named after the field
            foreach (var c in managers.GetComponentsInChildren<MonoBehaviour>(true)) Wire(c, s_Canvas);
            EndLoad();
        }

        /// <summary>
        /// Materials with no shader named prefix plus index: Materials("Floor", 3) gives Floor0,
        /// Floor1 and Floor2.
        /// </summary>
        static Material[] Materials(string prefix, int count)
        {
            return Enumerable.Range(0, count).Select(i => new Material((Shader)null) { name = prefix + i }).ToArray();
        }

        // Persistent calls, as the scene's UI wires its buttons, toggles and sliders to the managers.
        static void Call(UnityEventBase ev, UnityEngine.Object target, string method, object arg = null)
        {
            // A null argument means the call is made with no fixed value.
            ev.m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = method, m_Argument = arg });
        }

        // An EventTrigger entry, as the scene wires a pointer event of an object to a manager.
        static void Trigger(GameObject go, EventTriggerType id, UnityEngine.Object target, string method, object arg = null)
        {
            var entry = new EventTrigger.Entry { eventID = id };
            // The entry's callback gets the persistent call. The entry is then added to the
            // object's EventTrigger, which is created only on the first entry.
            Call(entry.callback, target, method, arg);
            (go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>()).triggers.Add(entry);
        }

        // A size button of the static size panels: a toggle that shows the selection (GUIManager sets it) and a button
        // wired to the handler.
        static Toggle SizeToggle(Transform parent, string name, GUIManager gui, string method, object value)
        {
            var go = UI(name, parent);
            var t = go.AddComponent<Toggle>();
            // Toggles under one parent share its ToggleGroup. Panel has already added one there,
            // so it is found and not created again.
            t.group = parent.GetComponent<ToggleGroup>() ?? parent.gameObject.AddComponent<ToggleGroup>();
            // The Button, not the Toggle, calls the handler, passing value as the fixed argument.
            Call(go.AddComponent<Button>().onClick, gui, method, value);
            return t;
        }

        static Slider RoomSlider(string name, GUIManager gui, string method, float min, float max)
        {
            var s = UI(name, s_Canvas).AddComponent<Slider>();
            // The range is given in the slider's own units. The persistent call is added with no
            // fixed argument.
            s.minValue = min; s.maxValue = max;
            Call(s.onValueChanged, gui, method);
            return s;
        }

        static void BuildUI(GUIManager gui)
        {
            // Height runs 7–12 and width and depth 6–20. Each slider calls its own handler, under
            // the names it is given here.
            Set(gui, "m_HeightSlider", RoomSlider("HeightSlider", gui, "OnHeightSliderValueChanged", 7f, 12f));
            Set(gui, "m_WidthSlider", RoomSlider("WidthSlider", gui, "OnWidhtSliderValueChanged", 6f, 20f));
            Set(gui, "m_DepthSlider", RoomSlider("DepthSlider", gui, "OnDepthSliderValueChanged", 6f, 20f));
            var catalogue = WardrobesData.Catalogue();
            // First throws if the catalogue has no Wardrobe entry. Its widths, heights and depths
            // set the static size buttons.
            var wardrobe = catalogue.First(c => c.Family == ProductInfo.ProductFamily.Wardrobe);
            // The panel is named after the field without "m_" and gets a ToggleGroup, so its size
            // toggles are grouped.
            Transform Panel(string field) { var p = UI(field.Substring(2), s_Canvas).transform; p.gameObject.AddComponent<ToggleGroup>(); Set(gui, field, p.gameObject); return p; }
            var swingW = Panel("m_SwingingWardrobeWidthParent");
            // One toggle per catalogue width, named like "<width>Mm". Its button calls
            // OnWidhtBtnTapped with that width.
            foreach (var w in wardrobe.Widths) SizeToggle(swingW, w + "Mm", gui, "OnWidhtBtnTapped", w);
            var slideW = Panel("m_SlidingWardrobeWidthParent");
            var slidingFt = new[] { "OnSixFtBtnTapped", "OnSevenFtBtnTapped", "OnEightFtBtnTapped", "OnNineFtBtnTapped" };
            // Four toggles named 1800Mm, 2100Mm, 2400Mm and 2700Mm for i = 0 to 3. Each calls its
            // own handler with no argument.
            for (int i = 0; i < slidingFt.Length; i++) SizeToggle(slideW, (1800 + 300 * i) + "Mm", gui, slidingFt[i], null);
            // Both height panels get the same toggles, built from the wardrobe's heights.
            foreach (var field in new[] { "m_WardrobeHeightParent", "m_WardrobeHeightParentInDimsPanel" })
            {
                var hp = Panel(field);
                foreach (var h in wardrobe.Heights) SizeToggle(hp, h + "Mm", gui, "OnHeightBtnTapped", h);
            }
            var dp = Panel("m_WardrobeDepthParent");
            foreach (var d in wardrobe.Depths) SizeToggle(dp, d + "Mm", gui, "OnDepthBtnTapped", d);
            // These three panels stay empty at load.
            foreach (var field in new[] { "m_SizePanelHeightParent", "m_SizePanelWidthParent", "m_SizePanelDepthParent" }) Panel(field);
            // A grid element prefab with a Toggle and a Label Text child.
            Set(gui, "m_SizePanelGridElementPrefab", UIPrefab("SizePanelGridElement", g => { g.AddComponent<Toggle>(); UI("Label", g.transform).AddComponent<Text>(); }));
            foreach (var field in new[] { "m_WardrobeMainPanel", "m_WardrobeInteriorsPanel", "m_KidsWardrobeMainPanel" })
            {
                var panel = UI(field.Substring(2), s_Canvas);
                panel.AddComponent<CanvasGroup>();
                // Each of these panels gets a CanvasGroup before it is set on GUIManager.
                Set(gui, field, panel);
            }
            var help = UI("HelpPanel", s_Canvas).AddComponent<Animator>();
            // The help panel starts in Hidden. The trigger "show" leads to Displayed and "hide"
            // leads back to Hidden.
            help.StateAfterTrigger["show"] = "Displayed"; help.StateAfterTrigger["hide"] = "Hidden"; help.CurrentState = "Hidden";
            Set(gui, "m_HelpAnimator", help);
            // The product UI canvas has no parent, so it sits outside the main canvas.
            Set(gui, "m_CanvasProductUI", UI("ProductUICanvas", null).transform);
            // Runs after the explicit Sets of BuildUI, so only GUIManager's still-empty fields get
            // placeholders.
            Wire(gui, s_Canvas);
        }

        // A UI prefab with a component whose serialized UI fields are children of its own.
        static GameObject CompPrefab<T>(string name, Action<GameObject> more = null) where T : Component
        {
            // more runs first, so the Button or Toggle it adds is already on the root. Wire then
            // makes the component's other fields children of the prefab itself rather than of the
            // scene canvas.
            return SceneBuilder.UIPrefab(name, g => { more?.Invoke(g); Wire(g.AddComponent<T>(), g.transform); });
        }

        /// <summary>
        /// Deactivates the object and returns its component of type T.
        /// </summary>
        static T Inactive<T>(GameObject go) where T : Component { go.SetActive(false); return go.GetComponent<T>(); }

        // Dialogs, grid element prefabs and the draggable mirror, decal and shelf, as the scene holds them.
        static void BuildDialogsAndDrags(DecalsManager decals, FinishManager finishes)
        {
            // DlgManager's toast dialog gets an Animator, added with no states set.
            var dlg = UnityEngine.Object.FindObjectOfType<DlgManager>();
            var toast = UI("ToastMsgDlg", s_Canvas);
            toast.AddComponent<Animator>();
            Set(dlg, "m_ToastMsgDlg", toast);

            // The mirror has no parent. Its MirrorDrag is wired inside it, and pointer down and up
            // call OnMouseBtnPressed with true and false. It is hidden only after all of that.
            var mirror = UI("DraggableMirror", null);
            mirror.AddComponent<MeshRenderer>();
            Wire(mirror.AddComponent<MirrorDrag>(), mirror.transform);
            Trigger(mirror, EventTriggerType.PointerDown, mirror.GetComponent<MirrorDrag>(), "OnMouseBtnPressed", true);
            Trigger(mirror, EventTriggerType.PointerUp, mirror.GetComponent<MirrorDrag>(), "OnMouseBtnPressed", false);
            Set(UnityEngine.Object.FindObjectOfType<MirrorManager>(), "m_DraggableMirror", mirror);
            mirror.SetActive(false);

            var decal = UI("DecalDraggable", s_Canvas);
            decal.AddComponent<RawImage>();
            Wire(decal.AddComponent<DecalDrag>(), decal.transform);
            Trigger(decal, EventTriggerType.PointerDown, decal.GetComponent<DecalDrag>(), "OnMouseBtnPressed", true);
            Trigger(decal, EventTriggerType.PointerUp, decal.GetComponent<DecalDrag>(), "OnMouseBtnPressed", false);
            // The decal draggable is deactivated, and its DecalDrag is set on the public field
            // directly.
            decals.decalDraggable = Inactive<DecalDrag>(decal);
            // The quad prefab is a renderer-only asset outside the scene.
            decals.quadPrefab = Prefab("DecalQuad", g => g.AddComponent<MeshRenderer>());
            var decalElem = CompPrefab<DecalGridElem>("DecalGridElem", g => g.AddComponent<Button>());
            // The element's button calls the element's own OnBtnTapped.
            Call(decalElem.GetComponent<Button>().onClick, decalElem.GetComponent<DecalGridElem>(), "OnBtnTapped");
            Set(decals, "m_DecalsPrefab", decalElem);

            var shelves = UnityEngine.Object.FindObjectOfType<AdtnlShelvesManager>();
            var shelf = UI("DraggableShelf", null);
            shelf.AddComponent<MeshRenderer>();
            var shelfDrag = shelf.AddComponent<AdtnlShelfDrag>();
            // The 3D shelf copies only the position of the draggable UI shelf. It starts inactive,
            // like the draggable.
            var shelfModel = Obj("AdtnlShelf");                     // the 3D shelf, following the draggable
            shelfModel.AddComponent<MeshRenderer>();
            Set(shelfModel.AddComponent<CopyTransform>(), "m_CopyFrom", shelf.transform);
            Set(shelfModel.GetComponent<CopyTransform>(), "m_OnlyPosition", true);
            shelfModel.SetActive(false);
            Set(shelfDrag, "m_ShelvObj", shelfModel.transform);
            // Wire runs after m_ShelvObj is set, so the shelf model is kept.
            Wire(shelfDrag, shelf.transform);
            Trigger(shelf, EventTriggerType.PointerDown, shelfDrag, "OnMouseBtnPressed", true);
            Trigger(shelf, EventTriggerType.PointerUp, shelfDrag, "OnMouseBtnPressed", false);
            Set(shelves, "m_DraggableShelf", shelf);
            shelf.SetActive(false);
            Set(shelves, "m_AdntlShelfIndicator", SceneBuilder.UIPrefab("AdtnlShelfIndicator", g => g.AddComponent<Image>()));
            var shelfDelete = CompPrefab<AdtnlShelfDelete>("AdtnlShelfDelete", g => { g.AddComponent<Image>(); g.AddComponent<Button>(); });
            // The delete prefab's button calls its own OnDeleteBtn.
            Call(shelfDelete.GetComponent<Button>().onClick, shelfDelete.GetComponent<AdtnlShelfDelete>(), "OnDeleteBtn");
            Set(shelves, "m_AdntlShelfDelete", shelfDelete);
            Set(shelves, "m_ActiveShelfColor", Color.green);

            // A category prefab with a Header child that holds a Title Text.
            Set(finishes, "m_FinishesGridElemParentPrefab", SceneBuilder.UIPrefab("FinishCategory", g => UI("Title", UI("Header", g.transform).transform).AddComponent<Text>()));
            Set(finishes, "m_FinishesGridElemPrefab", CompPrefab<FinishGridElement>("FinishGridElement", g => g.AddComponent<Toggle>()));

            var dims = UnityEngine.Object.FindObjectOfType<DimsManager>();
            Set(dims, "m_DimPrefab", CompPrefab<DimsHandler>("Dim"));
            // Both dims prefabs carry a DimsHandler whose fields are their own children.
            Set(dims, "m_RoomDimPrefab", CompPrefab<DimsHandler>("RoomDim"));

            // the load panel (hidden): a list with its row template (inactive), the row's buttons wired to it
            var loadPanel = UI("LoadGamePanel", s_Canvas);
            // The row template sits inside the panel's List, and its fields are wired as its own
            // children.
            var load = UI("LoadElementUI", UI("List", loadPanel.transform).transform);
            var loadUi = load.AddComponent<LoadElementUI>();
            Wire(loadUi, load.transform);
            Call(UI("LoadBtn", load.transform).AddComponent<Button>().onClick, loadUi, "BtnTapped");
            Call(UI("DelBtn", load.transform).AddComponent<Button>().onClick, loadUi, "DelBtnTapped");
            // The row is made inactive before the panel, so both are hidden at load.
            load.SetActive(false); loadPanel.SetActive(false);
            var saves = UnityEngine.Object.FindObjectOfType<UsSaveGameManager>();
            Set(saves, "m_LoadGamePanel", loadPanel); Set(saves, "m_LoadElementUIPrefab", load);
        }

        // One ProductInfoComponent per family, each naming its inactive model template; and the interiors table.
        static void BuildProducts(ProductManager pm, Transform parent)
        {
            // Each family's ProductInfoComponent is placed under the parent given here, which is
            // also set as ProductManager's m_DefaultProductListParent.
            Set(pm, "m_DefaultProductListParent", parent.gameObject);
            var grid = UIPrefab("InteriorGridElement", g =>
            {
                g.AddComponent<Toggle>();
                var img = UI("Image", g.transform).AddComponent<Image>();
                Set(g.AddComponent<InteriorGridElement>(), "m_Image", img);
            });
            Set(pm, "m_InteriorGridElemPrefab", grid);
            var btnPrefab = UIPrefab("ProductBtn", g =>
            {
                g.AddComponent<Image>();
                g.AddComponent<LongPressEventTrigger>();
                g.AddComponent<Drag3D_UI>();
            });
            // An unparented canvas for the product buttons, shared by every template.
            var btnCanvas = UI("ProductBtnCanvas", null);
            var keyHole = Prefab("KeyHole", g => g.AddComponent<MeshRenderer>());
            var catalogue = WardrobesData.Catalogue();
            var interiors = new List<InteriorsManager.InteriorInfo>();
            foreach (var pair in Behaviours)
            {
                var family = pair.Key;
                // HangingLoft reads the Loft entry. A family with no entry gets null here, and the
                // width lookup below throws.
                var entry = catalogue.FirstOrDefault(c => c.Family == (family == ProductInfo.ProductFamily.HangingLoft ? ProductInfo.ProductFamily.Loft : family));
                var info = Obj(family.ToString(), parent).AddComponent<ProductInfoComponent>();
                // These five families are placed on the top parents and every other family on the
                // bottom.
                bool top = family == ProductInfo.ProductFamily.Loft || family == ProductInfo.ProductFamily.HangingLoft || family == ProductInfo.ProductFamily.CornerWardrobeLoft
                        || family == ProductInfo.ProductFamily.WallUnit || family == ProductInfo.ProductFamily.StudyWallUnit;
                Set(info, "m_Family", family);
                Set(info, "m_Position", top ? ProductInfo.ProductPosition.Top : ProductInfo.ProductPosition.Bottom);
                // The last listed width and height of the family's entry.
                Set(info, "m_Width", entry.Widths.Last());
                Set(info, "m_Height", entry.Heights.Last());
                Set(info, "m_DoorStyle", ProductInfo.DoorType.Swinging);
                Set(info, "m_TwoDoor", true);
                // The template is built under the info's own object and named after the family
                // plus "Model".
                Set(info, "m_ModelObject", Template(family, pair.Value, info.transform, btnPrefab, btnCanvas, keyHole));
                // HangingLoft gets no interiors row of its own, so the table has one row for each
                // of the other eleven families.
                if (family != ProductInfo.ProductFamily.HangingLoft) interiors.Add(Interiors(entry));
            }
            Set(UnityEngine.Object.FindObjectOfType<InteriorsManager>(), "m_InteriorsList", interiors.ToArray());
        }

        /// <summary>
        /// A renderer-only prefab with two materials. withChild adds a "&lt;name&gt;Panel" child
        /// with a renderer of its own.
        /// </summary>
        static GameObject Model(string name, bool withChild = false)
        {
            return Prefab(name, g =>
            {
                g.AddComponent<MeshRenderer>().sharedMaterials = Materials(name, 2);
                if (withChild) Obj(name + "Panel", g.transform).AddComponent<MeshRenderer>().sharedMaterials = Materials(name + "Panel", 2);
            });
        }

        // The model template of a family: its behaviour, the drag, the collider, and the parts ProductBehaviour replaces.
        static GameObject Template(ProductInfo.ProductFamily family, Type behaviour, Transform parent, GameObject btnPrefab, GameObject btnCanvas, GameObject keyHole)
        {
            // The template stays inactive under its info object. Its collider, SKUInfo and Drag3D
            // sit on the same object as the behaviour.
            var go = Obj(family + "Model", parent);
            go.SetActive(false);
            go.AddComponent<BoxCollider>();
            go.AddComponent<SKUInfo>();
            go.AddComponent<Drag3D>();
            // AddComponent(behaviour) adds the family's type from the map.
            var pb = (ProductBehaviour)go.AddComponent(behaviour);
            // A part is named within the template, with two materials prefixed by family and part
            // name. It can skip the renderer or add a Panel child.
            GameObject Part(string name, Transform p, bool renderer = true, bool child = false)
            {
                var part = Obj(name, p);
                if (renderer) part.AddComponent<MeshRenderer>().sharedMaterials = Materials(family + name, 2);
                if (child) Obj(name + "Panel", part.transform).AddComponent<MeshRenderer>().sharedMaterials = Materials(family + name + "Panel", 2);
                return part;
            }
            Set(pb, "m_Shell", Part("Shell", go.transform));
            Set(pb, "m_Interior", Part("Interior", go.transform));
            // The door parents have no renderer. Each holds its door, handle and mirror.
            var leftParent = Part("LeftDoorParent", go.transform, false);
            Set(pb, "m_LeftDoorParent", leftParent);
            Set(pb, "m_LeftDoor", Part("LeftDoor", leftParent.transform, true, true));
            Set(pb, "m_LeftDoorHandle", Part("LeftDoorHandle", leftParent.transform));
            Set(pb, "m_LeftMirror", Part("LeftMirror", leftParent.transform));
            var rightParent = Part("RightDoorParent", go.transform, false);
            Set(pb, "m_RightDoorParent", rightParent);
            Set(pb, "m_RightDoor", Part("RightDoor", rightParent.transform, true, true));
            Set(pb, "m_RightDoorHandle", Part("RightDoorHandle", rightParent.transform));
            Set(pb, "m_RightMirror", Part("RightMirror", rightParent.transform));
            Set(pb, "m_SlidingDoor", Part("SlidingDoor", go.transform));
            Set(pb, "m_WallShadow", Part("WallShadow", go.transform).transform);
            Set(pb, "m_FloorShadow", Part("FloorShadow", go.transform).transform);
            Set(pb, "m_ProductBtnPrefab", btnPrefab);
            Set(pb, "m_ProductBtnCanvas", btnCanvas);
            Set(pb, "m_KeyHoleObject", keyHole);
            // Each list holds a single finish material.
            Set(pb, "m_ModifiableMaterialList", Materials(family + "Finish", 1));
            Set(pb, "m_ModifiableMaterialList2", Materials(family + "Finish2", 1));
            // Three unnamed-shader materials, shared by this template only.
            Set(pb, "m_BonnevilleMaterial", new Material((Shader)null) { name = "Bonneville" });
            Set(pb, "m_MirrorMaterial", new Material((Shader)null) { name = "Mirror" });
            Set(pb, "m_DoorHandleMaterial", new Material((Shader)null) { name = "DoorHandle" });
            return go;
        }

        // A family's row of the interiors table: widths, their interior options, heights and depths, each depth with
        // placeholder models; the composite models hold every part name the family behaviours look up.
        static readonly string[] ModelParts = { "left", "left/left door outside", "right", "right/right door outside", "interior", "right door", "left door",
            "left door/door handle", "Shadow", "Shadow/back_right", "Shadow/bottom_right", "Shadow/back_left", "Shadow/bottom_left",
            "Door", "Interior", "RightDoor", "LeftDoor", "UpperInterior", "MiddleExterior" };

        static InteriorsManager.InteriorInfo Interiors(WardrobesData.CatalogueEntry entry)
        {
            // These seven models are made once per family and shared by every depth entry of its
            // table.
            string f = entry.Family.ToString();
            GameObject shell = Model(f + "Shell"), interior = Model(f + "Interior"), leftDoor = Model(f + "LeftDoor", true), rightDoor = Model(f + "RightDoor", true);
            GameObject leftHandle = Model(f + "LeftHandle"), rightHandle = Model(f + "RightHandle"), sliding = Model(f + "SlidingDoor");
            var info = new InteriorsManager.InteriorInfo { Family = entry.Family };
            // Widths are the outer level, each with entry.Options[w] options, then heights, then
            // depths. So there are Options[w] × heights × depths depth entries per width, and
            // Options must hold every width or the indexer throws.
            info.InteriorsDefList = entry.Widths.Select(w => new InteriorsManager.InteriorsDef
            {
                Width = w,
                InteriorsOptnList = Enumerable.Range(0, entry.Options[w]).Select(o => new InteriorsManager.BtnInteriorPair
                {
                    ButtonUI = Sprite(f + "Interior" + o),
                    HeightPairList = entry.Heights.Select(h => new InteriorsManager.ModelHeightPair
                    {
                        Height = h,
                        DimsHeightSprite = Sprite(f + h + "H"),
                        DepthPairList = entry.Depths.Select(d => new InteriorsManager.ModelDepthPair
                        {
                            Depth = d, MainShellObj = shell, MainInteriorObj = interior, MainLeftDoorObj = leftDoor, LeftHandle = leftHandle,
                            MainRightDoorObj = rightDoor, RightHandle = rightHandle, SlidingDoorObj = sliding,
                            DimsDepthSprite = Sprite(f + d + "D"), ParentModelObj = Composite(f, o, entry),
                        }).ToArray(),
                    }).ToArray(),
                }).ToArray(),
            }).ToArray();
            // ParentModelObj depends only on the family and option number, so the same composite
            // repeats across widths, heights and depths.
            return info;
        }

        static readonly Dictionary<string, Sprite> s_Sprites = new Dictionary<string, Sprite>();
        static Sprite Sprite(string name)
        {
            // Sprites are cached by name, so equal names get the same sprite and texture across
            // families and loads.
            if (!s_Sprites.TryGetValue(name, out var s)) s_Sprites[name] = s = new Sprite { name = name, texture = new Texture2D(4, 4) { name = name } };
            return s;
        }

        static readonly Dictionary<string, GameObject> s_Composites = new Dictionary<string, GameObject>();
        /// <summary>
        /// The cache key is the family name plus the option number.
        /// </summary>
        static GameObject Composite(string family, int option, WardrobesData.CatalogueEntry entry)
        {
            string key = family + option;
            // Returns the cached prefab when this key was built before in this load.
            if (s_Composites.TryGetValue(key, out var done)) return done;
            return s_Composites[key] = Prefab(family + "Model" + option, g =>
            {
                g.AddComponent<MeshRenderer>().sharedMaterials = Materials(key, 2);
                var details = g.AddComponent<InteriorDetails>();
                // The option number comes from entry.OptionNums where it covers this index, and
                // otherwise from the index itself.
                Set(details, "m_OptionNum", entry.OptionNums != null && entry.OptionNums.Length > option ? entry.OptionNums[option] : option);
                Set(details, "m_InteriorNum", option);
                foreach (var path in ModelParts)
                {
                    // For "left/left door outside", the slash is at index 4. The parent is
                    // Find("left") and the child is named "left door outside", so each parent must
                    // come earlier in ModelParts than its children.
                    var slash = path.LastIndexOf('/');
                    var p = slash < 0 ? g.transform : g.transform.Find(path.Substring(0, slash));
                    Obj(path.Substring(slash + 1), p).AddComponent<MeshRenderer>().sharedMaterials = Materials(key + path, 2);
                }
            });
        }

        // Aluminium frames for MacKenzie and Bonneville finishes and mirrors, per family, width and height.
        static void BuildFrames(WardrobeFrameManager frames)
        {
            // Two frame models shared by every width and height of every family.
            var left = Model("LeftDoorFrame"); var right = Model("RightDoorFrame");
            var list = new List<WardrobeFrameManager.FamilyPairInfo>();
            foreach (var entry in WardrobesData.Catalogue())
                foreach (var family in entry.Family == ProductInfo.ProductFamily.Loft ? new[] { entry.Family, ProductInfo.ProductFamily.HangingLoft } : new[] { entry.Family })
                    list.Add(new WardrobeFrameManager.FamilyPairInfo
                    {
                        Family = family,
                        WidthPairList = entry.Widths.Select(w => new WardrobeFrameManager.WidthPairInfo
                        {
                            Widht = w,
                            HeightPairList = entry.Heights.Select(h => new WardrobeFrameManager.HeightPairInfo { Height = h, LeftDoorFrameModel = left, RightDoorFrameModel = right }).ToArray(),
                        }).ToArray(),
                    });
            // The frame table has one FamilyPairInfo for each catalogue family, plus HangingLoft.
            Set(frames, "m_FamilyPairInfo", list.ToArray());
        }

        // What the scene shows: each product, the configuration string, the price label.
        public static string Describe()
        {
            var sb = new StringBuilder();
            var config = ConfigManager.Instance;
            // NewWidth, NewHeight and NewLength divided by FtToMmFactor, printed with at most one
            // decimal.
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Wardrobes scene: room {0:0.#} x {1:0.#} x {2:0.#} ft (width x height x length)",
                RoomResize.Instance.NewWidth / config.FtToMmFactor, RoomResize.Instance.NewHeight / config.FtToMmFactor, RoomResize.Instance.NewLength / config.FtToMmFactor));
            // Products are listed in GetProductList's order. Each line gives family, placement,
            // sizes in millimetres, door style, finish and world position.
            foreach (var p in config.GetProductList())
            {
                var i = p.Info;
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0,-14} {1,-6} {2}W x {3}H x {4}D mm  {5}  finish {6}  at {7}",
                    i.Family, i.Placement, i.Width, i.Height, i.Depth, i.DoorStyle, i.Finish, p.transform.position));
            }
            sb.AppendLine("Config: " + config.ConfigString);
            sb.Append("Price: " + PriceLabel().text);
            return sb.ToString();
        }

        /// <summary>
        /// The cast expects GUIManager's m_FinalPrice to hold a Text.
        /// </summary>
        public static Text PriceLabel() { return (Text)EngineHost.Get(GUIManager.Instance, "m_FinalPrice"); }
    }
}

// The Modules scene (the GuiInteractionManager world), built as loading it in Unity would: each manager on its
// object with its serialized fields, the room, the module catalogue and the module prefabs on each wall, the UI
// that the managers drive and the UnityEvents wired in the scene. What is scene data (sizes in feet, prices, the
// modules the scene starts with) lives here, as it does in the scene file. Models are placeholders: boxes in metres.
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
    /// <summary>
    /// Load builds the whole scene between BeginLoad and EndLoad, so the managers' Awake and
    /// OnEnable come only after every field below is set. Describe reads the result back from the
    /// ConfigurationManager, ResizeRoom and GuiInteractionManager instances, so it needs Load to
    /// have run first.
    /// </summary>
    public static class ModulesScene
    {
        /// <summary>
        /// Metres per foot. Every size the scene data gives in feet is multiplied by this to place
        /// and scale objects in metres; the 16 ft room width becomes 16 × 0.3048 = 4.8768 m.
        /// </summary>
        const float Ft = 0.3048f;

        // The module catalogue (ModuleInfoComps under ModuleManager's default-modules parent, and its ModuleTypeInfo
        // list): every id that the code names. Width and height in feet, price in rupees.
        static readonly (string Id, ModuleInfo.PosType Pos, float WidthFt, float HeightFt, ModuleInfo.DoorType Door, bool DoubleDoor, float Price)[] Catalogue =
        {
            ("Cabinet-3-2-2-V1", ModuleInfo.PosType.Bottom, 3f, 2.75f, ModuleInfo.DoorType.Swivel, true, 14500f),
            ("KitchenTopShelf", ModuleInfo.PosType.Top, 2f, 2.25f, ModuleInfo.DoorType.Swivel, false, 6500f),
            ("KitchenOven", ModuleInfo.PosType.Bottom, 2f, 2.75f, ModuleInfo.DoorType.Draw, false, 18000f),
            ("Chimney", ModuleInfo.PosType.Top, 3f, 2.25f, ModuleInfo.DoorType.NONE, false, 16000f),
            ("Sink", ModuleInfo.PosType.Bottom, 4f, 2.75f, ModuleInfo.DoorType.Swivel, true, 15500f),
            ("Fridge", ModuleInfo.PosType.Bottom, 3f, 6f, ModuleInfo.DoorType.Swivel, false, 32000f),
            ("2ft", ModuleInfo.PosType.Bottom, 2f, 7f, ModuleInfo.DoorType.Swivel, false, 7000f),
            ("4ft", ModuleInfo.PosType.Bottom, 4f, 7f, ModuleInfo.DoorType.Slide, true, 12000f),
        };

        // FirstLoadedModules' list: the modules the scene starts with.
        static readonly string[] FirstLoaded = { "Cabinet-3-2-2-V1", "KitchenOven", "Sink", "KitchenTopShelf", "Chimney", "KitchenTopShelf" };

        // The room (ResizeRoom): inside sizes in feet; walls and module rows in metres.
        const float RoomWidthFt = 16f, RoomLengthFt = 15f, MinRoomFt = 8f, MaxRoomFt = 24f;
        /// <summary>
        /// These are metres already and are not multiplied by Ft. 2.7432 m is 9 × 0.3048, so the
        /// walls stand 9 ft high.
        /// </summary>
        const float WallHeight = 2.7432f, WallThickness = 0.1f;
        /// <summary>
        /// The row heights come from the catalogue's feet: a bottom row is 2.75 × 0.3048 = 0.8382 m
        /// high and a top row 2.25 × 0.3048 = 0.6858 m. The top row's parent sits at 1.45 m, so a
        /// top module reaches 1.45 + 0.6858 = 2.1358 m, below the 2.7432 m wall.
        /// </summary>
        const float BottomHeight = 2.75f * Ft, TopHeight = 2.25f * Ft, BottomDepth = 0.6f, TopDepth = 0.35f, TopRowY = 1.45f;

        /// <summary>
        /// One array drives three lists of the FinishesManager: the colour list, one placeholder
        /// texture per entry and one swatch Image per entry. All three therefore have the same
        /// length, four here.
        /// </summary>
        static readonly Color32[] Finishes = { new Color32(236, 228, 214, 255), new Color32(142, 98, 62, 255), new Color32(84, 84, 88, 255), new Color32(250, 250, 250, 255) };

        /// <summary>
        /// The order of the steps matters. The camera and UI are built first, then the room, the
        /// module prefabs and the catalogue, then the managers. FirstLoadedModules comes last
        /// because it picks its entries from the catalogue components built on the way.
        /// </summary>
        public static void Load()
        {
            // BeginLoad registers the device hooks, resets the host, locates src/Assets/Resources
            // and starts the load. It throws DirectoryNotFoundException if that folder cannot be
            // found above the working or program folder.
            BeginLoad();
            // The room's inside in metres: width = 16 × 0.3048 = 4.8768 and length = 15 × 0.3048 =
            // 4.572. Every position below is derived from these two values, so the walls run along
            // ±2.4384 m in x and ±2.286 m in z.
            float width = RoomWidthFt * Ft, length = RoomLengthFt * Ft;

            // ---- camera ----
            var camGo = Obj("Main Camera");
            // Unity's Camera.main looks a camera up by this tag.
            camGo.tag = "MainCamera";
            camGo.AddComponent<Camera>();
            // behind the open back of the room, looking down a little: the walls, the floor and its resize arrows in view
            camGo.transform.position = new Vector3(0f, 1.6f, -length * 0.5f - 2.6f);
            // With length 4.572 the camera stands at z = −2.286 − 2.6 = −4.886 m, 2.6 m behind the
            // open back edge. A positive pitch of 10° about x tilts it downward.
            camGo.transform.rotation = Quaternion.Euler(10f, 0f, 0f);
            // The three orbit components are added switched off, so none of them gets updates
            // until something enables them.
            foreach (var c in new Behaviour[] { camGo.AddComponent<OrbitCam>(), camGo.AddComponent<OrbitCamKeys>(), camGo.AddComponent<OrbitCamMouse>() }) c.enabled = false;
            camGo.AddComponent<OrbitCamManager>();

            // ---- UI ----
            var canvas = UI("Canvas", null);
            // The object already has a RectTransform from UI. Here it becomes the root Canvas that
            // every panel below hangs under.
            canvas.AddComponent<Canvas>();
            Add<EventSystem>("EventSystem");

            // GuiInteractionManager first: its Start makes the options list that SelectionManager's Start clears.
            var gim = Add<GuiInteractionManager>("GuiInteractionManager");
            // It starts empty. Describe later reads this same Text back through the m_PriceText
            // field.
            Set(gim, "m_PriceText", TextUI("PriceText", canvas.transform, ""));
            Set(gim, "m_MainCamera", camGo);
            Set(gim, "m_ViewText", TextUI("ViewText", canvas.transform, "View"));
            // Each panel object is named after its field without the "m_" prefix, so
            // m_AddModulePanel becomes AddModulePanel. Each is created inactive under the canvas.
            foreach (var panel in new[] { "m_AddModulePanel", "m_MenuPanel", "m_CustomizationPanel", "m_OptionsPanel", "m_FinishesPanel", "m_CabinetOptionsPanel",
                                          "m_FloorFinishPanel", "m_WallColorPanel", "m_InfoPanel", "m_HelpPanel", "m_View3DButton", "m_LeftSwitch" })
                Set(gim, panel, Hidden(panel.Substring(2), canvas.transform));
            // These two get an Animator instead of being hidden. Their field names also lose "m_"
            // to name the objects.
            foreach (var animated in new[] { "m_InteriorUiParent", "m_DoorsUiParent" })
            {
                // their controllers: the bool "set" slides the panel in (state "set") and out
                var anim = UI(animated.Substring(2), canvas.transform).AddComponent<Animator>();
                // The table maps a bool parameter and its value to the state that follows.
                anim.StateAfterBool[("set", true)] = "set";
                anim.StateAfterBool[("set", false)] = "unset";
                Set(gim, animated, anim.gameObject);
            }
            // Reads back the panel set a few lines above so that the option lists are created as
            // its children. The cast holds because Hidden returns a GameObject.
            var cabinetOptions = (GameObject)EngineHost.Get(gim, "m_CabinetOptionsPanel");
            // Two bottom cabinet options and one top.
            Set(gim, "m_BottomCabinetOptionList", new[] { UI("BottomOption1", cabinetOptions.transform), UI("BottomOption2", cabinetOptions.transform) });
            Set(gim, "m_TopCabinetOptionList", new[] { UI("TopOption1", cabinetOptions.transform) });
            // Wire fills every serialized Unity-object field of gim that is still empty with a
            // placeholder under the canvas. It skips fields that already hold an object, so it has
            // to follow the explicit Sets or it would not keep them.
            Wire(gim, canvas.transform);

            // ---- the room ----
            var roomGo = Obj("Room");
            var room = roomGo.AddComponent<ResizeRoom>();
            // The floor is 0.02 m thick, centred at −0.01, so its top face is at y = 0, where the
            // module rows stand.
            var floor = Box("Floor", roomGo.transform, new Vector3(0f, -0.01f, 0f), new Vector3(width, 0.02f, length), Mat("Floor"));
            // Centred at z = (4.572 + 0.1) / 2 = 2.336, its inner face lies at 2.286, the room's
            // edge. Adding two thicknesses to the width lets it cover the ends of the side walls.
            var frontWall = Box("FrontWall", roomGo.transform, new Vector3(0f, WallHeight * 0.5f, (length + WallThickness) * 0.5f), new Vector3(width + 2f * WallThickness, WallHeight, WallThickness), Mat("Wall"));
            // the side walls take no pointer: a drag of a resize arrow goes through them onto the ground outside
            var leftWall = Box("LeftWall", roomGo.transform, new Vector3(-(width + WallThickness) * 0.5f, WallHeight * 0.5f, 0f), new Vector3(WallThickness, WallHeight, length + 2f * WallThickness), Mat("Wall"), false);
            // The mirror of the left wall, at x = +2.4884, also without a collider.
            var rightWall = Box("RightWall", roomGo.transform, new Vector3((width + WallThickness) * 0.5f, WallHeight * 0.5f, 0f), new Vector3(WallThickness, WallHeight, length + 2f * WallThickness), Mat("Wall"), false);
            // The ground is unparented, 40 m square, and spans y −0.04 to −0.02. Its top meets the
            // floor's underside, so it sits just below the room.
            var ground = Box("Ground", null, new Vector3(0f, -0.03f, 0f), new Vector3(40f, 0.02f, 40f), Mat("Ground"));
            var camDefault = Obj("CameraDefault", roomGo.transform);
            // CameraDefault keeps the camera's starting pose as a transform the room can return
            // to.
            camDefault.transform.position = camGo.transform.position;
            camDefault.transform.rotation = camGo.transform.rotation;
            var camLeft = Obj("CameraLeft", roomGo.transform);
            // x = −2.4384 + 0.4 = −2.0384 m, 0.4 m inside the left wall. The 90° yaw turns it to
            // look along +x, across the room toward the right wall.
            camLeft.transform.position = new Vector3(-width * 0.5f + 0.4f, 1.5f, 0f);
            camLeft.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            var arrows = Obj("Arrows", roomGo.transform);
            // The resize arrows start hidden, and their parent is handed to ResizeRoom as
            // m_Arrows.
            arrows.SetActive(false);
            Set(room, "m_ArrowLeft", Arrow("ArrowLeft", arrows.transform, ResizeRoom.Direction.left, new Vector3(-width * 0.5f, 0.05f, 0f)));
            Set(room, "m_ArrowRight", Arrow("ArrowRight", arrows.transform, ResizeRoom.Direction.right, new Vector3(width * 0.5f, 0.05f, 0f)));
            // The left and right arrows sit on the side edges at x = ∓2.4384. The back arrow sits
            // on the open edge at z = −2.286. All three lie 0.05 m above the floor.
            Set(room, "m_ArrowBack", Arrow("ArrowBack", arrows.transform, ResizeRoom.Direction.back, new Vector3(0f, 0.05f, -length * 0.5f)));

            // the walls that hold the modules: x runs along the wall, -z faces into the room
            var wardrobe = Obj("WardrobeParent");
            // The common parent of both module walls. MeasurementManager and the corner counters
            // are placed under it.
            wardrobe.AddComponent<ModuleParent>();
            var frontParent = Obj("FrontWallParent", wardrobe.transform);
            // z = 2.286, the inner face of the front wall, so a row's local −z points into the
            // room.
            frontParent.transform.localPosition = new Vector3(0f, 0f, length * 0.5f);
            var rightParent = Obj("RightWallParent", wardrobe.transform);
            rightParent.transform.localPosition = new Vector3(width * 0.5f, 0f, 0f);
            // Yawed 90°, its local +x maps to world −z and its local −z maps to world −x. That
            // keeps the rule that x runs along the wall and −z faces into the room.
            rightParent.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);

            Set(room, "m_Floor", floor.transform);
            Set(room, "m_FrontWall", frontWall.transform);
            Set(room, "m_LeftWall", leftWall.transform);
            Set(room, "m_RightWall", rightWall.transform);
            Set(room, "m_FrontWallParent", frontParent.transform);
            Set(room, "m_RightWallParent", rightParent.transform);
            Set(room, "m_CameraDefault", camDefault.transform);
            Set(room, "m_CameraLeft", camLeft.transform);
            Set(room, "m_Arrows", arrows);
            // The sizes ResizeRoom gets are in feet, from 8 to 24, with 16 × 15 to start. They are
            // not converted to metres like the geometry above.
            Set(room, "m_MinSize", MinRoomFt);
            Set(room, "m_MaxSize", MaxRoomFt);
            Set(room, "m_NewWidth", RoomWidthFt);
            Set(room, "m_NewLength", RoomLengthFt);

            // a tap on the floor, the front wall or the ground outside is a tap on the background
            foreach (var bg in new[] { floor, frontWall, ground })
            {
                // Each background object gets a BgTapper whose bgTapped event holds a persistent
                // call to the GUI manager's BgTapped.
                var tapper = bg.AddComponent<BgTapper>();
                ((UnityEvent)EngineHost.Get(tapper, "bgTapped")).m_PersistentCalls.Add(new PersistentCall { m_Target = gim, m_MethodName = "BgTapped" });
            }

            // ---- the module prefabs, one per wall and row (inactive scene objects; ModuleManager copies them in place) ----
            var btnPrefab = UIPrefab("ModuleBtn", go =>
            {
                go.AddComponent<Image>();
                go.AddComponent<LongPressEventTrigger>();
                go.AddComponent<Drag3D_UI>();
            });
            // A separate unparented canvas for the module buttons, handed to every module prefab
            // as m_CanvasParent.
            var btnCanvas = UI("ModuleButtonsCanvas", null);
            btnCanvas.AddComponent<Canvas>();
            var mm = Add<ModuleManager>("ModuleManager");
            // There are four prefabs, one for each wall and row. Row puts the bottom row at y 0, z
            // −0.3 and the top row at y 1.45, z −0.175, each measured from its wall.
            Set(mm, "m_ModulePrefabFrontBottom", ModulePrefab(Row("Bottom", frontParent.transform, 0f, BottomDepth), ModuleInfo.SideType.Front, btnPrefab, btnCanvas));
            Set(mm, "m_ModulePrefabFrontTop", ModulePrefab(Row("Top", frontParent.transform, TopRowY, TopDepth), ModuleInfo.SideType.Front, btnPrefab, btnCanvas));
            Set(mm, "m_ModulePrefabRightBottom", ModulePrefab(Row("Bottom", rightParent.transform, 0f, BottomDepth), ModuleInfo.SideType.Right, btnPrefab, btnCanvas));
            Set(mm, "m_ModulePrefabRightTop", ModulePrefab(Row("Top", rightParent.transform, TopRowY, TopDepth), ModuleInfo.SideType.Right, btnPrefab, btnCanvas));

            // ---- the catalogue ----
            var defaults = Obj("DefaultModules");
            var comps = new Dictionary<string, ModuleInfoComp>();
            var types = new List<ModuleTypeInfo>();
            foreach (var m in Catalogue)
            {
                // The width goes in converted to metres, while the height stays in feet through
                // m_HeightInFt. The Fridge, for example, is 0.9144 m wide and 6 ft high.
                var info = new ModuleInfo(m.Id, m.WidthFt * Ft, m.Door, m.Price, m.DoubleDoor, m.Pos);
                Set(info, "m_HeightInFt", m.HeightFt);
                // A placeholder icon and texture, named after the id.
                Set(info, "m_Icon", new Sprite { name = m.Id, texture = new Texture2D(4, 4) { name = m.Id } });
                // One component object per id under DefaultModules. The dictionary lets the
                // start-up list at the end pick them by id; an id given twice would keep only the
                // last.
                var comp = Add<ModuleInfoComp>(m.Id, defaults.transform);
                Set(comp, "m_ModuleInfo", info);
                comps[m.Id] = comp;
                // The depth follows the row: 0.35 m for top modules and 0.6 m for bottom ones.
                float depth = m.Pos == ModuleInfo.PosType.Top ? TopDepth : BottomDepth;
                // The type list's width and height are both in metres. The Fridge's model is
                // 0.9144 × 1.8288 × 0.6 m.
                types.Add(new ModuleTypeInfo { ModuleID = m.Id, Width = m.WidthFt * Ft, Height = m.HeightFt * Ft, ModelObj = Model(m.Id, m.WidthFt * Ft, m.HeightFt * Ft, depth) });
            }
            Set(mm, "m_DefaultModulesListParent", defaults);
            // The ModuleTypeInfo list has the same order and length as Catalogue.
            Set(mm, "m_ModuleTypeList", types.ToArray());

            // ---- the managers ----
            var arranger = Add<ModuleArranger>("ModuleArranger");
            // A block 0.6 m deep centred at x = 2.4384 − 0.3 = 2.1384, z = 2.286 − 0.3 = 1.986 and
            // y = 0.4191. It fills the bottom corner where the front and right walls meet and
            // starts inactive.
            Set(arranger, "m_BottomCornerCounter", Hidden3D("BottomCornerCounter", wardrobe.transform, new Vector3(width * 0.5f - BottomDepth * 0.5f, BottomHeight * 0.5f, length * 0.5f - BottomDepth * 0.5f), new Vector3(BottomDepth, BottomHeight, BottomDepth)));
            // The same for the top row: 0.35 m deep, centred at y = 1.45 + 0.3429 = 1.7929.
            Set(arranger, "m_TopCornerCounter", Hidden3D("TopCornerCounter", wardrobe.transform, new Vector3(width * 0.5f - TopDepth * 0.5f, TopRowY + TopHeight * 0.5f, length * 0.5f - TopDepth * 0.5f), new Vector3(TopDepth, TopHeight, TopDepth)));
            Set(arranger, "m_TopModuleHeight", TopHeight);
            Set(arranger, "m_BottomModuleHeight", BottomHeight);
            Set(arranger, "m_TopModuleDepth", TopDepth);
            // The module heights given to the arranger are the metre values derived from the
            // catalogue's 2.75 and 2.25 ft.
            Set(arranger, "m_BottomModuleDepth", BottomDepth);

            var config = Add<ConfigurationManager>("ConfigurationManager");
            var pricing = Add<PriceCalculator>("PriceCalculator");
            var selection = Add<SelectionManager>("SelectionManager");
            Set(selection, "m_CameraTransform", camGo.transform);
            // Wire runs after m_CameraTransform is set, so the camera is kept and only the fields
            // still empty get placeholders.
            Wire(selection, canvas.transform);
            // the scene hands each change of the configuration on to the arranger, the selection and the price
            var changed = (UnityEventBase)EngineHost.Get(config, "m_ConfigurationChanged");
            // A UnityEvent invokes its persistent calls in the order they were added. So on each
            // change the arranger lays the modules out first, then the selection updates, then the
            // price.
            changed.m_PersistentCalls.Add(new PersistentCall { m_Target = arranger, m_MethodName = "ConfigChanged" });
            changed.m_PersistentCalls.Add(new PersistentCall { m_Target = selection, m_MethodName = "OnConfigChanged" });
            changed.m_PersistentCalls.Add(new PersistentCall { m_Target = pricing, m_MethodName = "UpdatePrice" });

            var measure = Add<MeasurementManager>("MeasurementManager");
            Set(measure, "m_WardrobeParent", wardrobe.transform);
            Set(measure, "m_FrontWallParent", frontParent.transform);
            Set(measure, "m_RightWallParent", rightParent.transform);
            // It matches TopRowY, the height Row gives the top rows.
            Set(measure, "m_TopModuleOffset", new Vector3(0f, TopRowY, 0f));
            // The dimension label is a prefab built outside the scene, with a DimensionHandler
            // whose parent rect and two Texts are its own children.
            Set(measure, "m_DimPrefab", Prefab("Dimension", go =>
            {
                var dh = go.AddComponent<DimensionHandler>();
                Set(dh, "m_DimParent", (RectTransform)UI("DimParent", go.transform).transform);
                Set(dh, "m_Width", TextUI("Width", go.transform, ""));
                Set(dh, "m_Height", TextUI("Height", go.transform, ""));
            }));
            Wire(measure, canvas.transform);

            var finishes = Add<FinishesManager>("FinishesManager");
            Set(finishes, "m_FinishesColorList", Finishes);
            // One placeholder texture per colour, named Finish0 to Finish3.
            Set(finishes, "m_FinishesList", Finishes.Select((c, i) => new Texture2D(4, 4) { name = "Finish" + i }).ToArray());
            var swatches = UI("FinishSwatches", canvas.transform);
            // The swatch Images are children of FinishSwatches, in the same order as the colours.
            Set(finishes, "btnImages", Finishes.Select((c, i) => UI("Finish" + i, swatches.transform).AddComponent<Image>()).ToArray());

            var floorManager = Add<FloorManager>("FloorManager");
            // The floor's renderer from Box, the one whose material these three floor materials
            // replace.
            Set(floorManager, "m_FloorMeshRenderer", floor.GetComponent<MeshRenderer>());
            Set(floorManager, "m_FloorMatList", new List<Material> { Mat("FloorWood"), Mat("FloorTiles"), Mat("FloorMarble") });
            var wallManager = Add<WallManager>("WallManager");
            // All three walls are listed, including the two side walls built without colliders.
            Set(wallManager, "m_WallMeshRendererList", new List<Renderer> { frontWall.GetComponent<MeshRenderer>(), leftWall.GetComponent<MeshRenderer>(), rightWall.GetComponent<MeshRenderer>() });
            Set(wallManager, "m_WallMatList", new List<Material> { Mat("WallWhite"), Mat("WallCream"), Mat("WallBlue") });

            // the load panel: a grid with its row template (inactive), each row's buttons wired to it
            var save = Add<SaveGameManager>("SaveGameManager");
            var loadPanel = UI("LoadGamePanel", canvas.transform);
            var grid = UI("Grid", loadPanel.transform);
            var row = UI("LoadElement", grid.transform);
            // The row template stays inactive and serves as m_LoadElementUIPrefab. Its two buttons
            // call the row's BtnTapped and DelBtnTapped.
            row.SetActive(false);
            var rowUi = row.AddComponent<LoadElementUI>();
            Set(rowUi, "m_LoadName", TextUI("Name", row.transform, ""));
            Set(rowUi, "m_LoadThumbnail", UI("Thumbnail", row.transform).AddComponent<RawImage>());
            ButtonUI("LoadBtn", row.transform, rowUi, "BtnTapped");
            ButtonUI("DelBtn", row.transform, rowUi, "DelBtnTapped");
            Set(save, "m_LoadGamePanel", loadPanel);
            Set(save, "m_LoadElementUIPrefab", row);

            var dialogs = Add<DialogManager>("DialogManager");
            var msg = Hidden("MsgDlg", canvas.transform);
            Set(dialogs, "m_MsgDlg", msg);
            Set(dialogs, "m_MsgDlgTitle", TextUI("Title", msg.transform, ""));
            Set(dialogs, "m_MsgDlgCaption", TextUI("Caption", msg.transform, ""));
            ButtonUI("OkBtn", msg.transform, dialogs, "MsgOkTapped");
            // The blocker starts hidden, like the message dialog.
            Set(dialogs, "m_InteractionBlocker", Hidden("InteractionBlocker", canvas.transform));

            var interiors = Add<InteriorManager>("InteriorManager");
            // One entry for every ModuleHeight value with and without a double door, so there are
            // twice as many entries as the enum has values. Each entry holds two empty
            // InteriorMeshData.
            Set(interiors, "m_interiorTypeInfoList", (from ModuleHeight h in Enum.GetValues(typeof(ModuleHeight)) from dd in new[] { false, true }
                                                      select new InteriorTypeInfo { height = h, doubleDoor = dd, interiorMeshData = new[] { new InteriorMeshData(), new InteriorMeshData() } }).ToArray());

            Add<PoManager>("PoManager");
            Add<ScreenShotManager>("ScreenShotManager");
            Add<NorvanorUtil>("NorvanorUtil");

            // last, as in the scene: the modules it starts with
            var first = Add<FirstLoadedModules>("FirstLoadedModules");
            // FirstLoaded names KitchenTopShelf twice, so the array has six entries and two of
            // them are the same component. An id missing from Catalogue would throw
            // KeyNotFoundException here.
            Set(first, "m_ModuleList", FirstLoaded.Select(id => comps[id]).ToArray());

            // EndLoad closes the load begun by BeginLoad.
            EndLoad();
        }

        // One line per module (wall, row, id, place along its wall, width) and the price text.
        public static string Describe()
        {
            // Invariant culture keeps the decimal point fixed whatever the machine's locale.
            var inv = CultureInfo.InvariantCulture;
            var sb = new StringBuilder();
            var room = ResizeRoom.Instance;
            // Room sizes are shown with up to two decimals.
            sb.AppendLine(string.Format(inv, "Modules scene: room {0:0.##} x {1:0.##} ft", room.RoomWidth * room.FeetConverter, room.RoomLength * room.FeetConverter));
            // The modules are grouped by wall, then by row, and sorted by their local x within it.
            // The order follows the module's own transform, not its row parent.
            foreach (var m in ConfigurationManager.Instance.GetModuleList().OrderBy(m => m.Side).ThenBy(m => m.Info.Pos).ThenBy(m => m.transform.localPosition.x))
            {
                var p = m.transform.position;
                // x is signed with three decimals. The width is given in metres and in feet:
                // 0.9144 / 0.3048 prints 3. The world position follows.
                sb.AppendLine(string.Format(inv, "{0,-5} {1,-6} {2,-17} x {3,7:+0.000;-0.000} m along the wall, width {4:0.000} m ({5:0.#} ft), at ({6:0.00}, {7:0.00}, {8:0.00})",
                    m.Side, m.Info.Pos, m.Info.Id, m.transform.localPosition.x, m.Info.Width, m.Info.Width / Ft, p.x, p.y, p.z));
            }
            // This is the text as the price Text holds it after the last frames. The cast expects
            // m_PriceText to hold a Text.
            sb.Append("Price: " + ((Text)EngineHost.Get(GuiInteractionManager.Instance, "m_PriceText")).text);
            return sb.ToString();
        }

        // ---- parts ----
        static Material Mat(string name) { return new Material((Shader)null) { name = name }; }

        /// <summary>
        /// The object's scale is the box size, so its renderer and optional BoxCollider take those
        /// dimensions. Passing false leaves the box without a collider.
        /// </summary>
        static GameObject Box(string name, Transform parent, Vector3 localPos, Vector3 size, Material mat, bool collider = true)
        {
            var go = Obj(name, parent);
            go.transform.localPosition = localPos;
            go.transform.localScale = size;
            go.AddComponent<MeshRenderer>().sharedMaterial = mat;
            if (collider) go.AddComponent<BoxCollider>();
            return go;
        }

        /// <summary>
        /// A UI object under the parent, deactivated at once.
        /// </summary>
        static GameObject Hidden(string name, Transform parent) { var go = UI(name, parent); go.SetActive(false); return go; }

        /// <summary>
        /// A renderer-only block placed and scaled in its parent's space, made inactive and without
        /// a collider.
        /// </summary>
        static GameObject Hidden3D(string name, Transform parent, Vector3 localPos, Vector3 size)
        {
            var go = Obj(name, parent);
            go.transform.localPosition = localPos;
            go.transform.localScale = size;
            go.AddComponent<MeshRenderer>();
            go.SetActive(false);
            return go;
        }

        static Text TextUI(string name, Transform parent, string text)
        {
            var t = UI(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// The button's onClick gets a persistent call to the named method on the target, with no
        /// argument.
        /// </summary>
        static void ButtonUI(string name, Transform parent, UnityEngine.Object target, string method)
        {
            var b = UI(name, parent).AddComponent<Button>();
            b.onClick.m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = method });
        }

        static Transform Arrow(string name, Transform parent, ResizeRoom.Direction dir, Vector3 pos)
        {
            // A flat 0.3 × 0.05 × 0.3 m box with a collider, carrying the direction its
            // ArrowHandler reports.
            var go = Box(name, parent, pos, new Vector3(0.3f, 0.05f, 0.3f), Mat("Arrow"));
            Set(go.AddComponent<ArrowHandler>(), "m_Direction", dir);
            return go.transform;
        }

        // A row of a wall: its modules' backs against the wall, their fronts depth metres into the room.
        static Transform Row(string name, Transform wall, float y, float depth)
        {
            var row = Obj(name, wall);
            // The row is pulled half a depth into the room. A module centred on it then has its
            // back on the wall's plane and its front at −depth: −0.6 m for bottom rows and −0.35 m
            // for top rows.
            row.transform.localPosition = new Vector3(0f, y, -depth * 0.5f);
            return row.transform;
        }

        // A module's prefab: the module's collider (stretched round its model), its drag along the wall, its overlay.
        static GameObject ModulePrefab(Transform row, ModuleInfo.SideType side, GameObject btnPrefab, GameObject canvas)
        {
            var go = Obj("Module", row);
            // The prefab stays inactive inside its row. The clones get their active state from
            // whatever activates them.
            go.SetActive(false);
            var overlay = Obj("Overlay", go.transform);
            overlay.AddComponent<MeshRenderer>();
            overlay.SetActive(false);
            // This collider is the only one the module has, since the model's boxes are built
            // without colliders.
            go.AddComponent<BoxCollider>();
            var drag = go.AddComponent<Drag3D>();
            // The front wall's modules get Vector3.forward and the right wall's get Vector3.right.
            Set(drag, "m_PlaneVector", side == ModuleInfo.SideType.Front ? Vector3.forward : Vector3.right);
            var mb = go.AddComponent<ModuleBehaviour>();
            Set(mb, "m_Overlay", overlay);
            Set(mb, "m_ModuleBtnPrefab", btnPrefab);
            Set(mb, "m_CanvasParent", canvas);
            Set(mb, "m_Side", side);
            // When the drag's move animation ends, the module's OnMovedDone is called.
            drag.m_MoveAnimDone.m_PersistentCalls.Add(new PersistentCall { m_Target = mb, m_MethodName = "OnMovedDone" });
            return go;
        }

        // A module's model: carcass and doors, centred on the module's origin, standing on it; the doors' materials
        // and the carcass's take the finish.
        static GameObject Model(string id, float w, float h, float d)
        {
            // The materials are named after the id, such as Sink_Carcass and Sink_Door. They are
            // also the ones DoorBehaviour is given to change.
            var carcass = Mat(id + "_Carcass");
            var door = Mat(id + "_Door");
            return Prefab("Model_" + id, go =>
            {
                // no colliders of their own: a tap or a drag hits the module's collider
                Box("Carcass", go.transform, new Vector3(0f, h * 0.5f, 0f), new Vector3(w, h, d), carcass, false);
                // The doors stand 3 mm in front of the carcass's front face. With d = 0.6 that
                // gives z = −0.303, and each door is 0.018 m thick.
                float z = -d * 0.5f - 0.003f;
                // Each door is half the module's width, centred a quarter width left or right, so
                // the two together cover the front exactly.
                var l = Box("DoorL", go.transform, new Vector3(-w * 0.25f, h * 0.5f, z), new Vector3(w * 0.5f, h, 0.018f), door, false);
                var r = Box("DoorR", go.transform, new Vector3(w * 0.25f, h * 0.5f, z), new Vector3(w * 0.5f, h, 0.018f), door, false);
                var db = go.AddComponent<DoorBehaviour>();
                Set(db, "m_DoorObjL", l);
                Set(db, "m_DoorObjR", r);
                Set(db, "m_ModifiableMaterialList", new List<Material> { carcass, door });
            });
        }
    }
}

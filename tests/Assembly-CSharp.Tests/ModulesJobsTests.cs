using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using LitJson;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // The Modules scene's jobs, each run from its UI handler, key or Unity message as a user would.
    public class ModulesJobsTests
    {
        static ConfigurationManager Config { get { return ConfigurationManager.Instance; } }
        static GuiInteractionManager Gui { get { return GuiInteractionManager.Instance; } }
        /// <summary>
        /// Names are private fields, looked up only when a test runs, so renaming a field breaks
        /// the test at run time rather than at build time.
        /// </summary>
        static T Field<T>(object o, string name) { return (T)EngineHost.Get(o, name); }
        static string Price() { return Field<Text>(Gui, "m_PriceText").text; }
        static string Ids(string pos, string side) { return string.Join(",", Row(pos, side).Select(m => m.Info.Id)); }
        /// <summary>
        /// Sorting by local x lists a row from left to right, whatever order GetModuleList returns
        /// the modules in.
        /// </summary>
        static ModuleBehaviour[] Row(string pos, string side) { return Config.GetModuleList(pos, side).OrderBy(m => m.transform.localPosition.x).ToArray(); }
        static ModuleBehaviour Module(string id) { return Config.GetModuleList().First(m => m.Info.Id == id); }
        /// <summary>
        /// The commas only turn grouping on; the group sizes come from the current culture, so
        /// 124500 gives "124,500" with groups of three. Fmt(0) gives "" because every placeholder
        /// is a #, so an empty room's price is compared with "0" directly.
        /// </summary>
        static string Fmt(float rupees) { return string.Format("{0:##,##,###}", rupees); }

        // the scene as the player loads it, with a data folder of its own
        static string Load()
        {
            // Each test gets its own folder, so saves from one test never show up in another
            // test's Load list.
            string data = Path.Combine(Path.GetTempPath(), "modules-jobs-" + Guid.NewGuid().ToString("N"));
            // Application.persistentDataPath reads this variable each time it is read, so it has
            // to be set before the scene loads.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
            ModulesScene.Load();
            EngineHost.RunSeconds(5f);
            return data;
        }

        static void Step(Action tap, float seconds = 1f) { tap(); EngineHost.RunSeconds(seconds); }

        static void LongPress(ModuleBehaviour module)
        {
            var button = Field<GameObject>(module, "m_ModuleBtn");
            EngineHost.PointerDown(button);
            // A hold of 1.2 s is what selects a module in these tests; a Tap opens its doors
            // instead.
            EngineHost.RunSeconds(1.2f);
            EngineHost.PointerUp(button);
            EngineHost.RunSeconds(0.5f);
        }

        // a press (and hold) of the mouse on the screen point of a world point, then a move to another and the release
        static void MouseDrag(Vector3 from, Vector3 to)
        {
            EngineHost.MousePosition = Camera.main.WorldToScreenPoint(from);
            EngineHost.SetMouseButton(0, true);
            EngineHost.RunFrames(2);
            EngineHost.MousePosition = Camera.main.WorldToScreenPoint(to);
            EngineHost.RunFrames(2);
            EngineHost.SetMouseButton(0, false);
            EngineHost.RunSeconds(1f);
        }

        // each module of a row touches the next; the row ends at `end` along its wall
        static void AssertPacked(string pos, string side, float end)
        {
            var row = Row(pos, side);
            // The right edge of each module must equal the left edge of the next, to three
            // decimals.
            for (int i = 0; i + 1 < row.Length; i++)
                Assert.Equal(row[i].transform.localPosition.x + row[i].Info.Width * 0.5f, row[i + 1].transform.localPosition.x - row[i + 1].Info.Width * 0.5f, 3);
            // Front rows are packed against their right end (largest x); the other rows are packed
            // against their first module's left edge.
            if (side == "Front") Assert.Equal(end, row.Last().transform.localPosition.x + row.Last().Info.Width * 0.5f, 3);
            else Assert.Equal(end, row.First().transform.localPosition.x - row.First().Info.Width * 0.5f, 3);
        }

        // Each add button puts its module on the wall in view, in its row, packed into the corner; the row's
        // total width and the price follow.
        [Fact]
        public void AddButtonsAddModulesToTheirRow()
        {
            Load();
            Step(() => Gui.AddBottomModelTapped("2ft"));
            Step(Gui.OnAddStoveBtnTapped);
            Step(Gui.OnAddChimneyBtnTapped);
            Step(() => Gui.AddTopModelTapped("KitchenTopShelf"));

            // The scene starts with Cabinet-3-2-2-V1, KitchenOven and Sink. The 2ft and the stove
            // (a KitchenOven) go on the right end, packed into the corner.
            Assert.Equal("Cabinet-3-2-2-V1,KitchenOven,Sink,2ft,KitchenOven", Ids("Bottom", "Front"));
            Assert.Equal("KitchenTopShelf,Chimney,KitchenTopShelf,Chimney,KitchenTopShelf", Ids("Top", "Front"));
            float halfWall = ResizeRoom.Instance.RoomWidth * 0.5f;
            AssertPacked("Bottom", "Front", halfWall);
            AssertPacked("Top", "Front", halfWall);
            // 3 + 2 + 4 ft at start, plus 2ft and 2 ft of oven, makes 13 ft, which is 3.9624 m at
            // 0.3048 m per foot.
            Assert.Equal(13f * 0.3048f, Config.TotalWidthFrontBottom, 3);
            // 2 + 3 + 2 ft at start, plus Chimney 3 and shelf 2, makes 12 ft.
            Assert.Equal(12f * 0.3048f, Config.TotalWidthFrontTop, 3);
            // 77,000 at start, plus 7,000 + 18,000 + 16,000 + 6,500, gives 124,500.
            Assert.Equal(Fmt(77000f + 7000f + 18000f + 16000f + 6500f), Price());
            Assert.Empty(EngineHost.Exceptions);
        }

        // Refusals: "4ft" and "2ft" are refused once the front is that wide ("Sorry, No room for new modules"),
        // and a module that would run past the wall is not added; the other row still takes modules.
        [Fact]
        public void NoRoomLeftIsRefused()
        {
            Load();
            Step(Gui.OnAddFridgeBtnTapped);
            // 9 ft at start, plus the 3 ft fridge and a 3 ft module, makes 15 ft.
            Step(Gui.OnAddBottomModuleBtnTapped);      // 15 ft of 16
            string before = Ids("Bottom", "Front");

            Step(() => Gui.AddBottomModelTapped("4ft"));
            Step(() => Gui.AddBottomModelTapped("2ft"));
            Step(Gui.OnAddSinkBtnTapped);
            Step(Gui.OnAddStoveBtnTapped);

            // Only the two width buttons log the refusal; the sink and stove are turned away
            // without it, so the count is 2, not 4.
            Assert.Equal(2, EngineHost.Logs.Count(l => l.StartsWith("Log: Sorry, No room for new modules.")));
            Assert.Equal(before, Ids("Bottom", "Front"));
            Assert.Equal(15f * 0.3048f, Config.TotalWidthFrontBottom, 3);
            Step(Gui.OnAddTopModuleBtnTapped);
            // The top row had three modules, so one more makes 4.
            Assert.Equal(4, Config.GetModuleList("Top", "Front").Length);
        }

        // A long press on a module's button selects it (highlight layer, options panel with its size, its own
        // price); another selects that one instead; a tap on the floor deselects and closes the options panel.
        [Fact]
        public void LongPressSelectsAndBackgroundTapDeselects()
        {
            Load();
            var sink = Module("Sink");
            var chimney = Module("Chimney");
            var options = Field<GameObject>(Gui, "m_OptionsPanel");

            LongPress(sink);
            Assert.Same(sink, SelectionManager.Instance.CurSelectedModule);
            Assert.Equal(LayerMask.NameToLayer("Highlight"), sink.gameObject.layer);
            Assert.True(options.activeSelf);
            Assert.Equal("4ft", Field<Text>(Gui, "m_OptionsWidthText").text);
            // In module mode the price is the selected sink's own price, not the room total.
            Assert.Equal("15,500", Field<Text>(Gui, "m_PriceTextModuleMode").text);

            LongPress(chimney);      // the others don't react while one is selected
            Assert.Same(sink, SelectionManager.Instance.CurSelectedModule);

            // The press and the release are at one floor point with no module under it, so this is
            // a tap on the background, not a drag.
            MouseDrag(new Vector3(0f, 0f, -1.5f), new Vector3(0f, 0f, -1.5f));
            Assert.Null(SelectionManager.Instance.CurSelectedModule);
            // Layer 0 is Unity's Default layer, so the highlight is gone.
            Assert.Equal(0, sink.gameObject.layer);
            Assert.False(options.activeSelf);
            // With nothing selected, the price shows the room total again.
            Assert.Equal("77,000", Price());

            LongPress(chimney);
            Assert.Same(chimney, SelectionManager.Instance.CurSelectedModule);
            Assert.Equal("16,000", Field<Text>(Gui, "m_PriceTextModuleMode").text);
            Assert.Empty(EngineHost.Exceptions);
        }

        // A new height rebuilds every module (new objects, same rows and places) and is the height measured;
        // the same height again changes nothing.
        [Fact]
        public void HeightRebuildsTheModules()
        {
            Load();
            var before = Config.GetModuleList();
            // Each key joins the id, the row and x to three decimals, so the rebuilt modules can
            // be matched by place rather than by object.
            var places = before.ToDictionary(m => m.Info.Id + m.Info.Pos + m.transform.localPosition.x.ToString("0.000"), m => m.Info.Width);

            Step(() => Gui.HeightTapped(2.5f));
            var after = Config.GetModuleList();
            // No object survives the rebuild.
            Assert.Empty(after.Intersect(before));
            Assert.Equal(places.Keys.OrderBy(k => k), after.Select(m => m.Info.Id + m.Info.Pos + m.transform.localPosition.x.ToString("0.000")).OrderBy(k => k));
            Assert.Equal(2.5f, MeasurementManager.Instance.Dimensions.y);

            Step(() => Gui.HeightTapped(2.5f));
            // Array equality compares the elements by reference, so the same objects here prove
            // the same height rebuilt nothing.
            Assert.Equal(after, Config.GetModuleList());
            Step(() => Gui.HeightTapped(3f));
            Assert.Equal(3f, MeasurementManager.Instance.Dimensions.y);
            Assert.Equal("77,000", Price());

            // with the front in view, a module of the right wall is rebuilt there, with the interior chosen for it
            Step(Gui.OnSwitchTapped, 2f);
            Step(Gui.OnAddSinkBtnTapped);
            LongPress(Row("Bottom", "Right")[0]);
            // A button named "2" picks interior 2, as the InteriorIndex check below expects.
            Gui.InteriorSelected(new GameObject("2").AddComponent<Button>());
            Step(Gui.BgTapped);
            Step(Gui.OnSwitchTapped, 2f);
            Step(() => Gui.HeightTapped(2.5f));
            // The rebuild of the right wall leaves the front row as it was.
            Assert.Equal("Cabinet-3-2-2-V1,KitchenOven,Sink", Ids("Bottom", "Front"));
            Assert.Equal(2, Assert.Single(Row("Bottom", "Right")).InteriorIndex);
            Assert.Empty(EngineHost.Exceptions);
        }

        // A finish swatch tints the carcass and doors of every module and the current-finish swatch.
        [Fact]
        public void FinishTintsEveryModule()
        {
            Load();
            var colours = Field<Color32[]>(FinishesManager.Instance, "m_FinishesColorList");
            foreach (int finish in new[] { 1, 3 })
            {
                Step(() => Gui.FinishTapped(finish));
                Assert.Equal(finish, FinishesManager.Instance.CurrentFinishIndex);
                foreach (var module in Config.GetModuleList())
                    foreach (var material in module.GetComponentInChildren<DoorBehaviour>().ModifiableMaterialsList)
                        Assert.Equal((Color)colours[finish], material.color);
                Assert.Equal((Color)colours[finish], Field<RawImage>(Gui, "m_CurrentFinishUI").color);
            }
            Assert.Empty(EngineHost.Exceptions);
        }

        // A tap on a module opens its doors (the oven's drawer comes out); a tap on another opens its doors and
        // closes the first; Accessories still opens them all; selecting one closes the others;
        // Interiors opens and closes the selected one's doors (swing 75 degrees each way); after Slide the doors slide
        // half the module's width instead.
        [Fact]
        public void DoorsOpenSwingSlideAndDrawers()
        {
            Load();
            var oven = Module("KitchenOven").GetComponentInChildren<DoorBehaviour>();
            var sink = Module("Sink");
            var doors = sink.GetComponentInChildren<DoorBehaviour>();
            var left = doors.m_DoorObjL.transform;
            var right = Field<GameObject>(doors, "m_DoorObjR").transform;

            EngineHost.Tap(Field<GameObject>(Module("KitchenOven"), "m_ModuleBtn"));
            EngineHost.RunSeconds(1.5f);
            // The oven's drawer comes out to y -0.45 when open; 0.05823857 is its closed place.
            Assert.Equal(-0.45f, oven.m_DoorObjL.transform.localPosition.y, 3);
            EngineHost.Tap(Field<GameObject>(sink, "m_ModuleBtn"));
            EngineHost.RunSeconds(1.5f);
            Assert.Equal(75f, left.localEulerAngles.z, 1);
            // Opening the sink closed the oven, so its drawer is back in.
            Assert.Equal(0.05823857f, oven.m_DoorObjL.transform.localPosition.y, 3);
            Step(Gui.AccessoriesMainTapped, 1.5f);
            Assert.All(Config.GetModuleList(), m => Assert.True(Field<bool>(m, "_doorOpen")));
            Assert.Equal(-0.45f, oven.m_DoorObjL.transform.localPosition.y, 3);
            LongPress(sink);
            EngineHost.RunSeconds(1f);
            // Selecting the sink closed the others that Accessories had opened.
            Assert.Equal(0.05823857f, oven.m_DoorObjL.transform.localPosition.y, 3);

            Step(Gui.InteriorsTapped, 1.5f);
            Assert.Equal(75f, left.localEulerAngles.z, 1);
            // A swing of -75 degrees reads back as 285, since Euler angles come back in 0–360.
            Assert.Equal(285f, right.localEulerAngles.z, 1);
            Step(Gui.InteriorsTapped, 1.5f);
            Assert.Equal(0f, left.localEulerAngles.z, 1);
            Assert.Equal(0f, right.localEulerAngles.z, 1);

            Vector3 rest = left.localPosition;
            Step(() => SelectionManager.Instance.DoorTypeTapped(true));
            Step(Gui.InteriorsTapped, 1.5f);
            Assert.Equal(ModuleInfo.DoorType.Slide, sink.Info.Door);
            Assert.Equal(0f, left.localEulerAngles.z, 1);
            // A sliding door moves left by half the module's width from where it rested, with no
            // swing.
            Assert.Equal(rest.x - sink.Info.Width * 0.5f, left.localPosition.x, 3);

            // a single door stands in the same place in its module on the right wall as on the front
            Step(Gui.BgTapped);
            Step(Gui.OnSwitchTapped, 2f);
            Step(Gui.OnAddTopModuleBtnTapped);
            var shelfDoor = Row("Top", "Right")[0].GetComponentInChildren<DoorBehaviour>().m_DoorObjL.transform;
            // Both are measured in their own module's local space, so the right wall's door must
            // match the front one.
            Assert.Equal(Row("Top", "Front")[0].GetComponentInChildren<DoorBehaviour>().m_DoorObjL.transform.localPosition.x, shelfDoor.localPosition.x, 3);
            Assert.Empty(EngineHost.Exceptions);
        }

        // L toggles the loft (and its button), A the accessories, M the measurements: a label per row in feet,
        // and the room's resize arrows.
        [Fact]
        public void LoftAccessoriesAndMeasurements()
        {
            Load();
            Step(() => EngineHost.PressKey(KeyCode.L));
            Assert.True(Config.HasLoft);
            Assert.Equal(255f, Field<Image>(Gui, "m_BtnLoftImage").color.a);
            Step(() => EngineHost.PressKey(KeyCode.L));
            Assert.False(Config.HasLoft);
            Assert.Equal(0f, Field<Image>(Gui, "m_BtnLoftImage").color.a);

            Step(() => EngineHost.PressKey(KeyCode.A));
            Assert.True(Config.AccessoriesEnabled);
            Step(Gui.AccessoriesMainTapped);      // the Accessories button: off, doors closed; on, every door open
            Assert.False(Config.AccessoriesEnabled);
            Step(Gui.AccessoriesMainTapped, 1.5f);
            Assert.True(Config.AccessoriesEnabled);
            Assert.Equal(75f, Module("Sink").GetComponentInChildren<DoorBehaviour>().m_DoorObjL.transform.localEulerAngles.z, 1);

            Step(() => EngineHost.PressKey(KeyCode.M));
            var labels = Field<List<GameObject>>(MeasurementManager.Instance, "_dimensions").Select(d => d.GetComponent<DimensionHandler>())
                .Select(d => Field<Text>(d, "m_Width").text + " x " + Field<Text>(d, "m_Height").text);
            // Bottom front is 3 + 2 + 4 = 9 ft and top front is 2 + 3 + 2 = 7 ft.
            Assert.Equal(new[] { "9 ft x 2.75 ft", "7 ft x 2.25 ft" }, labels);
            Assert.True(ResizeRoom.Instance.IsResizing);
            Assert.True(Field<GameObject>(ResizeRoom.Instance, "m_Arrows").activeSelf);
            Step(() => EngineHost.PressKey(KeyCode.M));
            Assert.Empty(Field<List<GameObject>>(MeasurementManager.Instance, "_dimensions"));
            Assert.False(Field<GameObject>(ResizeRoom.Instance, "m_Arrows").activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        // With the measurements on, dragging the right arrow out widens the room (both side walls and their
        // arrows move, the modules follow the corner); dragging it in past the modules is undone when it is let go.
        [Fact]
        public void DraggingAnArrowResizesTheRoom()
        {
            Load();
            Step(Gui.ToggleMeasurements);
            var arrow = GameObject.Find("ArrowRight").transform;

            MouseDrag(arrow.position, new Vector3(3.2f, -0.02f, 0f));
            float width = ResizeRoom.Instance.RoomWidth;
            // The drag goes through screen points, so only a range of widths is checked.
            Assert.InRange(width, 6.1f, 6.5f);
            Assert.Equal(width * ResizeRoom.Instance.FeetConverter, ResizeRoom.Instance.NewWidth, 2);
            // Each side wall stands 0.05 outside the half width; a width of 6.4 puts the right
            // wall at x 3.25.
            Assert.Equal(width * 0.5f + 0.05f, GameObject.Find("RightWall").transform.position.x, 3);
            Assert.Equal(-width * 0.5f - 0.05f, GameObject.Find("LeftWall").transform.position.x, 3);
            Assert.Equal(-width * 0.5f, GameObject.Find("ArrowLeft").transform.position.x, 3);
            AssertPacked("Bottom", "Front", width * 0.5f);

            // Dragging to x 1 would cut into the modules, so the width and the arrow go back when
            // the mouse is let go.
            MouseDrag(arrow.position, new Vector3(1f, -0.02f, 0f));
            Assert.Equal(width, ResizeRoom.Instance.RoomWidth, 3);
            Assert.Equal(width * 0.5f, arrow.position.x, 3);
            Assert.Contains("Log: Invalid Size", EngineHost.Logs);
            AssertPacked("Top", "Front", width * 0.5f);
            Assert.Empty(EngineHost.Exceptions);
        }

        // The switch (or C) turns the camera to the right wall, where new modules go, packed into the corner
        // beside the front rows and their corner counter; switching back brings new modules to the front again.
        // View in 3D closes the doors and stops the modules' interaction; the camera orbits the room's centre from
        // where it stood (arrow keys to the room's limit, mouse drag); Edit brings it back to its pose.
        [Fact]
        public void SideViewAddsToTheRightWall()
        {
            Load();
            var room = ResizeRoom.Instance;
            Step(Gui.OnSwitchTapped, 3f);
            Assert.True(Gui.CamOnSideView);
            Assert.Equal(room.CameraLeft.position, Camera.main.transform.position);
            Assert.True(Field<GameObject>(Gui, "m_LeftSwitch").activeSelf);
            Step(Gui.OnAddSinkBtnTapped, 2f);
            Step(Gui.OnAddTopModuleBtnTapped, 2f);

            Assert.Equal("Sink", Ids("Bottom", "Right"));
            Assert.Equal("KitchenTopShelf", Ids("Top", "Right"));
            // The right-wall rows start their depth away from the back corner, which leaves room
            // for the front rows.
            AssertPacked("Bottom", "Right", -room.RoomLength * 0.5f + ModuleArranger.Instance.BottomModuleDepth);
            AssertPacked("Top", "Right", -room.RoomLength * 0.5f + ModuleArranger.Instance.TopModuleDepth);
            // The front row now ends a bottom depth short of the half width, because the corner
            // counter takes the corner.
            AssertPacked("Bottom", "Front", room.RoomWidth * 0.5f - ModuleArranger.Instance.BottomModuleDepth);
            Assert.True(Field<GameObject>(ModuleArranger.Instance, "m_BottomCornerCounter").activeSelf);

            Step(() => EngineHost.PressKey(KeyCode.C), 3f);
            Assert.False(Gui.CamOnSideView);
            Assert.Equal(room.CameraDefault.position, Camera.main.transform.position);
            Step(Gui.OnAddStoveBtnTapped, 2f);
            Assert.Equal("Cabinet-3-2-2-V1,KitchenOven,Sink,KitchenOven", Ids("Bottom", "Front"));
            Assert.Equal("Sink", Ids("Bottom", "Right"));

            var cam = Camera.main.transform;
            Vector3 pose = cam.position, forward = cam.forward;
            // The camera's distance from the room's centre, which the orbit must keep.
            float distance = Vector3.Distance(pose, room.transform.position);
            EngineHost.Tap(Field<GameObject>(Module("Sink"), "m_ModuleBtn"));
            Step(Gui.ViewIn3D, 1.2f);
            Assert.Equal("Edit", Field<Text>(Gui, "m_ViewText").text);
            Assert.True(cam.GetComponent<OrbitCam>().enabled);
            Assert.All(Config.GetModuleList(), m => Assert.True(m.InteractionDisabled && !Field<bool>(m, "_doorOpen")));
            for (int i = 0; i < 60; i++) { EngineHost.PressKey(KeyCode.LeftArrow); EngineHost.RunFrames(1); }
            // The yaw stops at 360 - 10 × RoomWidth; a width of 5 stops it at 310 degrees.
            Assert.Equal(360f - 10f * room.RoomWidth, cam.eulerAngles.y, 2);       // held to the rotation limit
            // The camera stays on the ray back from the centre along -forward, at the same
            // distance.
            Assert.Equal(0f, Vector3.Distance(room.transform.position - cam.forward * distance, cam.position), 3);
            float tilt = cam.eulerAngles.x;
            EngineHost.MousePosition = new Vector3(600, 300); EngineHost.SetMouseButton(0, true); EngineHost.RunFrames(1);
            EngineHost.MousePosition = new Vector3(700, 340); EngineHost.RunFrames(1);
            EngineHost.SetMouseButton(0, false); EngineHost.RunFrames(1);
            // A move of 100 pixels right adds 20 degrees of yaw; 40 pixels up takes 4 degrees of
            // tilt, so 0.2 and 0.1 degrees per pixel.
            Assert.Equal(380f - 10f * room.RoomWidth, cam.eulerAngles.y, 2);
            Assert.Equal(tilt - 4f, cam.eulerAngles.x, 2);
            Assert.Equal(0f, Vector3.Distance(room.transform.position - cam.forward * distance, cam.position), 3);
            Step(Gui.ViewIn3D, 1.2f);
            Assert.Equal("View", Field<Text>(Gui, "m_ViewText").text);
            // Edit puts the camera back exactly where it stood before View in 3D.
            Assert.Equal(pose, cam.position);
            Assert.Equal(0f, Vector3.Angle(forward, cam.forward), 2);
            Assert.False(Module("Sink").InteractionDisabled);
            Assert.Empty(EngineHost.Exceptions);
        }

        // Delete removes the selected module and the row closes up; Clear All removes every module.
        [Fact]
        public void DeleteModuleAndDeleteAll()
        {
            Load();
            LongPress(Module("KitchenOven"));
            Step(Gui.DeleteModuleTapped);
            Assert.Equal("Cabinet-3-2-2-V1,Sink", Ids("Bottom", "Front"));
            // Cabinet 3 ft plus Sink 4 ft is 7 ft; the price is 77,000 less the oven's 18,000.
            Assert.Equal(7f * 0.3048f, Config.TotalWidthFrontBottom, 3);
            AssertPacked("Bottom", "Front", ResizeRoom.Instance.RoomWidth * 0.5f);
            Assert.Equal("59,000", Price());

            Step(Gui.DeleteAllModules);
            Assert.Empty(Config.GetModuleList());
            Assert.Equal(0f, Config.TotalWidthFrontBottom, 3);
            Assert.Equal("0", Price());
            Assert.False(Field<GameObject>(Gui, "m_View3DButton").activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        // B (Buy) writes the purchase order: each module's width and door, the front's width, the height and
        // the loft.
        [Fact]
        public void BuyWritesThePurchaseOrder()
        {
            Load();
            Step(() => EngineHost.PressKey(KeyCode.B));
            // Widths are in metres (0.9144 is 3 ft), and the text, with its double spaces, must
            // match character for character.
            Assert.Equal("Log: Current Config: You have chosen Standard wardrobe with 0.9144 (Swivel)  + 0.6096 (Draw)  + 1.2192 (Swivel)  + "
                + "0.6096 (Swivel)  + 0.9144 (NONE)  + 0.6096 (Swivel)  modules of total width " + Config.TotalWidthFrontBottom
                + " and height " + ModuleManager.Instance.CurHeight + " .", EngineHost.Logs.Last());

            Step(Gui.OnAddFridgeBtnTapped);
            Step(Gui.ToggleLoft);
            Step(Gui.BuyTapped);
            Assert.EndsWith("+ 0.9144 (Swivel)  modules of total width " + Config.TotalWidthFrontBottom + " and height "
                + ModuleManager.Instance.CurHeight + "  with lofts.", EngineHost.Logs.Last());
            Assert.Equal(12f * 0.3048f, Config.TotalWidthFrontBottom, 3);
            // The fridge costs 32,000.
            Assert.Equal(Fmt(77000f + 32000f), Price());
        }

        // Save writes the rows, finish, floor, wall and room width as JSON and a thumbnail of the screen; Load lists
        // the saves newest first with their thumbnails; a row's Load rebuilds the room; Delete removes a save.
        [Fact]
        public void SaveListLoadAndDelete()
        {
            string folder = Path.Combine(Load(), "savegames");
            Step(Gui.OnSwitchTapped, 2f);
            Step(Gui.OnAddSinkBtnTapped);
            Step(Gui.OnSwitchTapped, 2f);
            FloorManager.Instance.SetFloorMat(1);
            WallManager.Instance.SetWallMat(2);
            Gui.FinishTapped(3);
            Step(SaveGameManager.Instance.SaveGame);

            string caption = Field<Text>(DialogManager.Instance, "m_MsgDlgCaption").text;
            // The save's file name is read back from the dialog's caption.
            string name = caption.Substring("Config saved as ".Length);
            var saved = JsonMapper.ToObject<JsonData>(File.ReadAllText(Path.Combine(folder, name + ".txt")));
            Assert.Equal("Sink", (string)saved["RightBottomModuleIdList"][0]);
            Assert.Equal(3, saved["FrontTopModuleIdList"].Count);
            Assert.Equal(new[] { 3, 1, 2 }, new[] { (int)saved["FinishIndex"], (int)saved["FloorMatIndex"], (int)saved["WallMatIndex"] });
            Assert.Equal(16.0, (double)saved["RoomWidth"], 3);

            // This sleeps to just past the next second, e.g. 701 ms at .300, so the second save
            // gets a different name.
            Thread.Sleep(1001 - DateTime.Now.Millisecond);      // save names are to the second
            Step(Gui.DeleteAllModules);
            Step(Gui.OnAddFridgeBtnTapped);
            FloorManager.Instance.SetFloorMat(0);
            Step(SaveGameManager.Instance.SaveGame);

            Step(SaveGameManager.Instance.LoadGame);
            var rows = Rows();
            Assert.Equal(2, rows.Length);
            // The newest save comes first, so the first save is now the second row.
            Assert.Equal(name, Field<Text>(rows[1], "m_LoadName").text);
            var thumb = (Texture2D)Field<RawImage>(rows[1], "m_LoadThumbnail").texture;
            // The thumbnail is a capture of the whole screen.
            Assert.Equal(new[] { Screen.width, Screen.height }, new[] { thumb.width, thumb.height });

            EngineHost.Tap(rows[1].transform.Find("LoadBtn").gameObject);
            EngineHost.RunSeconds(3f);
            Assert.Equal("Cabinet-3-2-2-V1,KitchenOven,Sink", Ids("Bottom", "Front"));
            Assert.Equal("KitchenTopShelf,Chimney,KitchenTopShelf", Ids("Top", "Front"));
            Assert.Equal("Sink", Ids("Bottom", "Right"));
            // Floor material 1 is FloorTiles.
            Assert.Equal("FloorTiles", Field<MeshRenderer>(FloorManager.Instance, "m_FloorMeshRenderer").sharedMaterial.name);
            Assert.Equal(new[] { 3, 1, 2 }, new[] { FinishesManager.Instance.CurrentFinishIndex, FloorManager.Instance.CurrentMatIndex, WallManager.Instance.CurrentMatIndex });
            // The right-wall sink counts: 77,000 + 15,500.
            Assert.Equal(Fmt(77000f + 15500f), Price());

            Step(SaveGameManager.Instance.LoadGame);
            EngineHost.Tap(Rows()[1].transform.Find("DelBtn").gameObject);
            EngineHost.RunFrames(2);
            // Delete removes both the JSON and its thumbnail.
            Assert.False(File.Exists(Path.Combine(folder, name + ".txt")) || File.Exists(Path.Combine(folder, name + ".png")));
            Assert.Single(Rows());
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// FindObjectsOfType promises no order, so the rows are sorted by sibling index, which is
        /// their order on screen.
        /// </summary>
        static LoadElementUI[] Rows() { return UnityEngine.Object.FindObjectsOfType<LoadElementUI>().OrderBy(r => r.transform.GetSiblingIndex()).ToArray(); }

        // Refusal: Load with no save, before any save and after the last one is deleted: "No Saved config found."
        [Fact]
        public void LoadWithNoSaveIsRefused()
        {
            Load();
            var caption = Field<Text>(DialogManager.Instance, "m_MsgDlgCaption");
            Step(SaveGameManager.Instance.LoadGame);
            Assert.Equal("No Saved config found.", caption.text);
            Assert.False(Field<GameObject>(SaveGameManager.Instance, "m_LoadGamePanel").activeSelf);

            Step(SaveGameManager.Instance.SaveGame);
            Step(SaveGameManager.Instance.LoadGame);
            Assert.True(Field<GameObject>(SaveGameManager.Instance, "m_LoadGamePanel").activeSelf);
            Step(Rows().Single().DelBtnTapped);
            Assert.False(Field<GameObject>(SaveGameManager.Instance, "m_LoadGamePanel").activeSelf);
            // Clearing the caption proves that the next Load writes the message again.
            caption.text = "";
            Step(SaveGameManager.Instance.LoadGame);
            Assert.Equal("No Saved config found.", caption.text);
            Assert.Empty(EngineHost.Exceptions);
        }

        // The floor and wall swatches put their material on the floor and on every wall.
        [Fact]
        public void FloorAndWallMaterials()
        {
            Load();
            var floor = Field<Renderer>(FloorManager.Instance, "m_FloorMeshRenderer");
            var walls = Field<List<Renderer>>(WallManager.Instance, "m_WallMeshRendererList");
            foreach (var (index, floorMat, wallMat) in new[] { (1, "FloorTiles", "WallCream"), (2, "FloorMarble", "WallBlue") })
            {
                FloorManager.Instance.SetFloorMat(index);
                WallManager.Instance.SetWallMat(index);
                Assert.Equal(floorMat, floor.sharedMaterial.name);
                // The wall renderers list holds the three walls.
                Assert.Equal(new[] { wallMat, wallMat, wallMat }, walls.Select(w => w.sharedMaterial.name));
                Assert.Equal(index, FloorManager.Instance.CurrentMatIndex);
            }
        }

        // A message shows its title and text over a blocker; OK hides both and calls the callback, if any; a message
        // that the callback shows stays open.
        [Fact]
        public void MessageDialog()
        {
            Load();
            var dialogs = DialogManager.Instance;
            var dialog = Field<GameObject>(dialogs, "m_MsgDlg");
            var blocker = Field<GameObject>(dialogs, "m_InteractionBlocker");
            int called = 0;
            // The null callback checks that OK with no callback is accepted; called counts only
            // the first pass.
            foreach (var callback in new VoidDelegate[] { () => called++, null })
            {
                dialogs.ShowMessage("Info", "Config saved", callback);
                Assert.True(dialog.activeSelf && blocker.activeSelf);
                Assert.Equal("Info: Config saved", Field<Text>(dialogs, "m_MsgDlgTitle").text + ": " + Field<Text>(dialogs, "m_MsgDlgCaption").text);
                EngineHost.Tap(dialog.transform.Find("OkBtn").gameObject);
                Assert.False(dialog.activeSelf || blocker.activeSelf);
            }
            Assert.Equal(1, called);
            dialogs.ShowMessage("Info", "Config saved", () => dialogs.ShowMessage("Info", "Hit submit"));
            EngineHost.Tap(dialog.transform.Find("OkBtn").gameObject);
            // OK's own hiding comes before the callback, so the message the callback shows is left
            // open.
            Assert.True(dialog.activeSelf && blocker.activeSelf);      // the callback's message stays open
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}

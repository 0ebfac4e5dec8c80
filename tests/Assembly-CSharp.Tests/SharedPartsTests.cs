/*
 * Drives the shared scene components through EngineHost, feeding in mouse, touch, pointer and
 * download input and asserting on the results. Each test opens a load with BeginScene or a scene's
 * Load, adds objects and components, closes the load with EndLoad, then advances frames or
 * seconds. It asserts on positions, counters, log lines or fields. Private fields are set and read
 * by name through Set and EngineHost.Get, and context-menu commands are found and invoked by
 * reflection. Press, Release and Click each run one frame, so every input step is also a frame
 * step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Player;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Player.SceneBuilder;

namespace AssemblyCSharp.Tests
{
    // The parts that any scene uses, each run from its start on inputs made here.
    public class SharedPartsTests
    {
        /// <summary>
        /// The canvas of the scene last made by BeginScene. Tests parent their UI objects to it, so
        /// it holds the right canvas only after BeginScene has run in the same test.
        /// </summary>
        static Transform s_Canvas;

        // A scene of its own: a camera at the origin looking along +z, an event system and a screen canvas.
        static Camera BeginScene()
        {
            // Opens a load that the caller must close with EndLoad. The tag lets Camera.main find
            // this camera, and the canvas' GraphicRaycaster is what lets UI presses reach the
            // event system.
            BeginLoad();
            var cam = Obj("Main Camera");
            cam.tag = "MainCamera";
            Add<EventSystem>("EventSystem");
            s_Canvas = UI("Canvas", null).transform;
            s_Canvas.gameObject.AddComponent<Canvas>();
            s_Canvas.gameObject.AddComponent<GraphicRaycaster>();
            // The camera is added last and returned so tests can project world points to the
            // screen with WorldToScreenPoint.
            return cam.AddComponent<Camera>();
        }

        /// <summary>
        /// Gives the object a box collider so physics raycasts from the camera can hit it. With the
        /// camera at the origin, a box at (0, 0, 5) sits under the screen centre (640, 360).
        /// </summary>
        static GameObject Box(string name, Vector3 position)
        {
            var go = Obj(name);
            go.transform.position = position;
            go.AddComponent<BoxCollider>();
            return go;
        }

        /// <summary>
        /// Sets the mouse position and button 0 down, then runs one frame so components that poll
        /// the mouse see the press on that frame. Release lifts the button on the next frame, and
        /// Click is the two in a row, two frames in all.
        /// </summary>
        static void Press(Vector3 screen) { EngineHost.MousePosition = screen; EngineHost.SetMouseButton(0, true); EngineHost.Frame(); }
        static void Release() { EngineHost.SetMouseButton(0, false); EngineHost.Frame(); }
        static void Click(Vector3 screen) { Press(screen); Release(); }
        /// <summary>
        /// Counts log lines equal to the text exactly, so a test can check that a message came once
        /// and not again.
        /// </summary>
        static int Logged(string line) { return EngineHost.Logs.Count(l => l == line); }

        // Hears what Drag3D tells the product it drags (ProductBehaviour and ModuleBehaviour in the app).
        class DragOwner : MonoBehaviour
        {
            /// <summary>
            /// Every message received is appended in order, and tests compare the whole list.
            /// </summary>
            public readonly List<string> Heard = new List<string>();
            void OnDragStart() { Heard.Add("start"); }
            /// <summary>
            /// Repeated OnDrag messages fold into one "drag" entry, so a drag of any length reads
            /// start, drag, done. Last throws on an empty list, so this relies on OnDragStart
            /// arriving first.
            /// </summary>
            void OnDrag() { if (Heard.Last() != "drag") Heard.Add("drag"); }
            void DragDone() { Heard.Add("done"); }
        }

        // A tap on a product's button is a click; a press held past the threshold is a long press and no click;
        // a press that moves further than 2% of the screen is neither.
        [Fact]
        public void LongPressEventTriggerClicksAndLongPresses()
        {
            BeginScene();
            // The trigger is a UI object on the screen canvas, so EngineHost's pointer events
            // reach it through the event system.
            var button = UI("ProductBtn", s_Canvas).AddComponent<LongPressEventTrigger>();
            EndLoad();
            // One frame runs before any input so that Start has run on every component.
            EngineHost.Frame();
            int clicks = 0, longPresses = 0;
            button.onClick.AddListener(() => clicks++);
            button.onLongPress.AddListener(() => longPresses++);

            // A tap is a down and an up with no wait between them, giving one click and no long
            // press.
            EngineHost.Tap(button.gameObject);
            Assert.Equal((1, 0), (clicks, longPresses));
            // A press held 0.9 s is still short, while 0.2 s more (1.1 s in all) passes the
            // threshold. The threshold therefore lies between those times, and the release after a
            // long press gives no click.
            EngineHost.PointerDown(button.gameObject);
            EngineHost.RunSeconds(0.9f);
            Assert.Equal(0, longPresses);
            EngineHost.RunSeconds(0.2f);
            EngineHost.PointerUp(button.gameObject);
            Assert.Equal((1, 1), (clicks, longPresses));
            // The drag moves 40 pixels across. 2% of a 1280 x 720 screen is 25.6 pixels across or
            // 14.4 down, so the move is past either limit and neither counter changes.
            EngineHost.Drag(button.gameObject, new Vector2(100f, 100f), new Vector2(140f, 100f));
            Assert.Equal((1, 1), (clicks, longPresses));
        }

        // SingleTap sends OnSingleTap for a short press on the collider; two of them within a second at the same
        // place are a double tap. A press held too long is no tap.
        [Fact]
        public void TwoSingleTapsAreADoubleTap()
        {
            BeginScene();
            // The box lies under the screen centre, so clicks at (640, 360) land on it.
            var product = Box("Product", new Vector3(0f, 0f, 5f));
            product.AddComponent<SingleTap>();
            product.AddComponent<DoubleTap>();
            EndLoad();
            EngineHost.RunSeconds(2f);
            var centre = new Vector3(640f, 360f);

            // The second click comes 0.3 s after the first and 5 pixels to the right. That is
            // within a second and close enough to count as the same place, so exactly one double
            // tap is logged.
            Click(centre);
            EngineHost.RunSeconds(0.3f);
            Click(centre + new Vector3(5f, 0f));
            Assert.Equal(1, Logged("Log: Double tapped Product"));
            // Waiting 2 s puts the next click more than a second after the last tap, so the two
            // cannot pair.
            EngineHost.RunSeconds(2f);
            Click(centre);
            // This press is held 0.8 s and so is no tap. Though it comes right after a single tap,
            // the double-tap count stays at 1.
            Press(centre);
            EngineHost.RunSeconds(0.8f);
            Release();
            Assert.Equal(1, Logged("Log: Double tapped Product"));
        }

        // Drag2D follows the pointer across the canvas from where it was picked up.
        [Fact]
        public void Drag2DFollowsThePointerOnTheCanvas()
        {
            var cam = BeginScene();
            // A world-space canvas of 1280 x 720 units, scaled by 0.01 and placed 10 m ahead of
            // the camera. The Drag2DManager gets it through its private m_Canvas field.
            var canvas = (RectTransform)UI("WorldCanvas", null).transform;
            canvas.sizeDelta = new Vector2(1280f, 720f);
            canvas.position = new Vector3(0f, 0f, 10f);
            canvas.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            Set(Add<Drag2DManager>("Drag2DManager"), "m_Canvas", canvas);
            var sticker = UI("Sticker", canvas);
            // The sticker starts at (200, 50) in canvas units, and its 100 x 100 collider is what
            // the press hits.
            sticker.transform.localPosition = new Vector3(200f, 50f, 0f);
            sticker.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
            sticker.AddComponent<Drag2D>();
            EndLoad();
            EngineHost.Frame();

            // Projecting the sticker's world position to the screen makes the press start exactly
            // on it.
            var from = cam.WorldToScreenPoint(sticker.transform.position);
            Press(from);
            // The pointer moves by (128, -64) screen pixels and holds for two frames. The expected
            // end is the start plus that offset in canvas units: (200 + 128, 50 - 64) = (328,
            // -14), with z staying 0.
            EngineHost.MousePosition = from + new Vector3(128f, -64f);
            EngineHost.RunFrames(2);
            Release();
            Assert.Equal(new Vector3(328f, -14f, 0f), sticker.transform.localPosition);
        }

        // A press on a product drags it sideways along its wall, and its owner hears the start, the drag and the
        // end; with a button (Drag3D_UI) the drag comes from the button's UI drag instead of the collider.
        [Fact]
        public void Drag3DMovesAlongTheWallAndDrag3DUIStartsIt()
        {
            var cam = BeginScene();
            // Product sits under the screen centre. Other, 3 m to its right, also has a Drag3D,
            // but that one is worked through the button's Dragger.
            var product = Box("Product", new Vector3(0f, 0f, 5f));
            product.AddComponent<Drag3D>();
            var owner = product.AddComponent<DragOwner>();
            var other = Box("Other", new Vector3(3f, 0f, 5f));
            var otherOwner = other.AddComponent<DragOwner>();
            var button = UI("OtherBtn", s_Canvas).AddComponent<Drag3D_UI>();
            button.Dragger = other.AddComponent<Drag3D>();
            EndLoad();
            EngineHost.Frame();

            var centre = new Vector3(640f, 360f);
            // The press at the centre hits Product, and the pointer then moves (100, 40) and holds
            // for two frames.
            Press(centre);
            EngineHost.MousePosition = centre + new Vector3(100f, 40f);
            EngineHost.RunFrames(2);
            Release();
            // Only the sideways part of the move shows: the product's screen x goes from 640 to
            // 740 while y stays 360, so the 40-pixel vertical move is dropped.
            var screen = cam.WorldToScreenPoint(product.transform.position);
            Assert.Equal(740f, screen.x, 2);
            Assert.Equal(360f, screen.y, 2);
            // The owner hears one start, the drag frames folded into a single entry, and one done.
            Assert.Equal(new[] { "start", "drag", "done" }, owner.Heard);

            var otherScreen = cam.WorldToScreenPoint(other.transform.position);
            // A plain click on Other's collider starts nothing, since its Drag3D is worked by the
            // button.
            Click(otherScreen);
            Assert.Empty(otherOwner.Heard);
            // With the mouse over Other, a 50-pixel UI drag on the button gives its owner a start
            // and a done but no drag entry.
            EngineHost.MousePosition = otherScreen;
            EngineHost.Drag(button.gameObject, otherScreen, otherScreen + new Vector3(50f, 0f));
            EngineHost.Frame();
            Assert.Equal(new[] { "start", "done" }, otherOwner.Heard);
        }

        // A tap on the background object raises its bgTapped event; a tap with two fingers does not.
        [Fact]
        public void BgTapperRaisesItsEventForOneFinger()
        {
            BeginScene();
            var floor = Box("Floor", new Vector3(0f, 0f, 5f));
            var tapper = floor.AddComponent<BgTapper>();
            // bgTapped is given an event instance before the load ends, so a listener can be added
            // to it afterwards.
            Set(tapper, "bgTapped", new UnityEvent());
            EndLoad();
            EngineHost.Frame();
            int taps = 0;
            ((UnityEvent)EngineHost.Get(tapper, "bgTapped")).AddListener(() => taps++);

            Click(new Vector3(640f, 360f));
            Assert.Equal(1, taps);
            // Two touches, fingers 0 and 1, are held during the next click. That makes the press a
            // two-finger tap, and the count stays at 1.
            EngineHost.SetTouches(new Touch { position = new Vector2(640f, 360f) }, new Touch { fingerId = 1, position = new Vector2(700f, 360f) });
            Click(new Vector3(640f, 360f));
            Assert.Equal(1, taps);
        }

        // A mouse press is told apart as over the UI (the event system and the canvas' raycaster) or not.
        [Fact]
        public void IsPointerOverUITellsUIPressesApart()
        {
            BeginScene();
            // The panel sits near (200, 200) on the screen canvas, so the press at (210, 190)
            // lands on it.
            var image = UI("Panel", s_Canvas).AddComponent<Image>();
            image.transform.position = new Vector3(200f, 200f, 0f);
            // The component reaches the canvas' raycaster through its public gr field.
            Add<IsPointerOverUI>("IsPointerOverUI").gr = s_Canvas.GetComponent<GraphicRaycaster>();
            EndLoad();
            EngineHost.Frame();

            // A press over the panel logs both over-UI lines and not the general one.
            Click(new Vector3(210f, 190f));
            Assert.Equal((1, 1, 0), (Logged("Log: Mouse down over UI"), Logged("Log: Mouse down over UI object"), Logged("Log: Mouse down in general")));
            // A press at (900, 500) misses the panel, so only the general line is added and the UI
            // counts stay at 1.
            Click(new Vector3(900f, 500f));
            Assert.Equal((1, 1, 1), (Logged("Log: Mouse down over UI"), Logged("Log: Mouse down over UI object"), Logged("Log: Mouse down in general")));
        }

        // The helpers that work each frame: CopyTransform follows its source, CopyProjection takes its parent
        // camera's projection, RotateLoadingIcon turns, CanvasGroup_Norvanor blocks a faded group, FloorTiling tiles by
        // size, RuntimeViewDirectionChange hands the reflection probe's box to the shader.
        [Fact]
        public void FrameHelpersFollowTheirSources()
        {
            var cam = BeginScene();
            // The main camera's field of view is set to 40, unlike the eye camera's own. An equal
            // projection matrix below can then only come from copying.
            cam.fieldOfView = 40f;
            var source = Obj("Source");
            var follower = Obj("Follower");
            // The follower reads Source through its private m_CopyFrom field.
            Set(follower.AddComponent<CopyTransform>(), "m_CopyFrom", source.transform);
            // The eye camera is a child of the main camera, and CopyProjection takes its
            // projection from that parent.
            var eye = Obj("Eye", cam.transform);
            var eyeCam = eye.AddComponent<Camera>();
            eye.AddComponent<CopyProjection>();
            // A damp of 90 turns the icon 90 degrees about z during the one second run below.
            Set(UI("LoadingIcon", s_Canvas).AddComponent<RotateLoadingIcon>(), "m_RotationDamp", 90f);
            var panel = UI("Panel", s_Canvas);
            var group = panel.AddComponent<CanvasGroup>();
            var norvanor = panel.AddComponent<CanvasGroup_Norvanor>();
            // These flags are what the group gets back once it is fully opaque.
            Set(norvanor, "m_Interactable", true);
            Set(norvanor, "m_BlockRaycasts", true);
            var floor = Obj("Floor");
            // The floor needs a material for the tiling to be written to.
            floor.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            floor.AddComponent<FloorTiling>();
            var probe = Obj("Probe").AddComponent<ReflectionProbe>();
            // A probe centred at (1, 2, 3) with size 4 on each axis gives a box from (-1, 0, 1) to
            // (3, 4, 5).
            probe.transform.position = new Vector3(1f, 2f, 3f);
            probe.size = new Vector3(4f, 4f, 4f);
            var wall = Obj("Wall");
            var wallMat = new Material((Shader)null);
            wall.AddComponent<MeshRenderer>().sharedMaterial = wallMat;
            wall.AddComponent<RuntimeViewDirectionChange>().reflectionProbe = probe;
            EndLoad();

            // These changes come after the load, so only the per-frame work in the second below
            // can carry them over.
            source.transform.position = new Vector3(1f, 2f, 3f);
            source.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            group.alpha = 0.5f;
            floor.transform.localScale = new Vector3(6f, 1f, 4f);
            EngineHost.RunSeconds(1f);
            Assert.Equal(source.transform.position, follower.transform.position);
            Assert.Equal(source.transform.rotation, follower.transform.rotation);
            Assert.Equal(cam.projectionMatrix, eyeCam.projectionMatrix);
            Assert.Equal(90f, s_Canvas.Find("LoadingIcon").localEulerAngles.z, 1);
            // At alpha 0.5 the group neither is interactable nor blocks raycasts. Back at alpha 1,
            // one frame later, both return.
            Assert.False(group.interactable || group.blocksRaycasts);
            group.alpha = 1f;
            EngineHost.Frame();
            Assert.True(group.interactable && group.blocksRaycasts);
            // Tiling is half the floor's x and z scale, and the offset is minus half the tiling.
            // Scale (6, 1, 4) gives tiling (3, 2) and offset (-1.5, -1).
            var floorMat = floor.GetComponent<MeshRenderer>().material;
            Assert.Equal((new Vector2(3f, 2f), new Vector2(-1.5f, -1f)), (floorMat.mainTextureScale, floorMat.mainTextureOffset));
            // The shader gets the probe box's min corner, max corner and the probe position, each
            // with w 0: (-1, 0, 1), (3, 4, 5) and (1, 2, 3).
            Assert.Equal((new Vector4(-1f, 0f, 1f, 0f), new Vector4(3f, 4f, 5f, 0f), new Vector4(1f, 2f, 3f, 0f)),
                         (wallMat.GetVector("_BBoxMin"), wallMat.GetVector("_BBoxMax"), wallMat.GetVector("_EnviCubeMapPos")));
        }

        // The helpers that work at start: FillScreen sizes its plane to the view, IncreaseLightmaps makes room for
        // two more lightmaps, SetLMInfoComp refuses one info for both day and night, CamXface plays the front webcam
        // on its renderer.
        [Fact]
        public void StartHelpersSetUpTheirObjects()
        {
            // The device list is process-wide and is replaced below, so it is saved here and put
            // back in the finally block.
            var devices = WebCamTexture.devices;
            try
            {
                var cam = BeginScene();
                var plane = Obj("Backdrop", cam.transform);
                // The backdrop is a child of the camera, 10 m ahead along its view axis.
                plane.transform.localPosition = new Vector3(0f, 0f, 10f);
                plane.AddComponent<FillScreen>();
                var day = new LightmapData();
                // The scene starts with two lightmaps, and the first is kept in a variable to
                // check that it stays in place.
                LightmapSettings.lightmaps = new[] { day, new LightmapData() };
                Obj("Lightmaps").AddComponent<IncreaseLightmaps>();
                var info = Obj("Info").AddComponent<LmInfoComp>();
                var villa = Obj("Villa").AddComponent<SetLMInfoComp>();
                // Day and night both point at the same info, which SetLMInfoComp must refuse with
                // an error log.
                Set(villa, "m_DayInfo", info);
                Set(villa, "m_NightInfo", info);
                // The front-facing device is listed second, so picking it shows the choice goes by
                // the flag and not by order.
                WebCamTexture.devices = new[] { new WebCamDevice { name = "Back" }, new WebCamDevice { name = "Front", isFrontFacing = true } };
                var screen = Obj("CamScreen");
                screen.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                var camX = screen.AddComponent<CamXface>();
                Set(camX, "m_UseFrontCam", true);
                EndLoad();
                EngineHost.Frame();

                // With a 60-degree field of view, the view height at 10 m is 2 x 10 x tan 30° ≈
                // 11.547. The plane is 10 units across, so its z scale times 10 must match that
                // height. Its x scale times 10 must match 11.547 x 1280 / 720 ≈ 20.528.
                float viewHeight = 2f * 10f * Mathf.Tan(30f * Mathf.Deg2Rad);       // a 10 x 10 plane 10 m away, field of view 60
                Assert.Equal(viewHeight, plane.transform.localScale.z * 10f, 3);
                Assert.Equal(viewHeight * 1280f / 720f, plane.transform.localScale.x * 10f, 3);
                // Two more lightmaps make four, and the first entry is still the same object.
                Assert.Equal(4, LightmapSettings.lightmaps.Length);
                Assert.Same(day, LightmapSettings.lightmaps[0]);
                Assert.Equal(1, Logged("Error: Villa has the same both LMInfoComp"));
                // The front camera's texture has started and is also the renderer's main texture.
                Assert.True(camX.CamStarted);
                Assert.Equal("Front", camX.CamTex.deviceName);
                Assert.Same(camX.CamTex, screen.GetComponent<Renderer>().sharedMaterial.mainTexture);
            }
            finally { WebCamTexture.devices = devices; }
        }

        // LightingManager renders its reflection probe again; VillaLightmapBehaviour keeps day and night lightmap
        // infos of its models and switches between them.
        [Fact]
        public void LightingManagerAndVillaLightmapsSwitchDayAndNight()
        {
            BeginScene();
            var lighting = Add<LightingManager>("LightingManager");
            var probe = Obj("Probe").AddComponent<ReflectionProbe>();
            // The probe goes into the manager's private field, and timesRendered counts the
            // renders it receives.
            Set(lighting, "m_ReflectionProbe", probe);
            var villa = Add<VillaLightmapBehaviour>("Villa");
            var high = Obj("HighPoly", villa.transform); var low = Obj("LowPoly", villa.transform);
            var wall = Obj("Wall", high.transform).AddComponent<MeshRenderer>();
            villa.HighPolyParent = high.transform; villa.LowPolyParent = low.transform;
            var night = Obj("NightInfo").AddComponent<LmInfoComp>();
            EndLoad();

            // LightingManager is reached through its static Instance, which the load must have
            // set.
            LightingManager.Instance.UpdateReflectionProbe();
            Assert.Equal(1, probe.timesRendered);
            // Lightmap index 3 is saved as the night info of the high-poly models. The wall is
            // then set back to 0, and that state is saved as day.
            wall.lightmapIndex = 3;
            night.SaveInfo(high);
            wall.lightmapIndex = 0;
            villa.SaveCurLmAsDay();
            villa.SetHighPolyNight(night);
            // Switch(true) applies night (index 3), and Switch(false) applies day (index 0).
            villa.Switch(true);
            Assert.Equal(3, wall.lightmapIndex);
            villa.Switch(false);
            Assert.Equal(0, wall.lightmapIndex);
            // After ClearLmInfo and one frame, no LmInfoComp is left on either parent.
            villa.ClearLmInfo();
            EngineHost.Frame();
            Assert.Empty(high.GetComponents<LmInfoComp>().Concat(low.GetComponents<LmInfoComp>()));
        }

        /// <summary>
        /// Adds a component of type T and points its named private text field at a Resources text.
        /// The component is returned so the caller can query it.
        /// </summary>
        static T Table<T>(GameObject holder, string field, string resource) where T : Component
        {
            var t = holder.AddComponent<T>();
            Set(t, field, Text(resource));
            return t;
        }

        // The price and data tables that callers ask, read from their files under Resources: new offerings'
        // prices by family, option, size, finish and material; the price of an additional shelf; soft-close hinges and
        // channels; texture tiling, whole or fractional; and the older wardrobe price model with its adjacency discount.
        [Fact]
        public void TablesGivePricesAndCounts()
        {
            // The wardrobe scene is loaded and run for two seconds so its managers exist. A second
            // load then adds the price tables to that scene.
            WardrobesScene.Load();
            EngineHost.RunSeconds(2f);
            EngineHost.BeginLoad();
            var tables = Obj("PriceTables");
            var offerings = tables.AddComponent<NewOfferingsPriceDetails>();
            // Only the Dresser and Bookshelf families get a price file, each read from
            // NewOfferingsPrices/ followed by the family name.
            Set(offerings, "m_FamilyAssetsMap", new[] { ProductInfo.ProductFamily.Dresser, ProductInfo.ProductFamily.Bookshelf }
                .Select(f => new NewOfferingsPriceDetails.FamilyPriceAsset { family = f, textAsset = Text("NewOfferingsPrices/" + f) }).ToArray());
            var shelves = Table<AdtlShelvesPricing>(tables, "m_PricingJSON", "AdtnlShelvesPricing");
            var softClose = Table<SoftCloseManager>(tables, "m_SoftCloseJSON", "SoftClose");
            var wardrobePrices = Table<WardrobePriceDetails>(tables, "m_PricingJSON", "WardrobePrices");
            // This discount is what the two-wardrobe total below is expected to take off the
            // marked price.
            Set(wardrobePrices, "m_WardrobeDiscount", 1500f);
            var calculator = tables.AddComponent<WardrobePriceCalculator>();
            EngineHost.EndLoad();
            EngineHost.Frame();

            Assert.Equal(20412f, offerings.GetPrice(ProductInfo.ProductFamily.Dresser, 1, 2100f, 600f, 500f, "Daintree", ConfigManager.ProductMaterial.PLPB));
            Assert.Equal(11840f, offerings.GetPrice(ProductInfo.ProductFamily.Bookshelf, 6, 1950f, 300f, 600f, "Ross", ConfigManager.ProductMaterial.Plywood));
            // Changing the third size argument from 600 to 750, with all else as in the first
            // call, gives a price of 0.
            Assert.Equal(0f, offerings.GetPrice(ProductInfo.ProductFamily.Dresser, 1, 2100f, 750f, 500f, "Daintree", ConfigManager.ProductMaterial.PLPB));
            Assert.Equal(1200f, shelves.GetPrice(1200f, 500f, ConfigManager.Instance.GlobalMaterial.ToString()));

            // The scene holds exactly one product, which is the wardrobe checked below.
            var wardrobe = Assert.Single(ConfigManager.Instance.GetProductList());
            int hinges = 0, channels = 0;
            // The counts are overwritten, not added to. The second call starts from 8 and 0 and
            // returns 8 and 4, so interior 3 adds channels only.
            softClose.GetNumHingesAndChannels(wardrobe, ref hinges, ref channels);
            Assert.Equal((8, 0), (hinges, channels));
            wardrobe.Info.InteriorIndex = 3;
            softClose.GetNumHingesAndChannels(wardrobe, ref hinges, ref channels);
            Assert.Equal((8, 4), (hinges, channels));
            Assert.Equal(2f, TextureTilingManager.Instance.GetTilingX(wardrobe.Info));
            // A new tiling text is put in place and Awake is sent again so the manager reads it,
            // changing the result from 2 to 1.5.
            Set(TextureTilingManager.Instance, "m_TextureTilingJSON", new TextAsset("{\"Wardrobe\": {\"Daintree\": {\"Walnut\": 1.5}}}"));
            TextureTilingManager.Instance.SendMessage("Awake");
            Assert.Equal(1.5f, TextureTilingManager.Instance.GetTilingX(wardrobe.Info));

            calculator.CalculatePrice();
            Assert.Equal(30000f, calculator.TotalPrice);
            // Adding a second wardrobe, then letting a second run, gives two products. The marked
            // price is 25 per unit of width summed over both, and the total is 1500 less.
            GUIManager.Instance.AddWardrobe();
            EngineHost.RunSeconds(1f);
            calculator.CalculatePrice();
            var widths = ConfigManager.Instance.GetProductList().Select(p => p.Info.Width).ToArray();
            Assert.Equal(2, widths.Length);
            Assert.Equal(widths.Sum(w => 25f * w), calculator.TotalMarkedPrice);
            Assert.Equal(calculator.TotalMarkedPrice - 1500f, calculator.TotalPrice);
        }

        // InteriorManager picks the interiors of a module's height class and door count (the scene's modules are
        // lower than 7 ft: class Three).
        [Fact]
        public void InteriorManagerComputesTheInteriorsOfAModule()
        {
            ModulesScene.Load();
            EngineHost.RunSeconds(2f);
            var interiors = InteriorManager.Instance;
            // The private interior-type table is read so the expected mesh data is compared by
            // reference against the same objects.
            var table = (InteriorTypeInfo[])EngineHost.Get(interiors, "m_interiorTypeInfoList");
            // A double-door cabinet and a single-door top shelf both resolve to class Three
            // entries that differ only in the door flag.
            foreach (var (id, doubleDoor) in new[] { ("Cabinet-3-2-2-V1", true), ("KitchenTopShelf", false) })
            {
                interiors.ComputeInteriors(ConfigurationManager.Instance.GetModuleList().First(m => m.Info.Id == id));
                Assert.Same(table.Single(t => t.height == ModuleHeight.Three && t.doubleDoor == doubleDoor).interiorMeshData, interiors.curInteriorMeshData);
            }
            // A null module clears the current mesh data.
            interiors.ComputeInteriors(null);
            Assert.Null(interiors.curInteriorMeshData);
        }

        // The listener of the asset-bundle loaders' tests: each delivered bundle as "name:contents".
        class Bundles : AssetBundleDownloadListener
        {
            public readonly List<string> Got = new List<string>();
            public readonly List<float> Progress = new List<float>();
            /// <summary>
            /// Progress values are kept so a test can check that partial progress was reported.
            /// </summary>
            public void OnAssetDownloading(float progress, object callbackData) { Progress.Add(progress); }
            /// <summary>
            /// Records each delivered bundle as the callback data given to Download, a colon, then
            /// the bundle bytes read as ASCII. The coroutine yields nothing, so delivery ends at
            /// once.
            /// </summary>
            public IEnumerator OnAssetDownloaded(AssetBundle bundle, object callbackData, bool cached, float downloadTime)
            {
                Got.Add(callbackData + ":" + Encoding.ASCII.GetString(bundle.Bytes));
                yield break;
            }
        }

        /// <summary>
        /// Writes each named bundle as "name_Android.unity3d" under the store's bundles folder,
        /// holding "bundle name". It returns the root the loaders download from.
        /// </summary>
        static string ServeBundles(TestStore store, params string[] names)
        {
            Directory.CreateDirectory(Path.Combine(store.Data, "bundles"));
            foreach (var n in names) File.WriteAllText(Path.Combine(store.Data, "bundles", n + "_Android.unity3d"), "bundle " + n);
            return "https://www.welnenia.example/bundles/";
        }

        // AssetBundleLoader downloads one bundle at a time from the server: a High one goes before the waiting
        // ones, an Immediate one before all, each interrupting the one under way (which starts again later); a
        // cancelled one never comes.
        [Fact]
        public void AssetBundleLoaderQueuesByPriorityAndCancels()
        {
            using (var store = new TestStore())
            {
                var root = ServeBundles(store, "a", "b", "c", "d");
                BeginLoad();
                var loader = Add<AssetBundleLoader>("AssetBundleLoader");
                EndLoad();
                EngineHost.Frame();
                // Each download takes three frames, so later requests arrive while an earlier one
                // is still under way.
                EngineHost.DownloadFrames = 3;
                var bundles = new Bundles();
                // AddPlatformSuffix turns "a.unity3d" into the name of the served "_Android" file.
                Func<string, string> url = n => AssetBundleUtil.AddPlatformSuffix(root + n + ".unity3d");

                // a starts at once and b waits. c (High) goes ahead of b, and d (Immediate)
                // interrupts a. Cancelling b leaves the order d, c, a, with a started again.
                loader.Download(url("a"), 1, bundles, AssetBundleLoader.Priority.Default, "a");
                loader.Download(url("b"), 1, bundles, AssetBundleLoader.Priority.Default, "b");
                loader.Download(url("c"), 1, bundles, AssetBundleLoader.Priority.High, "c");
                loader.Download(url("d"), 1, bundles, AssetBundleLoader.Priority.Immediate, "d");
                loader.CancelDownload(url("b"), 1);
                EngineHost.RunFrames(30);
                Assert.Equal(new[] { "d:bundle d", "c:bundle c", "a:bundle a" }, bundles.Got);
                // At least one progress value lies strictly between 0 and 1.
                Assert.Contains(bundles.Progress, p => p > 0f && p < 1f);

                // the one bundle under way, asked for again at another priority, comes once; a bundle asked for
                // right after the one under way was cancelled comes alone
                bundles.Got.Clear();
                // a is asked for twice at version 2, the second time at High, and it arrives once.
                loader.Download(url("a"), 2, bundles, AssetBundleLoader.Priority.Default, "a");
                loader.Download(url("a"), 2, bundles, AssetBundleLoader.Priority.High, "a");
                EngineHost.RunFrames(30);
                // b is cancelled right after being asked for, and c, asked for next, arrives
                // alone.
                loader.Download(url("b"), 2, bundles, AssetBundleLoader.Priority.Default, "b");
                loader.CancelDownload(url("b"), 2);
                loader.Download(url("c"), 2, bundles, AssetBundleLoader.Priority.Default, "c");
                EngineHost.RunFrames(30);
                Assert.Equal(new[] { "a:bundle a", "c:bundle c" }, bundles.Got);
                // No exception was raised in any frame.
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        // AssetBundleParallelLoader downloads bundles side by side; CancelDownload stops the ones under way.
        [Fact]
        public void AssetBundleParallelLoaderDownloadsSideBySide()
        {
            using (var store = new TestStore())
            {
                var root = ServeBundles(store, "a", "b", "c");
                BeginLoad();
                var loader = Add<AssetBundleParallelLoader>("AssetBundleParallelLoader");
                EndLoad();
                EngineHost.Frame();
                EngineHost.DownloadFrames = 3;
                var bundles = new Bundles();

                loader.Download(root + "a_Android.unity3d", 1, bundles, AssetBundleParallelLoader.Priority.Default, "a");
                loader.Download(root + "b_Android.unity3d", 1, bundles, AssetBundleParallelLoader.Priority.Default, "b");
                // Two downloads of three frames each finish within three frames, so they ran side
                // by side.
                EngineHost.RunFrames(3);
                Assert.Equal(new[] { "a:bundle a", "b:bundle b" }, bundles.Got);
                loader.Download(root + "c_Android.unity3d", 1, bundles, AssetBundleParallelLoader.Priority.Default, "c");
                // c is cancelled while under way, and ten frames later there are still only two
                // bundles.
                loader.CancelDownload();
                EngineHost.RunFrames(10);
                Assert.Equal(2, bundles.Got.Count);
                loader.Download(root + "c_Android.unity3d", 1, bundles, AssetBundleParallelLoader.Priority.Default, "c");
                loader.CancelDownload();
                // The request made right after a cancel is kept and arrives as a2.
                loader.Download(root + "a_Android.unity3d", 1, bundles, AssetBundleParallelLoader.Priority.Default, "a2");   // right after the cancel
                EngineHost.RunFrames(10);
                Assert.Equal(new[] { "a:bundle a", "b:bundle b", "a2:bundle a" }, bundles.Got);
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        /// <summary>
        /// Finds the one instance method, public or not, marked [ContextMenu] with this item text,
        /// and calls it without arguments. Single throws if no method or more than one carries the
        /// item. Inside typeof, ContextMenu names Unity's attribute type, not this helper.
        /// </summary>
        static void ContextMenu(MonoBehaviour tool, string item)
        {
            tool.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(m => m.GetCustomAttributesData().Any(a => a.AttributeType == typeof(ContextMenu) && (string)a.ConstructorArguments[0].Value == item))
                .Invoke(tool, null);
        }

        // "Generate SKUs" writes Assets/WardrobeSKUData.csv: every width, height, depth and interior of the
        // swinging wardrobe with its SKUs priced from the server's list.
        [Fact]
        public void SKUDumpWritesEverySizeWithItsPricedSKUs()
        {
            // The current directory is saved because the test changes it below, and the dump's
            // output lands relative to it, under project/Assets.
            var cwd = Directory.GetCurrentDirectory();
            using (var store = new TestStore())
            {
                var project = Path.Combine(store.AppData, "project");
                Directory.CreateDirectory(Path.Combine(project, "Assets"));
                WardrobesScene.Load();
                // Three seconds let the scene and its price list load.
                EngineHost.RunSeconds(3f);
                var dump = Obj("SKUDump").AddComponent<SKUDump>();
                var csv = Path.Combine(project, "Assets", "WardrobeSKUData.csv");
                string first;
                try
                {
                    Directory.SetCurrentDirectory(project);
                    ContextMenu(dump, "Generate SKUs");
                    first = File.ReadAllText(csv);
                    ContextMenu(dump, "Generate SKUs");             // a second run writes the same dump again
                }
                finally { Directory.SetCurrentDirectory(cwd); }
                // Both runs give the same file, so the second run replaces the file rather than
                // adding to it.
                Assert.Equal(first, File.ReadAllText(csv));

                var entries = new List<List<string>>();
                // Each non-empty line not starting with "SKU : " opens a new entry, and SKU lines
                // join the last entry. A file starting with an SKU line would therefore throw on
                // Last.
                foreach (var line in File.ReadAllLines(csv).Where(l => l.Length > 0))
                    if (line.StartsWith("SKU : ")) entries.Last().Add(line); else entries.Add(new List<string> { line });
                // (2 x 4 + 3 x 5) x 3 x 2 = 23 x 6 = 138 entries.
                Assert.Equal((2 * 4 + 3 * 5) * 3 * 2, entries.Count);
                Assert.Equal("Wardrobe with interiorIndex : 0, width : 1.5 ft, height : 6 ft, depth : 1.67 ft", entries[0][0]);
                // The fifth entry differs from the first only in depth, 1.67 ft against 2 ft, and
                // its SKU lines differ too.
                Assert.Equal("Wardrobe with interiorIndex : 0, width : 1.5 ft, height : 6 ft, depth : 2 ft", entries[4][0]);
                Assert.NotEqual(entries[0].Skip(1), entries[4].Skip(1));
                // Each SKU line splits on ", " into the SKU and its price. Every price must equal
                // the store's price for that SKU, and at least one must be non-zero.
                var priced = entries.SelectMany(e => e.Skip(1)).Select(l => l.Split(", ")).ToList();
                Assert.All(priced, p => Assert.Equal("Price : " + store.Price(p[0].Substring("SKU : ".Length)), p[1]));
                Assert.Contains(priced, p => p[1] != "Price : 0");
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        // "Rename" renames the 1050 mm models of the scene to 1200 mm.
        [Fact]
        public void BakeLightMapsRenamesTheModels()
        {
            BeginLoad();
            var tool = Add<BakeLightMaps>("BakeLightMaps");
            var model = Obj("Wardrobe_1050W_2100H");
            var other = Obj("Wardrobe_900W_2100H");
            EndLoad();
            // Only the name containing 1050W changes; the 900W model keeps its name.
            ContextMenu(tool, "Rename");
            Assert.Equal(("Wardrobe_1200W_2100H", "Wardrobe_900W_2100H"), (model.name, other.name));
        }

        // The corner wardrobe's models get one finish material in place of the others of its list, and one
        // interior material.
        [Fact]
        public void CornerWardrobeSameMaterialConsolidatesMaterials()
        {
            BeginLoad();
            var template = Obj("CornerWardrobeModel");
            // The template is inactive, so the behaviour added to it does not run Awake and only
            // carries the material list.
            template.SetActive(false);
            var corner = template.AddComponent<CornerWardrobeBehaviour>();
            Material finish = new Material((Shader)null) { name = "Finish" }, old = new Material((Shader)null) { name = "OldFinish" };
            Material keep = new Material((Shader)null) { name = "Glass" }, interior = new Material((Shader)null) { name = "Interior" };
            // Finish, first in the list, is the material kept, and OldFinish is the one to be
            // replaced.
            Set(corner, "m_ModifiableMaterialList", new[] { finish, old });
            var model = Obj("CornerWardrobe_450W");
            var shell = Obj("shell", model.transform).AddComponent<MeshRenderer>();
            shell.sharedMaterials = new[] { old, keep };
            var inside = Obj("interior", model.transform).AddComponent<MeshRenderer>();
            inside.sharedMaterials = new[] { old, keep };
            // The InteriorsManager entry for the corner wardrobe at width 450, height 2100 and
            // depth 500 leads the tool to this model.
            var depth = new InteriorsManager.ModelDepthPair { Depth = 500f, ParentModelObj = model };
            Set(Add<InteriorsManager>("InteriorsManager"), "m_InteriorsList", new[] { new InteriorsManager.InteriorInfo
            {
                Family = ProductInfo.ProductFamily.CornerWardrobe,
                InteriorsDefList = new[] { new InteriorsManager.InteriorsDef { Width = 450f, InteriorsOptnList = new[] { new InteriorsManager.BtnInteriorPair {
                    HeightPairList = new[] { new InteriorsManager.ModelHeightPair { Height = 2100f, DepthPairList = new[] { depth } } } } } } },
            } });
            var tool = Add<CornerWardrobeSameMaterial>("CornerWardrobeSameMaterial");
            Set(tool, "defaultCW", corner);
            Set(tool, "m_InteriorMaterial", interior);
            EndLoad();

            // OldFinish becomes Finish, while Glass, which is not in the list, stays.
            ContextMenu(tool, "Consolidate Materials");
            Assert.Equal(new[] { finish, keep }, shell.sharedMaterials);
            // Every slot of the interior renderer, Glass included, becomes the interior material.
            ContextMenu(tool, "Consolidate Interior Materials");
            Assert.Equal(new[] { interior, interior }, inside.sharedMaterials);
        }

        // The lightmap offsets are added to the baked renderers under each parent and taken off again.
        [Fact]
        public void LM_OffsetManagerAppliesAndRemovesOffsets()
        {
            BeginLoad();
            var manager = Add<LM_OffsetManager>("LM_OffsetManager");
            var villa = Obj("Villa");
            var wall = Obj("Wall", villa.transform).AddComponent<MeshRenderer>();
            var glass = Obj("Glass", villa.transform).AddComponent<MeshRenderer>();
            // The wall is baked at index 1, and the glass keeps -1, which marks it as not
            // lightmapped.
            wall.lightmapIndex = 1;
            Set(manager, "m_LmOffsetList", new[] { new LM_OffsetManager.LmOffsetInfo { ParentObj = villa, Offset = 2 } });
            EndLoad();

            // Applying adds 2 to the wall (1 → 3) and leaves the glass at -1. Removing takes the 2
            // off again.
            ContextMenu(manager, "Apply Lightmap offsets");
            Assert.Equal((3, -1), (wall.lightmapIndex, glass.lightmapIndex));
            ContextMenu(manager, "Remove Lightmap offsets");
            Assert.Equal((1, -1), (wall.lightmapIndex, glass.lightmapIndex));
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // Wardrobes jobs: mirrors, the handle side, decals, additional shelves, deleting, dimensions, open and closed doors,
    // the camera, wall and floor materials; each run from its UI handler in the scene that examples/Player loads.
    public class WardrobesExtrasAndViewsTests
    {
        /// <summary>
        /// Every product, panel and manager is reached through the GUIManager singleton, so each
        /// test needs the scene loaded first.
        /// </summary>
        static GUIManager Gui { get { return GUIManager.Instance; } }
        /// <summary>
        /// Reads a private field through EngineHost so the tests can check state the classes don't
        /// expose. The cast throws if the field holds another type.
        /// </summary>
        static T Field<T>(object target, string field) { return (T)EngineHost.Get(target, field); }
        static Dictionary<string, int> Bill() { return ProductManager.Instance.GetCombinedSKUs(); }
        /// <summary>
        /// A SKU missing from the bill counts as 0, so a test can assert a zero count without a
        /// missing-key exception.
        /// </summary>
        static int Count(string sku) { int n; return Bill().TryGetValue(sku, out n) ? n : 0; }
        /// <summary>
        /// Title and caption joined by ": ". This is the form the refusal assertions compare
        /// against.
        /// </summary>
        static string Message() { return Field<Text>(DlgManager.Instance, "m_MsgDlgTitle").text + ": " + Field<Text>(DlgManager.Instance, "m_MsgDlgCaption").text; }
        /// <summary>
        /// Returns the first product of the family and throws if there is none.
        /// </summary>
        static ProductBehaviour Product(ProductInfo.ProductFamily family) { return ConfigManager.Instance.GetProductListOfType(family).First(); }

        /// <summary>
        /// Passes within 1e-3, which is a millimetre, since sizes here are in metres (1.2 for a
        /// 1200 mm wardrobe).
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected.ToString("F3") + ", got " + actual.ToString("F3")); }

        static ProductBehaviour Load()
        {
            WardrobesScene.Load();
            // Three seconds let the scene build. Index 0 is the wardrobe the scene starts with.
            EngineHost.RunSeconds(3f);
            return ConfigManager.Instance.GetProductList()[0];
        }

        // A tap on the product's button, as a user selects it; the camera settles on it.
        static void Select(ProductBehaviour p)
        {
            EngineHost.Tap(Field<GameObject>(p, "m_ProductBtnUI"));
            // 1.5 s is the wait used after every camera move in these tests.
            EngineHost.RunSeconds(1.5f);
        }

        // Press on a draggable (mirror, decal, shelf), move the pointer from over it to over the given point, release.
        static void DragTo(GameObject go, Vector3 world)
        {
            // The pointer starts on the draggable's screen point so the press lands on it. The
            // frame runs before PointerDown so the button is already down when the drag begins.
            EngineHost.MousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
            EngineHost.SetMouseButton(0, true);
            EngineHost.RunFrames(1);
            EngineHost.PointerDown(go);
            EngineHost.MousePosition = Camera.main.WorldToScreenPoint(world);
            // Three frames let the draggable follow the pointer before the release, which drops it
            // there.
            EngineHost.RunFrames(3);
            EngineHost.SetMouseButton(0, false);
            EngineHost.RunFrames(1);
            EngineHost.PointerUp(go);
            EngineHost.RunFrames(2);
        }

        static GameObject Mirror() { return Field<GameObject>(MirrorManager.Instance, "m_DraggableMirror"); }
        /// <summary>
        /// Plain and mirrored shutter SKUs of the default wardrobe. It starts with 2 plain and 0
        /// mirrored, and each mirror turns one plain into one mirrored.
        /// </summary>
        const string Shutter = "WRSWDOH300W3PBN1", MirrorShutter = "WRSWDOH300W3PBB1";

        // Add mirror shows the mirror over the free (right) door of the selected wardrobe; dropped on the left
        // door it becomes the left mirror (the bill swaps a shutter for a mirror shutter); a second one dropped where
        // it is shown fills the right door; Remove mirror takes the left one off again, in the product's info too. A
        // sliding wardrobe's door takes the mirror straight from the button, and gives it back.
        [Fact]
        public void MirrorDroppedOnADoorAndRemoved()
        {
            var w = Load();
            Select(w);
            Gui.AddMirrorBtnTapped();
            var mirror = Mirror();
            Assert.True(mirror.activeSelf);
            // Showing the draggable mirror clears the selection.
            Assert.Null(InteractionManager.Instance.CurrentSelectedProduct);
            // A 1200 mm wardrobe has two 600 mm doors centred at x ±0.3, so +0.3 is the free right
            // door. The mirror sits 0.5 m towards -z.
            Near(w.transform.position + new Vector3(0.3f, 0f, -0.5f), mirror.transform.position);
            // The mirror is one door's size, 0.6 m by 2.1 m.
            Near(new Vector2(0.6f, 2.1f), ((RectTransform)mirror.transform).sizeDelta);

            // x -0.3 is the left door's centre, and 1 m up lies within the 2.1 m door.
            DragTo(mirror, w.transform.position + new Vector3(-0.3f, 1f, -0.5f));
            Assert.False(mirror.activeSelf);
            Assert.Equal((1, true, false), (w.NumMirrors, w.HasLeftMirror, w.HasRightMirror));
            Assert.StartsWith("Mirror", Field<GameObject>(w, "m_LeftDoor").GetComponent<Renderer>().sharedMaterial.name);
            Assert.Equal((1, 1), (Count(Shutter), Count(MirrorShutter)));

            Select(w);
            Gui.AddMirrorBtnTapped();
            // Dropped where it appears, which is over the right door.
            DragTo(mirror, mirror.transform.position);
            Assert.Equal((2, true, true), (w.NumMirrors, w.HasLeftMirror, w.HasRightMirror));
            Assert.Equal((0, 2), (Count(Shutter), Count(MirrorShutter)));

            Select(w);
            Gui.RemoveMirrorBtnTapped();
            Assert.Equal((1, false, true), (w.NumMirrors, w.HasLeftMirror, w.HasRightMirror));
            // The product's Info follows the removal, not only the behaviour.
            Assert.Equal((false, true), (w.Info.HasLeftMirror, w.Info.HasRightMirror));
            Assert.Equal((1, 1), (Count(Shutter), Count(MirrorShutter)));

            Gui.OnSlidingDoorBtnTapped();
            EngineHost.RunSeconds(1.5f);
            // The sliding switch rebuilds the wall's wardrobes, so index 0 is read again instead
            // of reusing w.
            var s = ConfigManager.Instance.GetProductList()[0];
            Select(s);
            Gui.AddMirrorBtnTapped();
            // There is no drag here; the sliding door takes the mirror straight from the button.
            Assert.Equal(1, s.NumMirrors);
            Assert.StartsWith("Mirror", Field<GameObject>(s, "m_SlidingDoor").GetComponent<Renderer>().sharedMaterial.name);
            Assert.Equal((1, 1), (Count("WRSLDOH300W4PBN1"), Count("WRSLDOH300W4PBB1")));
            Select(s);
            Gui.RemoveMirrorBtnTapped();
            Assert.Equal((0, false, false), (s.NumMirrors, s.HasLeftMirror, s.Info.HasLeftMirror));
            Assert.Equal((2, 0), (Count("WRSLDOH300W4PBN1"), Count("WRSLDOH300W4PBB1")));
            Assert.Empty(EngineHost.Exceptions);
        }

        // Refusal: a mirror dropped on a door that has one already is refused, and the wardrobe keeps one mirror.
        [Fact]
        public void MirrorOnADoorThatHasOneIsRefused()
        {
            var w = Load();
            Select(w);
            Gui.AddMirrorBtnTapped();
            DragTo(Mirror(), w.transform.position + new Vector3(-0.3f, 1f, -0.5f));
            Select(w);
            Gui.AddMirrorBtnTapped();
            DragTo(Mirror(), w.transform.position + new Vector3(-0.3f, 1f, -0.5f));
            Assert.Equal("Mirror Positioning: Can't add left side mirror as there already exists one", Message());
            Assert.Equal((1, true, false), (w.NumMirrors, w.HasLeftMirror, w.HasRightMirror));
            Assert.Equal((1, 1), (Count(Shutter), Count(MirrorShutter)));
        }

        // The handle side of a single-door wardrobe: the door hinges on the other side, and back.
        [Fact]
        public void ChangeHandleSwapsTheDoorOfASingleDoorWardrobe()
        {
            var w = Load();
            Select(w);
            // 600 mm makes a single-door wardrobe. The selection is read again after the resize.
            Gui.OnWidhtBtnTapped(600f);
            w = InteractionManager.Instance.CurrentSelectedProduct;
            Assert.False(w.Info.TwoDoor);
            GameObject left = Field<GameObject>(w, "m_LeftDoorParent"), right = Field<GameObject>(w, "m_RightDoorParent");
            // With HandleOnLeft false only the left door parent is active. Each tap flips both the
            // flag and the active parent.
            Assert.Equal((false, true, false), (w.Info.HandleOnLeft, left.activeSelf, right.activeSelf));
            Gui.OnChangeHandleBtnTapped();
            Assert.Equal((true, false, true), (w.Info.HandleOnLeft, left.activeSelf, right.activeSelf));
            Assert.True(Field<GameObject>(w, "m_RightDoorHandle").activeSelf);
            Gui.OnChangeHandleBtnTapped();
            Assert.Equal((false, true, false), (w.Info.HandleOnLeft, left.activeSelf, right.activeSelf));
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// Each placed decal as "door:texture". The list is sorted so the assertions don't depend
        /// on child order.
        /// </summary>
        static string[] Decals(KidsWardrobeBehaviour k)
        {
            return k.GetComponentsInChildren<Renderer>().Where(r => r.name.StartsWith("DecalQuad"))
                .Select(r => r.transform.parent.name + ":" + r.sharedMaterial.mainTexture.name).OrderBy(s => s).ToArray();
        }

        static void PlaceDecal(KidsWardrobeBehaviour k, string decal, float dx)
        {
            Gui.DecalsBtnTapped();
            // Picks the grid element by its icon's texture name. First throws if the finish has no
            // such decal.
            EngineHost.Tap(Object.FindObjectsOfType<DecalGridElem>().First(e => Field<RawImage>(e, "m_DecalIcon").texture.name == decal).gameObject);
            var drag = DecalsManager.Instance.decalDraggable.gameObject;
            Assert.True(drag.activeSelf);
            // The drop point is 0.3 m up and 0.5 m towards -z. A positive dx aims at the right
            // door, a negative one at the left.
            DragTo(drag, k.transform.position + new Vector3(dx, 0.3f, -0.5f));
        }

        // The decals of the kids wardrobe's finish fill the panel; a decal dragged to the right or left door is
        // placed there and its SKU goes on the bill; the decals stay on their doors through a change of interior
        // (DecalsManager.cs:403) and a resize to one door (KidsWardrobeBehaviour.cs:37); Remove takes them off.
        [Fact]
        public void DecalsPlacedOnKidsWardrobeDoorsAndBilled()
        {
            Load();
            Gui.AddKidsWardrobe();
            // Adding a kids wardrobe asks to confirm the switch, and nothing changes until it is
            // confirmed.
            DlgManager.Instance.OnConfirmDlgPosBtnTapped();
            EngineHost.RunSeconds(2f);
            var k = (KidsWardrobeBehaviour)Product(ProductInfo.ProductFamily.KidsWardrobe);
            Select(k);
            Gui.DecalsBtnTapped();
            // Decal03 is not in this finish's panel.
            Assert.Equal(new[] { "Decal01", "Decal02", "Decal04" }, Object.FindObjectsOfType<DecalGridElem>().Select(e => Field<RawImage>(e, "m_DecalIcon").texture.name).OrderBy(s => s));

            PlaceDecal(k, "Decal02", 0.6f);
            PlaceDecal(k, "Decal01", -0.6f);
            Assert.Equal(new[] { "left door outside:Decal01", "right door outside:Decal02" }, Decals(k));
            Assert.Equal((1, 1), (Count("WRDL010000000000"), Count("WRDL020000000000")));
            Assert.True(Field<GameObject>(Gui, "m_RemoveDecalbtn").activeSelf);

            Gui.KidsWardrobesInteriorsBtnTapped();
            EngineHost.RunSeconds(1.5f);
            // Interior index 1. The decals and their SKUs must survive the interior rebuild.
            EngineHost.Tap(Object.FindObjectsOfType<InteriorGridElement>()[1].gameObject);
            EngineHost.RunFrames(1);
            Assert.Equal(1, k.Info.InteriorIndex);
            Assert.Equal(new[] { "left door outside:Decal01", "right door outside:Decal02" }, Decals(k));
            Assert.Equal((1, 1), (Count("WRDL010000000000"), Count("WRDL020000000000")));

            Gui.DecalsRemovebtnTapped();
            EngineHost.RunFrames(1);
            Assert.Empty(Decals(k));
            Assert.DoesNotContain(Bill().Keys, s => s.StartsWith("WRDL"));
            Assert.False(Field<GameObject>(Gui, "m_RemoveDecalbtn").activeSelf);

            PlaceDecal(k, "Decal02", 0.6f);
            // 600 mm leaves one door, and the right door's decal stays on it.
            Gui.OnWidhtBtnTapped(600f);
            EngineHost.RunFrames(1);
            Assert.False(k.Info.TwoDoor);
            Assert.Equal(new[] { "right door outside:Decal02" }, Decals(k));
            Assert.Empty(EngineHost.Exceptions);
        }

        // A finish that drops a decal gives its door the next decal of the finish, on its own wardrobe even after
        // a decal was placed on another one.
        [Fact]
        public void FinishChangeSwapsTheDecalOnItsOwnWardrobe()
        {
            Load();
            Gui.AddKidsWardrobe();
            DlgManager.Instance.OnConfirmDlgPosBtnTapped();
            // Only the first add asks for the switch. The second adds a kids wardrobe straight
            // away.
            Gui.AddKidsWardrobe();
            EngineHost.RunSeconds(2f);
            var kids = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.KidsWardrobe).Cast<KidsWardrobeBehaviour>().ToArray();
            Select(kids[0]);
            PlaceDecal(kids[0], "Decal02", 0.6f);
            Select(kids[1]);
            PlaceDecal(kids[1], "Decal04", -0.6f);
            Select(kids[1]);
            Gui.FinishesBtnTapped();
            // The finish reaches both kids wardrobes. kids[0]'s Decal02 becomes Decal03 on its own
            // right door, even though kids[1] had a decal placed last.
            EngineHost.Tap(Object.FindObjectsOfType<FinishGridElement>().Single(e => e.FinishParentName == "kidswardrobes" && e.FinishInfo.FinishName == "Champagne").gameObject);
            EngineHost.RunSeconds(2f);
            Assert.Equal(new[] { "right door outside:Decal03" }, Decals(kids[0]));
            Assert.Equal(new[] { "left door outside:Decal04" }, Decals(kids[1]));
            Assert.Empty(EngineHost.Exceptions);
        }

        // The decal picked up on the left wall's kids wardrobe turns to face that wall; picked up next on the front
        // wall's it faces the front again.
        [Fact]
        public void DecalFacesTheWallOfItsWardrobe()
        {
            Load();
            Gui.AddKidsWardrobe();
            DlgManager.Instance.OnConfirmDlgPosBtnTapped();
            Gui.LeftArrowTapped();
            EngineHost.RunSeconds(1.5f);
            Gui.AddKidsWardrobe();
            EngineHost.RunSeconds(2f);
            var kids = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.KidsWardrobe);
            var drag = DecalsManager.Instance.decalDraggable.transform;
            // The decal's yaw for each wall: 270° for the left wall, 0° for the front.
            foreach (var (placement, yaw) in new[] { (ProductInfo.ProductPlacement.Left, 270f), (ProductInfo.ProductPlacement.Front, 0f) })
            {
                // Back to the front view before the front wall's wardrobe is selected.
                if (placement == ProductInfo.ProductPlacement.Front) { Gui.RightArrowTapped(); EngineHost.RunSeconds(1.5f); }
                Select(kids.Single(k => k.Info.Placement == placement));
                Gui.DecalsBtnTapped();
                EngineHost.Tap(Object.FindObjectsOfType<DecalGridElem>().First().gameObject);
                Assert.True(drag.gameObject.activeSelf);
                Assert.Equal(yaw, drag.localEulerAngles.y, 1);
            }
            Assert.Empty(EngineHost.Exceptions);
        }

        static GameObject Shelf() { return Field<GameObject>(AdtnlShelvesManager.Instance, "m_DraggableShelf"); }
        const string Shelves = "WRSWSHH1D1W6PB00";

        // Add shelf shows the shelf at the first free slot; dragged up it snaps to the nearest slot and counts on
        // the bill; its delete button takes it off.
        [Fact]
        public void AdditionalShelfSnapsToASlotAndCountsOnTheBill()
        {
            var w = Load();
            // The default wardrobe already bills 4 of these shelves, and each additional shelf
            // adds one.
            Assert.Equal(4, Count(Shelves));
            Select(w);
            AdtnlShelvesManager.Instance.AddShelf();
            Assert.True(Shelf().activeSelf);
            // Checked in local space, so the check holds wherever the wardrobe stands.
            Near(new Vector3(0f, 0.98044f, 0.5f), w.transform.InverseTransformPoint(Shelf().transform.position));

            // Dropped at 1.3 m, it snaps to the slot at 1.23444. That slot is 0.254 m above the
            // first free one at 0.98044.
            DragTo(Shelf(), w.transform.TransformPoint(new Vector3(0f, 1.3f, -0.5f)));
            Assert.False(Shelf().activeSelf);
            // There is exactly one additional shelf, found by its tag.
            var shelf = Assert.Single(w.GetComponentsInChildren<Transform>(), t => t.tag == "AdtnlShelf");
            Near(new Vector3(0f, 1.23444f, 0.5f), shelf.localPosition);
            Assert.Equal(1, w.GetComponent<AdtnlShelvesInfo>().NumShelves);
            Assert.Equal(5, Count(Shelves));

            EngineHost.Tap(Object.FindObjectsOfType<AdtnlShelfDelete>().Single(d => d.ShelfIndex == 1).gameObject);
            EngineHost.RunFrames(1);
            Assert.Equal(0, w.GetComponent<AdtnlShelvesInfo>().NumShelves);
            Assert.Equal(4, Count(Shelves));
            Assert.Empty(EngineHost.Exceptions);
        }

        // Refusals: with its three slots full the wardrobe takes no more shelves; on the split interior (2) of a
        // two-door wardrobe no shelves are allowed.
        [Fact]
        public void NoMoreShelvesThanSlots()
        {
            var w = Load();
            Select(w);
            // Each shelf dropped where it appears fills the next free slot. Three fill all the
            // slots, so the bill reads 4 + 3 = 7.
            for (int i = 0; i < 3; i++) { AdtnlShelvesManager.Instance.AddShelf(); DragTo(Shelf(), Shelf().transform.position); }
            Assert.Equal(7, Count(Shelves));
            AdtnlShelvesManager.Instance.AddShelf();
            // The refused shelf is never shown, and the bill stays at 7.
            Assert.False(Shelf().activeSelf);
            Assert.Equal("Adding Shelf: No more additional shelves can be added.\nYou can remove shelves and add them", Message());
            Assert.Equal(7, Count(Shelves));

            Gui.WardorbeInteriorsBtnTapped();
            EngineHost.RunSeconds(1.5f);
            // Interior index 2 is the split interior.
            EngineHost.Tap(Object.FindObjectsOfType<InteriorGridElement>()[2].gameObject);
            AdtnlShelvesManager.Instance.AddShelf();
            Assert.Equal(": Shelves are not allowed on this interior", Message());
            Assert.False(Shelf().activeSelf);
        }

        /// <summary>
        /// Family names are sorted so product order doesn't matter.
        /// </summary>
        static string[] Families() { return ConfigManager.Instance.GetProductList().Select(p => p.Info.Family.ToString()).OrderBy(s => s).ToArray(); }

        // Deleting the selected wardrobe takes its loft too, deleting the TV unit its wall unit and loft; the
        // rest moves to the middle of the wall. Reset (confirmed) leaves the default wardrobe.
        [Fact]
        public void DeleteTheSelectedProductWithItsLoftOrWallUnitAndReset()
        {
            var w = Load();
            Gui.AddLoft();
            Gui.AddTVUnit();
            EngineHost.RunSeconds(2f);
            // Two lofts: the wardrobe's and one that comes with the TV unit, along with its wall
            // unit.
            Assert.Equal(new[] { "BaseTVUnit", "Loft", "Loft", "WallUnit", "Wardrobe" }, Families());
            Select(w);
            Gui.OnDeleteProductTapped();
            EngineHost.RunSeconds(1f);
            Assert.Equal(new[] { "BaseTVUnit", "Loft", "WallUnit" }, Families());
            var tv = Product(ProductInfo.ProductFamily.BaseTVUnit);
            // Once the wardrobe is gone, the TV unit is centred on the wall at x 0.
            Assert.Equal(0f, tv.transform.localPosition.x, 3);
            Select(tv);
            Gui.OnDeleteProductTapped();
            // Deleting the TV unit takes its wall unit and loft, which leaves an empty room.
            Assert.Empty(Families());

            Gui.AddBookShelf();
            // Reset waits for the confirmation. It leaves a single 1200 mm wardrobe at x 0.
            Gui.Reset();
            DlgManager.Instance.OnConfirmDlgPosBtnTapped();
            EngineHost.RunSeconds(1f);
            var d = Assert.Single(ConfigManager.Instance.GetProductList());
            Assert.Equal((ProductInfo.ProductFamily.Wardrobe, 1200f, 0f), (d.Info.Family, d.Info.Width, d.transform.localPosition.x));
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// Instances carry their prefab's name plus "(Clone)". "Dim" labels the products and
        /// "RoomDim" the walls.
        /// </summary>
        static DimsHandler[] Dims(string name) { return Object.FindObjectsOfType<DimsHandler>().Where(d => d.name == name + "(Clone)").ToArray(); }
        /// <summary>
        /// Only the dimension of the wall in view shows its vertical part.
        /// </summary>
        static DimsHandler Vertical() { return Dims("RoomDim").Single(d => Field<GameObject>(d, "m_VerticalDim").activeSelf); }
        static string Label(DimsHandler d) { return Field<Text>(d, "m_Width").text + " x " + Field<Text>(d, "m_Height").text; }

        // Dimensions show the front wardrobes' width and height in ft in front of them and the room's walls in ft,
        // with the height on the wall in view; in the left view the left wall's; toggled again they go.
        [Fact]
        public void DimensionsShowLabelsInFeet()
        {
            var w = Load();
            Gui.ToggleDims();
            Assert.True(Field<GameObject>(Gui, "m_DimensionsPanel").activeSelf);
            var dim = Assert.Single(Dims("Dim"));
            // 1200 mm / 304.8 = 3.94 ft, and 2100 mm / 304.8 = 6.89 ft.
            Assert.Equal("3.94 ft x 6.89 ft", Label(dim));
            Near(new Vector2(1.2f, 2.1f), Field<RectTransform>(dim, "m_DimParent").sizeDelta);
            // 0.6 is half the 1.2 m width.
            Near(w.transform.position + new Vector3(0.6f, 0f, -0.5f), dim.transform.position);
            var room = Dims("RoomDim");
            // A 12 by 10 ft room, 9 ft high, gives two 10 ft walls and one 12 ft wall.
            Assert.Equal(new[] { "10 ft x 9 ft", "10 ft x 9 ft", "12 ft x 9 ft" }, room.Select(Label).OrderBy(s => s));
            Assert.Equal(0f, Vertical().transform.eulerAngles.y);

            Gui.LeftArrowTapped();
            EngineHost.RunFrames(1);
            Assert.Equal(270f, Vertical().transform.eulerAngles.y);
            Gui.ToggleDims();
            EngineHost.RunFrames(1);
            Assert.Empty(Object.FindObjectsOfType<DimsHandler>());
            Assert.Empty(EngineHost.Exceptions);
        }

        // Show all interiors opens every product's doors, Close all doors shuts them; in an empty room nothing opens.
        [Fact]
        public void ShowAllInteriorsAndCloseAllDoors()
        {
            var w = Load();
            GameObject left = Field<GameObject>(w, "m_LeftDoorParent"), right = Field<GameObject>(w, "m_RightDoorParent");
            Gui.ShowAllInteriors();
            EngineHost.RunSeconds(1.5f);
            Assert.True(ProductManager.Instance.ShowingAllInteriors);
            // The left door turns +120° and the right to 240°, which is -120°.
            Assert.Equal((120f, 240f), (left.transform.localEulerAngles.y, right.transform.localEulerAngles.y));
            Gui.CloseAllDoors();
            EngineHost.RunSeconds(1.5f);
            Assert.False(ProductManager.Instance.ShowingAllInteriors);
            Assert.Equal((0f, 0f), (left.transform.localEulerAngles.y, right.transform.localEulerAngles.y));

            Select(w);
            Gui.OnDeleteProductTapped();
            var toggle = Field<Toggle>(Gui, "m_OpenDoorsToggle");
            // The toggle is turned on by hand; with no products, Show all interiors turns it back
            // off.
            toggle.isOn = true;
            Gui.ShowAllInteriors();
            Assert.False(toggle.isOn);
            Assert.False(ProductManager.Instance.ShowingAllInteriors);
            Assert.Empty(EngineHost.Exceptions);
        }

        static void AssertPose(Vector3 position, Vector3 euler)
        {
            var cam = Camera.main.transform;
            // Position must be within 1 mm and angles within 0.01°.
            Assert.True((cam.position - position).magnitude < 1e-3f, "camera at " + cam.position.ToString("F3") + ", expected " + position.ToString("F3"));
            Assert.True((cam.eulerAngles - euler).magnitude < 1e-2f, "camera turned " + cam.eulerAngles.ToString("F2") + ", expected " + euler.ToString("F2"));
        }

        // Where a pointer at the given screen point meets the plane of the wall's surface.
        static Vector3 OnWall(GameObject bg, Vector2 screen)
        {
            var ray = Camera.main.ScreenPointToRay(screen);
            float enter;
            // The plane's normal is the wall background's -forward, and it passes through its
            // position.
            new Plane(-bg.transform.forward, bg.transform.position).Raycast(ray, out enter);
            return ray.GetPoint(enter);
        }

        // The arrows turn the camera to the left and front walls; dragging a wall slides the camera along it,
        // dragged past the end it turns to the next wall; the 3D view orbits the wall's target (arrow keys, mouse drag)
        // and Edit brings the camera back; selecting a product centres the camera on it.
        [Fact]
        public void CameraArrowsWallDragOrbitAndFocus()
        {
            var w = Load();
            Gui.LeftArrowTapped();
            EngineHost.RunSeconds(1.5f);
            Assert.Equal(RoomResize.CamFacing.Left, RoomResize.Instance.CameraFacing);
            AssertPose(RoomResize.Instance.LeftViewCamTransform.position, new Vector3(5f, 270f, 0f));
            Gui.RightArrowTapped();
            EngineHost.RunSeconds(1.5f);
            AssertPose(RoomResize.Instance.FrontViewCamTrans.position, new Vector3(5f, 0f, 0f));

            var front = RoomResize.Instance.FrontWall.transform.Find("FrontWallBG").gameObject;
            var start = Camera.main.transform.position;
            // The distance on the wall plane between the two screen points. The camera should move
            // by its x.
            var slide = OnWall(front, new Vector2(640, 400)) - OnWall(front, new Vector2(440, 400));
            EngineHost.Drag(front, new Vector2(640, 400), new Vector2(440, 400));
            // Dragging 200 px left moves the camera along x by that distance, with height and
            // angle unchanged.
            AssertPose(start + new Vector3(slide.x, 0f, 0f), new Vector3(5f, 0f, 0f));
            // A drag across most of the screen runs past the wall's end and turns the camera to
            // the left wall.
            EngineHost.Drag(front, new Vector2(100, 400), new Vector2(1200, 400));
            EngineHost.RunSeconds(1.5f);
            Assert.Equal(RoomResize.CamFacing.Left, RoomResize.Instance.CameraFacing);
            var left = RoomResize.Instance.LeftWall.transform.Find("LeftWallBG").gameObject;
            EngineHost.Drag(left, new Vector2(640, 400), new Vector2(1040, 400));
            // The room is 10 ft long, which is 3.248 m.
            Assert.Equal(-1.024f, Camera.main.transform.position.z, 3);        // half the room's length less the depth
            EngineHost.Drag(left, new Vector2(1200, 400), new Vector2(100, 400));
            EngineHost.RunSeconds(1.5f);
            Assert.Equal(RoomResize.CamFacing.Front, RoomResize.Instance.CameraFacing);

            var before = Camera.main.transform.position;
            Gui.ViewIn3DBtnTapped();
            EngineHost.RunSeconds(1.2f);
            Assert.Equal("Edit", Field<Text>(Gui, "m_View3DText").text);
            Assert.True(Camera.main.GetComponent<OrbitCam>().enabled);
            // With the 10 ft length: z = 1.5 - 0.81 × 3.248 ≈ -1.131.
            AssertPose(new Vector3(0f, 1f, 1.5f - 0.81f * RoomResize.Instance.RoomLength), Vector3.zero);
            for (int i = 0; i < 30; i++) { EngineHost.PressKey(KeyCode.LeftArrow); EngineHost.RunFrames(1); }
            // The 12 ft width is 3.8576 m, so the limit is 360 - 19.288 = 340.712°.
            Assert.Equal(360f - 5f * RoomResize.Instance.RoomWidth, Camera.main.transform.eulerAngles.y, 2);   // held to the rotation limit
            EngineHost.MousePosition = new Vector3(600, 300); EngineHost.SetMouseButton(0, true); EngineHost.RunFrames(1);
            EngineHost.MousePosition = new Vector3(700, 340); EngineHost.RunFrames(1);
            EngineHost.SetMouseButton(0, false); EngineHost.RunFrames(1);
            // A 100 px drag right adds 20° of yaw, giving 0.712°, and 40 px up pitches the camera
            // to 356°.
            Assert.Equal(20f - 5f * RoomResize.Instance.RoomWidth, Camera.main.transform.eulerAngles.y, 2);
            Assert.Equal(356f, Camera.main.transform.eulerAngles.x, 2);
            Gui.ViewIn3DBtnTapped();
            EngineHost.RunSeconds(1.2f);
            Assert.Equal("View", Field<Text>(Gui, "m_View3DText").text);
            // Edit restores the pose from before the 3D view.
            AssertPose(before, new Vector3(5f, 0f, 0f));

            Gui.AddTVUnit();
            EngineHost.RunSeconds(2f);
            // Adding a product moves the camera to its x.
            Assert.Equal(Product(ProductInfo.ProductFamily.BaseTVUnit).transform.position.x, Camera.main.transform.position.x, 3);
            Select(w);
            Assert.Equal(w.transform.position.x, Camera.main.transform.position.x, 3);
            Assert.Empty(EngineHost.Exceptions);
        }

        // In the corner wardrobe's view a wall drag moves no camera, even after a drag in the front view.
        [Fact]
        public void NoWallDragInTheCornerView()
        {
            Load();
            var front = RoomResize.Instance.FrontWall.transform.Find("FrontWallBG").gameObject;
            EngineHost.Drag(front, new Vector2(640, 400), new Vector2(540, 400));
            Gui.LeftArrowTapped();
            EngineHost.RunSeconds(1.5f);
            Gui.AddDresser();
            EngineHost.RunSeconds(2f);
            Select(Product(ProductInfo.ProductFamily.CornerWardrobe));
            Assert.Equal(RoomResize.CamFacing.LeftCorner, RoomResize.Instance.CameraFacing);
            var pose = Camera.main.transform.position;
            EngineHost.Drag(front, new Vector2(640, 400), new Vector2(440, 400));
            EngineHost.RunSeconds(1.5f);
            Assert.Equal(RoomResize.CamFacing.LeftCorner, RoomResize.Instance.CameraFacing);
            Near(pose, Camera.main.transform.position);
            Assert.Empty(EngineHost.Exceptions);
        }

        // The wall swatches paint the four walls, the floor swatches the floor.
        [Fact]
        public void WallAndFloorMaterials()
        {
            Load();
            var walls = new[] { RoomResize.Instance.FrontWall, RoomResize.Instance.BackWall, RoomResize.Instance.LeftWall, RoomResize.Instance.RightWall };
            var floor = Field<Renderer>(FloorMaterialManager.Instance, "m_FloorMeshRenderer");
            Assert.All(walls, g => Assert.StartsWith("Wall0", g.GetComponent<Renderer>().sharedMaterial.name));
            Gui.OnWallMaterialTapped(2);
            Assert.All(walls, g => Assert.StartsWith("Wall2", g.GetComponent<Renderer>().sharedMaterial.name));
            Gui.OnWallMaterialTapped(1);
            Assert.All(walls, g => Assert.StartsWith("Wall1", g.GetComponent<Renderer>().sharedMaterial.name));
            Gui.OnFloorMaterialTapped(1);
            Assert.StartsWith("Floor1", floor.sharedMaterial.name);
            Gui.OnFloorMaterialTapped(2);
            Assert.StartsWith("Floor2", floor.sharedMaterial.name);
            Assert.Equal((1, 2), (WallMaterialManager.Instance.CurrentMatIndex, FloorMaterialManager.Instance.CurrentMatIndex));
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}

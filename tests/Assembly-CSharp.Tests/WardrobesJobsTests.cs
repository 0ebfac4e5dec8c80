using System;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // Wardrobes jobs: adding, selecting, sizes, the room, interiors, finishes, door types and options; run from
    // their UI handlers in the scene that examples/Player builds.
    public class WardrobesJobsTests
    {
        static GUIManager Gui { get { return GUIManager.Instance; } }
        static ProductBehaviour[] Products(ProductInfo.ProductFamily family) { return ConfigManager.Instance.GetProductListOfType(family); }
        /// <summary>
        /// Returns the caption only, without the title.
        /// </summary>
        static string Message() { return ((Text)EngineHost.Get(DlgManager.Instance, "m_MsgDlgCaption")).text; }

        static void Load(float widthFt = 12f)
        {
            WardrobesScene.Load();
            EngineHost.RunSeconds(2f);
            // 12 ft is the scene's width. Any other width moves the slider and waits for the room
            // to resize.
            if (widthFt != 12f) { ((Slider)EngineHost.Get(Gui, "m_WidthSlider")).value = widthFt; EngineHost.RunSeconds(1f); }
        }

        /// <summary>
        /// Puts every exception in the failure message.
        /// </summary>
        static void NoExceptions() { Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions)); }

        /// <summary>
        /// Two seconds after each tap let products rebuild and the camera move.
        /// </summary>
        static void Act(Action tap, float seconds = 2f) { tap(); EngineHost.RunSeconds(seconds); }

        // The front wall's products, left to right, as "Family Width".
        static string FrontRow()
        {
            var row = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Front)
                .OrderBy(p => p.transform.localPosition.x).ToArray();
            // Width in mm × 0.0005 is half the width in m; a 1200 spans ±0.6 around its x. Each
            // right edge must meet the next left edge within 0.0005 m.
            for (int i = 0; i + 1 < row.Length; i++)   // side by side, no gap, no overlap
                Assert.Equal(row[i].transform.localPosition.x + row[i].Info.Width * 0.0005f, row[i + 1].transform.localPosition.x - row[i + 1].Info.Width * 0.0005f, 3);
            return string.Join(", ", row.Select(p => p.Info.Family + " " + p.Info.Width));
        }

        static void Tap(ProductBehaviour product) { EngineHost.Tap(product.ProductBtnUITrans.gameObject); EngineHost.RunSeconds(1.5f); }

        // Each Add button adds its family in the largest width that fits, next to the others; study tables and
        // TV units bring their wall units, lofts go on the sections, and a kids wardrobe replaces the wardrobes once
        // the switch is confirmed.
        [Fact]
        public void AddButtonsAddEachFamily()
        {
            // 20 ft is 6.096 m, enough for the 4650 mm of sections this row adds up to.
            Load(20f);
            Act(Gui.AddDresser); Act(Gui.AddBookShelf); Act(Gui.AddStudyTable); Act(Gui.AddTVUnit);
            Assert.Equal("Wardrobe 1200, Dresser 600, Bookshelf 900, Studytable 900, BaseTVUnit 1050", FrontRow());
            Assert.Single(Products(ProductInfo.ProductFamily.StudyWallUnit));
            Assert.Single(Products(ProductInfo.ProductFamily.WallUnit));
            // The study wall unit is parented to its study table.
            Assert.Equal(Products(ProductInfo.ProductFamily.Studytable)[0].transform, Products(ProductInfo.ProductFamily.StudyWallUnit)[0].transform.parent);

            Act(Gui.AddLoft);
            var lofts = Products(ProductInfo.ProductFamily.Loft);
            Assert.Equal(5, lofts.Length);                  // one on each section
            // Each loft takes the width of the section it hangs under.
            Assert.All(lofts, l => Assert.Equal(l.transform.parent.GetComponent<ProductBehaviour>().Info.Width, l.Info.Width));

            Act(Gui.AddKidsWardrobe);
            Assert.Single(Products(ProductInfo.ProductFamily.Wardrobe));    // not before the switch is confirmed
            Act(DlgManager.Instance.OnConfirmDlgPosBtnTapped);
            Assert.Empty(Products(ProductInfo.ProductFamily.Wardrobe));
            Assert.Equal(1200f, Assert.Single(Products(ProductInfo.ProductFamily.KidsWardrobe)).Info.Width);
            NoExceptions();
        }

        // A section on a second wall makes the corner wardrobe; a loft on a wall with no sections hangs from it;
        // lofts on the corner wall bring the corner loft.
        [Fact]
        public void CornerWardrobeAndLofts()
        {
            Load(16f);
            Act(Gui.LeftArrowTapped);
            Act(Gui.AddLoft);
            var hanging = Assert.Single(Products(ProductInfo.ProductFamily.HangingLoft));
            Assert.Equal(ProductInfo.ProductPlacement.Left, hanging.Info.Placement);
            var corner = Assert.Single(Products(ProductInfo.ProductFamily.CornerWardrobe));
            // The corner wardrobe sits exactly at the left corner, and the front wall is then
            // anchored left.
            Assert.Equal(RoomResize.Instance.LeftCorner, corner.transform.position);
            Assert.Single(Products(ProductInfo.ProductFamily.CornerWardrobeLoft));
            Assert.Equal(RoomResize.WallAnchor.Left, RoomResize.Instance.FrontWallAnchor);
            NoExceptions();
        }

        // Refusals: no room left on the wall, and a U-shape (sections on the left wall, adding on the right).
        [Fact]
        public void RefusesWhenNoRoomIsLeftOrForAUShape()
        {
            Load();
            Act(Gui.LeftArrowTapped); Act(Gui.AddDresser);
            Assert.Single(ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Left));
            RoomResize.Instance.CameraFacing = RoomResize.CamFacing.Right;     // the right wall's view, as a corner focus sets it
            Act(Gui.AddBookShelf);
            Assert.Empty(Products(ProductInfo.ProductFamily.Bookshelf));
            Assert.StartsWith("U-Shaped configurations are not possible", Message());

            Act(Gui.RightArrowTapped);                      // the front wall: wardrobe and corner wardrobe, 1.5 m free
            Act(Gui.AddWardrobe);
            Assert.Equal(2, Products(ProductInfo.ProductFamily.Wardrobe).Length);
            Act(Gui.AddTVUnit);
            Assert.Empty(Products(ProductInfo.ProductFamily.BaseTVUnit));
            Assert.Equal("Please remove bottom sections or increase the size of the room to add new bottom sections", Message());
        }

        // A tap on a product's button selects it, opens its panel and its doors; a second tap closes the doors;
        // a tap on the background deselects it.
        [Fact]
        public void TapSelectsAndOpensThenBackgroundDeselects()
        {
            Load();
            var wardrobe = Products(ProductInfo.ProductFamily.Wardrobe)[0];
            var leftDoor = wardrobe.LeftDoorParentObject.transform;
            Tap(wardrobe);
            Assert.Same(wardrobe, InteractionManager.Instance.CurrentSelectedProduct);
            Assert.True(((GameObject)EngineHost.Get(Gui, "m_WardrobeMainPanel")).activeSelf);
            Assert.True(wardrobe.ShowingInteriors);
            // The first tap opens the doors to 120° and the second closes them.
            Assert.Equal(120f, leftDoor.localEulerAngles.y, 1);
            Tap(wardrobe);
            Assert.False(wardrobe.ShowingInteriors);
            Assert.Equal(0f, leftDoor.localEulerAngles.y, 1);
            // Selected again, so that the background tap has a selection to clear.
            Tap(wardrobe);
            Act(Gui.OnBGTapped);
            Assert.Null(InteractionManager.Instance.CurrentSelectedProduct);
            Assert.False(wardrobe.ShowingInteriors);
            Assert.False(((GameObject)EngineHost.Get(Gui, "m_WardrobeMainPanel")).activeSelf);
            NoExceptions();
        }

        static Toggle Toggle(string parentField, string name)
        {
            // A toggle is found by name under a panel held in a private field.
            return ((GameObject)EngineHost.Get(Gui, parentField)).transform.Find(name).GetComponent<Toggle>();
        }

        static string[] Skus() { return ProductManager.Instance.GetCombinedSKUs().Keys.OrderBy(k => k).ToArray(); }

        // The size toggles of the selected wardrobe change its width (and doors), every section's height, and
        // every section's depth; the wall is laid out again. Refusal: a width that no longer fits the room. With nothing
        // selected a width or depth does nothing.
        [Fact]
        public void SizeTogglesResizeTheSelectedProduct()
        {
            Load();
            Act(Gui.AddWardrobe);
            var wardrobes = Products(ProductInfo.ProductFamily.Wardrobe).OrderBy(p => p.transform.localPosition.x).ToArray();
            Tap(wardrobes[0]);
            Act(() => EngineHost.Tap(Toggle("m_SwingingWardrobeWidthParent", "600Mm").gameObject));
            Assert.Equal(600f, wardrobes[0].Info.Width);
            // At 600 mm the wardrobe is single-door, and the next wardrobe shifts so the row stays
            // gapless.
            Assert.False(wardrobes[0].Info.TwoDoor);
            Assert.Equal("Wardrobe 600, Wardrobe 1200", FrontRow());
            Act(() => EngineHost.Tap(Toggle("m_WardrobeHeightParent", "1800Mm").gameObject));
            // Height and depth change every wardrobe, not only the selected one.
            Assert.All(wardrobes, w => Assert.Equal(1800f, w.Info.Height));
            Act(() => EngineHost.Tap(Toggle("m_WardrobeDepthParent", "600Mm").gameObject));
            Assert.All(wardrobes, w => Assert.Equal(600f, w.Info.Depth));
            Assert.Contains(Skus(), k => k.StartsWith("HWDCNCL2"));          // deep drawers take the long channels

            Act(Gui.AddWardrobe); Act(Gui.AddWardrobe);         // 1200 and the 600 that still fits: 3.6 m of 3.66
            Tap(wardrobes[0]);
            Act(() => Gui.OnWidhtBtnTapped(1200f));
            // The refused width leaves 600 and shows the dialog.
            Assert.Equal(600f, wardrobes[0].Info.Width);
            Assert.Equal("Maximum size exceeded", ((Text)EngineHost.Get(DlgManager.Instance, "m_MsgDlgTitle")).text);

            Act(Gui.OnBGTapped);                                // a width or depth with nothing selected changes nothing
            Act(() => Gui.OnWidhtBtnTapped(900f));
            Act(() => Gui.OnDepthBtnTapped(450f));
            Assert.Equal((600f, 600f), (wardrobes[0].Info.Width, wardrobes[0].Info.Depth));
            NoExceptions();
        }

        // The room sliders resize the room (walls and the camera's wall parents); a width smaller than the
        // wardrobes on the wall is refused and the slider goes back.
        [Fact]
        public void RoomSlidersResizeTheRoom()
        {
            Load();
            var width = (Slider)EngineHost.Get(Gui, "m_WidthSlider");
            var length = (Slider)EngineHost.Get(Gui, "m_DepthSlider");
            Act(() => width.value = 15f);
            Act(() => length.value = 11f);
            // 15 ft × 0.3048 + 0.2 = 4.772 m. Each room size carries the extra 0.2 m.
            Assert.Equal(15f * 0.3048f + 0.2f, RoomResize.Instance.RoomWidth, 2);
            Assert.Equal(11f * 0.3048f + 0.2f, RoomResize.Instance.RoomLength, 2);
            Assert.Equal("15ft ", ((Text)EngineHost.Get(Gui, "m_WidthSliderText")).text);
            // 11 ft gives 3.5528 m, so the front wall parent sits at 1.7764 - 0.05 = 1.7264.
            Assert.Equal(RoomResize.Instance.RoomLength * 0.5f - 0.05f, RoomResize.Instance.FrontWallParent.transform.localPosition.z, 3);

            Act(Gui.AddWardrobe); Act(Gui.AddWardrobe);         // 3.6 m of wardrobes
            // 10 ft would be 3.248 m, less than the 3.6 m of wardrobes, so both the width and the
            // slider stay at 15.
            Act(() => width.value = 10f);
            Assert.Equal(15f * 0.3048f + 0.2f, RoomResize.Instance.RoomWidth, 2);
            Assert.Equal(15f, width.value, 2);
            NoExceptions();
        }

        // The interior grid lists the selected wardrobe's interiors; tapping one puts it in and changes its SKUs.
        [Fact]
        public void InteriorGridChangesTheInterior()
        {
            Load();
            var wardrobe = Products(ProductInfo.ProductFamily.Wardrobe)[0];
            Tap(wardrobe);
            var before = Skus();
            Act(Gui.WardorbeInteriorsBtnTapped);
            var grid = ((Transform)EngineHost.Get(ProductManager.Instance, "m_WardrobeInteriorGridElemParent")).GetComponentsInChildren<InteriorGridElement>();
            // Five interiors, with the current one, index 0, switched on.
            Assert.Equal(5, grid.Length);
            Assert.True(grid[0].GetComponent<Toggle>().isOn);
            EngineHost.Tap(grid[3].gameObject);
            EngineHost.RunSeconds(3f);
            Assert.Equal(3, wardrobe.Info.InteriorIndex);
            Assert.True(grid[3].GetComponent<Toggle>().isOn);
            Assert.False(grid[0].GetComponent<Toggle>().isOn);
            // The new interior changes the SKUs on the bill.
            Assert.NotEqual(before, Skus());
            NoExceptions();
        }

        static FinishGridElement Swatch(string family, string finish)
        {
            return ((Transform)EngineHost.Get(FinishManager.Instance, "m_FinishesGridParent")).GetComponentsInChildren<FinishGridElement>()
                .Single(e => e.FinishParentName == family && e.FinishInfo.FinishName == finish);
        }

        // The finishes grid of a wardrobe lists the wardrobe finishes with the current one on; a swatch changes
        // the wardrobe, its wardrobe group, and the mapped finish of a dresser; a Bonneville dresser (study table)
        // takes a second finish from Finishes2.
        [Fact]
        public void SwatchesChangeTheFinishOfTheProductAndItsGroup()
        {
            Load(16f);
            Act(Gui.AddWardrobe); Act(Gui.AddDresser);
            var wardrobes = Products(ProductInfo.ProductFamily.Wardrobe);
            var dresser = Products(ProductInfo.ProductFamily.Dresser)[0];
            Tap(wardrobes[0]);
            Act(Gui.FinishesBtnTapped);
            // Daintree Walnut is the wardrobe's starting finish.
            Assert.True(Swatch("Daintree", "Walnut").GetComponent<Toggle>().isOn);
            EngineHost.Tap(Swatch("Ross", "Champagne").gameObject);
            EngineHost.RunSeconds(3f);
            // All wardrobes take the finish, not only the tapped one.
            Assert.All(wardrobes, w => Assert.Equal("Ross~Champagne", w.Info.Finish));
            Assert.Equal("Ross~Champagne", ConfigManager.Instance.GetCurrentFinish(ProductInfo.ProductFamily.Wardrobe));
            // The dresser takes one of the finishes mapped to the wardrobe's.
            Assert.Contains(dresser.Info.Finish, FinishMapping.Instance.GetFinishList("Ross~Champagne", ProductInfo.ProductFamily.Dresser));

            Tap(wardrobes[0]);
            Act(Gui.FinishesBtnTapped);
            EngineHost.Tap(Swatch("Bonneville", "Silver").gameObject);
            EngineHost.RunSeconds(3f);
            // A study table added after the Bonneville finish starts with it.
            Act(Gui.AddStudyTable);
            var table = Products(ProductInfo.ProductFamily.Studytable)[0];
            Assert.Equal("Bonneville~Silver", table.Info.Finish);
            Tap(table);
            Act(Gui.Finishes2BtnTapped);
            EngineHost.Tap(Swatch("Ross", "Tan").gameObject);
            EngineHost.RunSeconds(3f);
            // Finishes2 sets only Finish2; Finish is left as it was.
            Assert.Equal("Ross~Tan", table.Info.Finish2);
            Assert.Equal("Bonneville~Silver", table.Info.Finish);
            NoExceptions();
        }

        // Sliding doors turn the wall's wardrobes into a pair of sliding wardrobes, which the 6 to 9 ft buttons
        // size; swinging doors turn them back.
        [Fact]
        public void SlidingAndSwingingDoors()
        {
            Load();
            Tap(Products(ProductInfo.ProductFamily.Wardrobe)[0]);
            Act(Gui.OnSlidingDoorBtnTapped);
            // The 1200 wardrobe becomes a pair of 900 sliding wardrobes.
            Assert.Equal("Wardrobe 900, Wardrobe 900", FrontRow());
            Assert.All(Products(ProductInfo.ProductFamily.Wardrobe), w => Assert.Equal(ProductInfo.DoorType.Sliding, w.Info.DoorStyle));
            Tap(Products(ProductInfo.ProductFamily.Wardrobe)[0]);
            // 2400 mm is the pair's total: two 1200s.
            Act(() => EngineHost.Tap(Toggle("m_SlidingWardrobeWidthParent", "2400Mm").gameObject));
            Assert.Equal("Wardrobe 1200, Wardrobe 1200", FrontRow());
            Tap(Products(ProductInfo.ProductFamily.Wardrobe)[0]);
            Act(Gui.OnSwingingDoorBtnTapped);
            Assert.All(Products(ProductInfo.ProductFamily.Wardrobe), w => Assert.Equal(ProductInfo.DoorType.Swinging, w.Info.DoorStyle));
            // Going back to swinging doors keeps the widths.
            Assert.Equal("Wardrobe 1200, Wardrobe 1200", FrontRow());
            NoExceptions();
        }

        // Each wall keeps its own door type: the left wall's wardrobes turned sliding leave the front wall's
        // swinging, and its sliding button still works. The section under a point of a wall with no wardrobes is none.
        [Fact]
        public void EachWallKeepsItsDoorType()
        {
            Load(16f);
            Act(Gui.LeftArrowTapped);
            // A bare wall has no section under it, so the result is null.
            Assert.Null(ConfigManager.Instance.GetSectionUnder(RoomResize.Instance.LeftWall.transform));
            Act(Gui.AddWardrobe);
            var left = Products(ProductInfo.ProductFamily.Wardrobe).Single(w => w.Info.Placement == ProductInfo.ProductPlacement.Left);
            Tap(left);
            Act(Gui.OnSlidingDoorBtnTapped);
            // Only the left wall turned sliding.
            Assert.All(Products(ProductInfo.ProductFamily.Wardrobe), w => Assert.Equal(w.Info.Placement == ProductInfo.ProductPlacement.Left ? ProductInfo.DoorType.Sliding : ProductInfo.DoorType.Swinging, w.Info.DoorStyle));
            Act(Gui.RightArrowTapped);
            Tap(Products(ProductInfo.ProductFamily.Wardrobe).First(w => w.Info.Placement == ProductInfo.ProductPlacement.Front));
            Act(Gui.OnSlidingDoorBtnTapped);
            Assert.All(Products(ProductInfo.ProductFamily.Wardrobe), w => Assert.Equal(ProductInfo.DoorType.Sliding, w.Info.DoorStyle));
            NoExceptions();
        }

        // Handle type, soft-close hinges and channels, and the material change the SKUs of the bill.
        [Fact]
        public void OptionsChangeTheSkus()
        {
            Load();
            Assert.Contains("HWHNNH0000000000", Skus());
            Act(() => Gui.OnHandleSelect(1));
            Assert.Equal(ConfigManager.HandleType.HEB_ARC, ConfigManager.Instance.GlobalHandleType);
            // The toggle is set first and then its update handler called, as the UI would.
            Act(() => { ((Toggle)EngineHost.Get(Gui, "m_HingesToggle")).isOn = true; Gui.UpdateHinges(); });
            Act(() => { ((Toggle)EngineHost.Get(Gui, "m_ChannelsToggle")).isOn = true; Gui.UpdateChannels(); });
            var skus = Skus();
            Assert.Contains("HWHNSH0000000000", skus);
            Assert.Contains(skus, k => k.StartsWith("HWDCSC"));
            // The handle SKU embeds the generated code for HEB_ARC.
            Assert.Contains(skus, k => k.StartsWith("HWHD" + SKUCodeGenerator.Instance.GetCode("HEB_ARC")));
            Assert.Contains(skus, k => k.StartsWith("WRSWCC") && k.Contains("PB"));
            Act(() => Gui.MaterialButtonTapped(0));
            Assert.Equal(ConfigManager.ProductMaterial.Plywood, ConfigManager.Instance.GlobalMaterial);
            // After material 0, the WRSWCC SKUs carry PY where they carried PB.
            Assert.Contains(Skus(), k => k.StartsWith("WRSWCC") && k.Contains("PY"));
            NoExceptions();
        }
    }
}

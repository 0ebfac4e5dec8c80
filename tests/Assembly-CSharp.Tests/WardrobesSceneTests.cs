using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // The Wardrobes scene (GUIManager world), loaded as examples/Player loads it.
    public class WardrobesSceneTests
    {
        // The room is sized from RoomResize's dimensions, the sliders show them in feet, and the default
        // 1200 mm swinging wardrobe stands against the front wall with the default finish.
        [Fact]
        public void StartSizesTheRoomAndCreatesTheDefaultWardrobe()
        {
            WardrobesScene.Load();
            EngineHost.RunSeconds(3f);

            var room = RoomResize.Instance;
            // RoomWidth is the millimetre dimension in metres plus 0.2, so a width of 3600 mm
            // would give 3.8.
            Assert.Equal(WardrobesScene.RoomWidthMm / 1000f + 0.2f, room.RoomWidth, 3);
            Assert.Equal(WardrobesScene.RoomLengthMm / 1000f + 0.2f, room.RoomLength, 3);
            // The sliders hold feet, not metres or millimetres, so 12 and 9 are the width and
            // height as shown to the user.
            Assert.Equal(12f, ((Slider)EngineHost.Get(GUIManager.Instance, "m_WidthSlider")).value, 2);
            Assert.Equal(9f, ((Slider)EngineHost.Get(GUIManager.Instance, "m_HeightSlider")).value, 2);

            var product = Assert.Single(ConfigManager.Instance.GetProductList());
            Assert.Equal(ProductInfo.ProductFamily.Wardrobe, product.Info.Family);
            Assert.Equal(ProductInfo.DoorType.Swinging, product.Info.DoorStyle);
            Assert.Equal(ProductInfo.ProductPlacement.Front, product.Info.Placement);
            Assert.Equal(new[] { 1200f, 2100f, 500f }, new[] { product.Info.Width, product.Info.Height, product.Info.Depth });
            Assert.True(product.Info.TwoDoor);
            Assert.Equal("Daintree~Walnut", product.Info.Finish);
            // The wardrobe sits half the room length less 0.05 from the centre, just inside the
            // front wall; a length of 4.0 gives z = 1.95.
            Assert.Equal(room.RoomLength * 0.5f - 0.05f, product.transform.position.z, 3);
            // Only the one default wardrobe is counted, so the front wall's bottom row is exactly
            // its 1200 mm.
            Assert.Equal(1200f, ConfigManager.Instance.TotalWidthFrontBottom);
            Assert.Empty(EngineHost.Exceptions);
        }

        // The finish strings and unit tables that the jobs rest on: "Family~Finish" built and split, and the
        // nominal feet and inches of the sizes the panels offer (a size not in the table is converted).
        [Fact]
        public void FinishStringsAndUnitTables()
        {
            WardrobesScene.Load();
            var config = ConfigManager.Instance;
            string family = null, name = null;
            config.GetFinishStringSplit(config.CreateFullFinishString("MacKenzie", "Walnut+Champagne"), ref family, ref name);
            Assert.Equal(("MacKenzie", "Walnut+Champagne"), (family, name));
            var info = new ProductInfo(ProductInfo.ProductFamily.Dresser, ProductInfo.ProductPosition.Bottom, ProductInfo.DoorType.Swinging, 600, 2100, false, false, "Ross~Champagne");
            Assert.Equal(("Ross", "Champagne"), (info.FinishFamily, info.FinishOnly));
            // 450 mm is in the table and gives exactly 1.5 ft; 1234 mm is not, so it falls back to
            // division by FtToMmFactor.
            Assert.Equal(1.5f, config.GetEquivalentValueInFeet(450f));
            Assert.Equal(1234f / config.FtToMmFactor, config.GetEquivalentValueInFeet(1234f));
            Assert.Equal(18f, config.GetEquivalentValueInInches(450f));
            // A size missing from the inches table comes back unchanged, so 1234 stays 1234.
            Assert.Equal(1234f, config.GetEquivalentValueInInches(1234f));
        }
    }
}

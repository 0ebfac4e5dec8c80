using System;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // The Modules scene (GuiInteractionManager world), loaded as examples/Player loads it.
    public class ModulesSceneTests
    {
        // FirstLoadedModules creates the default modules, ModuleArranger lays them out side by side into the
        // corner of the front wall (the wall in view at start), and the price text shows their sum.
        [Fact]
        public void DefaultModulesAreLaidOutAndPriced()
        {
            ModulesScene.Load();
            EngineHost.RunSeconds(5f);

            var config = ConfigurationManager.Instance;
            // Sorting by x reads each row left to right, whatever order GetModuleList returns.
            string Ids(string pos, string side) { return string.Join(",", config.GetModuleList(pos, side).OrderBy(m => m.transform.localPosition.x).Select(m => m.Info.Id)); }
            Assert.Equal("Cabinet-3-2-2-V1,KitchenOven,Sink", Ids("Bottom", "Front"));
            Assert.Equal("KitchenTopShelf,Chimney,KitchenTopShelf", Ids("Top", "Front"));
            Assert.Empty(config.GetModuleList(null, "Right"));

            float halfWall = ResizeRoom.Instance.RoomWidth * 0.5f;
            foreach (var pos in new[] { "Bottom", "Top" })
            {
                var row = config.GetModuleList(pos, "Front").OrderBy(m => m.transform.localPosition.x).ToArray();
                for (int i = 0; i + 1 < row.Length; i++)     // each module's right edge is the next one's left edge
                    Assert.Equal(row[i].transform.localPosition.x + row[i].Info.Width * 0.5f, row[i + 1].transform.localPosition.x - row[i + 1].Info.Width * 0.5f, 3);
                // The last module's right edge sits at half the room width, so the row ends flush
                // in the wall's corner.
                Assert.Equal(halfWall, row.Last().transform.localPosition.x + row.Last().Info.Width * 0.5f, 3);
                Assert.Equal(row.Sum(m => m.Info.Width), pos == "Top" ? config.TotalWidthFrontTop : config.TotalWidthFrontBottom, 3);
            }

            var price = (Text)EngineHost.Get(GuiInteractionManager.Instance, "m_PriceText");
            // Both sides go through the same pattern, so the check holds under any culture's group
            // separator.
            Assert.Equal(string.Format("{0:##,##,###}", config.GetModuleList().Sum(m => m.Info.Price)), price.text);
            // Pins the default set's total to 77000.
            Assert.Equal(string.Format("{0:##,##,###}", 77000f), price.text);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}

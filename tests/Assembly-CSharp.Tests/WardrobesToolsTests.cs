using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // The Wardrobes scene's tools: e-mail share, save and load, the SKU report mail, runtime lightmaps, dialogs, help.
    public class WardrobesToolsTests
    {
        /// <summary>
        /// ShownComposers is static and shared by every test, so it is emptied first; otherwise
        /// Single and the counts of 2 and 3 would see other tests' mails.
        /// </summary>
        public WardrobesToolsTests() { Sharing.ShownComposers.Clear(); }

        static string ToastText() { return ((Text)EngineHost.Get(DlgManager.Instance, "m_ToastMsgDlgCaption")).text; }

        // Email share snapshots the front wall (interiors, then exteriors), writes them as Interiors.png and
        // Exteriors.png in the data folder and opens the mail composer with the configuration as HTML body and both
        // images; with a second wall in use (four snapshots, the side wall's merged for iOS) the composer opens too.
        [Fact]
        public void EmailShareComposesTheMailWithTheSnapshots()
        {
            // The store gives the data folder that the snapshots must be written to.
            using (var store = new TestStore(startServer: false))
            {
                WardrobesScene.Load();
                EngineHost.RunSeconds(1f);
                GUIManager.Instance.EmailShareBtnTapped();
                EngineHost.RunSeconds(3f);
                var mail = Assert.Single(Sharing.ShownComposers);
                Assert.Equal(new[] { "wardrobes+android-share@homestead-store.example" }, mail.ToRecipients);
                Assert.Equal("Homestead Wardrobes", mail.Subject);
                Assert.True(mail.IsHTMLBody);
                Assert.Equal(ConfigManager.Instance.GetFullConfig(), mail.Body);
                Assert.Equal(new[] { "Interiors.png", "Exteriors.png" }, mail.Attachments.Select(a => Path.GetFileName(a.Path)));
                foreach (var a in mail.Attachments)
                {
                    Assert.Equal(store.AppData, Path.GetDirectoryName(a.Path));
                    var snap = new Texture2D(2, 2);
                    Assert.True(snap.LoadImage(File.ReadAllBytes(a.Path)));
                    Assert.Equal(1024, snap.width);                 // the 1280-wide screen grab at the share's width
                }

                // a wardrobe on the left wall too, without the corner section that joins them (which has its own two views)
                GUIManager.Instance.LeftArrowTapped();
                GUIManager.Instance.AddWardrobe();
                // The corner section is removed so that only the front and left walls' own views
                // reach the share.
                foreach (var corner in ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe))
                    ProductManager.Instance.DestroyProduct(corner);
                // One frame lets the destroyed corners go before the share counts the walls.
                EngineHost.Frame();
                GUIManager.Instance.EmailShareBtnTapped();
                EngineHost.RunSeconds(5f);
                Assert.Equal(2, Sharing.ShownComposers.Count);
                Assert.Contains("Left Wall", Sharing.ShownComposers[1].Body);
                // Only the attachments carried as in-memory data are counted here.
                Assert.Equal(2, Sharing.ShownComposers[1].Attachments.Count(a => a.Data != null));

                // wardrobes on the right wall alone (the room faced right, as RoomResize allows): its two views
                foreach (var p in ConfigManager.Instance.GetProductList()) ProductManager.Instance.DestroyProduct(p);
                // The facing is set before the wardrobe is added, so the new wardrobe goes on the
                // right wall and not on the front one.
                RoomResize.Instance.CameraFacing = RoomResize.CamFacing.Right;
                GUIManager.Instance.AddWardrobe();
                EngineHost.Frame();
                // A front width of zero shows that the share has no front wall to snapshot, only
                // the right one.
                Assert.True(ConfigManager.Instance.TotalWidthRightBottom > 0f && ConfigManager.Instance.TotalWidthFront == 0f);
                GUIManager.Instance.EmailShareBtnTapped();
                EngineHost.RunSeconds(5f);
                Assert.Equal(3, Sharing.ShownComposers.Count);
                // The right wall alone gives exactly its two views.
                Assert.Equal(2, Sharing.ShownComposers[2].Attachments.Count);
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        // Refusal: an empty room is not shared: a toast asks for a section; no snapshot, no mail.
        [Fact]
        public void EmptyRoomIsNotShared()
        {
            using (var store = new TestStore(startServer: false))
            {
                WardrobesScene.Load();
                EngineHost.RunSeconds(1f);
                foreach (var p in ConfigManager.Instance.GetProductList()) ProductManager.Instance.DestroyProduct(p);
                GUIManager.Instance.EmailShareBtnTapped();
                EngineHost.RunSeconds(4f);
                Assert.Equal("Please add a section first to share wardrobes", ToastText());
                Assert.Empty(Sharing.ShownComposers);
                // No PNG in the data folder shows that the refusal comes before any snapshot is
                // taken.
                Assert.Empty(Directory.GetFiles(store.AppData, "*.png"));
            }
        }

        static LoadElementUI[] Rows(GameObject panel)
        {
            // Rows from an earlier listing can remain as inactive children, so only the active
            // ones count.
            EngineHost.Frame();                                     // the rows of the last listing are gone
            return panel.GetComponentsInChildren<LoadElementUI>().Where(r => r.gameObject.activeSelf).ToArray();
        }
        static string RowName(LoadElementUI row) { return ((Text)EngineHost.Get(row, "m_LoadName")).text; }
        static void TapRow(LoadElementUI row, string button) { EngineHost.Tap(row.transform.Find(button).gameObject); }

        // Save writes the room as JSON under savegames/ (the front and left walls' products, the floor and wall,
        // the room width); Load lists the saves newest first, each row with its name and its thumbnail if there is one;
        // a row's Delete removes the save and its thumbnail and lists the rest; Clear removes them all. (A row's Load
        // reads the save, then rebuilds the Modules scene's room, which this scene does not hold.)
        [Fact]
        public void SaveListLoadDeleteAndClearConfigurations()
        {
            using (var store = new TestStore(startServer: false))
            {
                WardrobesScene.Load();
                EngineHost.RunSeconds(1f);
                var saves = UsSaveGameManager.Instance;
                GUIManager.Instance.OnFloorMaterialTapped(1);
                GUIManager.Instance.OnWallMaterialTapped(2);
                saves.SaveGame();
                var folder = Path.Combine(store.AppData, "savegames");
                var file = Assert.Single(Directory.GetFiles(folder));
                // The file holds exactly ConfigJSON, so what is kept in memory and what is written
                // never differ.
                Assert.Equal(saves.ConfigJSON, File.ReadAllText(file));
                var json = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
                var front = Assert.Single(json.GetProperty("FrontModuleIdList").EnumerateArray().ToArray());
                Assert.Equal("Wardrobe", front.GetProperty("Type").GetString());
                Assert.Equal((1200f, 2100f, "Daintree~Walnut"), (front.GetProperty("Width").GetSingle(), front.GetProperty("Height").GetSingle(), front.GetProperty("Finish").GetString()));
                Assert.Empty(json.GetProperty("LeftModuleIdList").EnumerateArray());
                Assert.Equal((1, 2), (json.GetProperty("FloorMatIndex").GetInt32(), json.GetProperty("WallMatIndex").GetInt32()));
                // The room width is saved as RoomResize holds it, in metres, not the millimetre
                // dimension.
                Assert.Equal(RoomResize.Instance.RoomWidth, json.GetProperty("RoomWidth").GetSingle());

                // an earlier save, with its thumbnail
                var earlier = Path.Combine(folder, "Earlier.txt");
                // Empty lists and a width are enough for a save to be listed.
                File.WriteAllText(earlier, "{\"FrontModuleIdList\":[],\"LeftModuleIdList\":[],\"RoomWidth\":3.2}");
                // Dating the file a day back makes newest-first ordering put it second.
                File.SetLastWriteTime(earlier, DateTime.Now.AddDays(-1));
                // The thumbnail shares the save's name with .png; its width of 8 identifies it in
                // the row.
                File.WriteAllBytes(Path.Combine(folder, "Earlier.png"), new Texture2D(8, 6).EncodeToPNG());
                saves.LoadGame();
                var panel = (GameObject)EngineHost.Get(saves, "m_LoadGamePanel");
                Assert.True(panel.activeSelf);
                var rows = Rows(panel);
                Assert.Equal(new[] { Path.GetFileNameWithoutExtension(file), "Earlier" }, rows.Select(RowName));
                // The fresh save has no thumbnail, so its row shows no texture rather than another
                // save's.
                Assert.Null(((RawImage)EngineHost.Get(rows[0], "m_LoadThumbnail")).texture);
                Assert.Equal(8, ((RawImage)EngineHost.Get(rows[1], "m_LoadThumbnail")).texture.width);

                // The listing is rebuilt before the delete taps, so row 1 is Earlier.
                saves.LoadGame();
                TapRow(Rows(panel)[1], "DelBtn");
                // Deleting Earlier removes both Earlier.txt and Earlier.png, leaving only the
                // fresh save.
                Assert.Equal(new[] { file }, Directory.GetFiles(folder));
                Assert.Equal(new[] { Path.GetFileNameWithoutExtension(file) }, Rows(panel).Select(RowName));
                TapRow(Rows(panel)[0], "DelBtn");
                Assert.Empty(Directory.GetFiles(folder));
                // Deleting the last save closes the panel instead of showing an empty list.
                Assert.False(panel.activeSelf);

                saves.SaveGame();
                saves.ClearAll();
                // ClearAll removes the folder itself, not just the files in it.
                Assert.False(Directory.Exists(folder));
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        // Refusals: with no saves (no folder, or an empty one) Load says so and lists nothing; a save that is gone
        // is neither loaded nor deleted.
        [Fact]
        public void NoSavesOrAMissingSaveAreRefused()
        {
            using (var store = new TestStore(startServer: false))
            {
                WardrobesScene.Load();
                EngineHost.RunSeconds(1f);
                var saves = UsSaveGameManager.Instance;
                var dialogs = DialogManager.Instance;
                string Message() { return ((Text)EngineHost.Get(dialogs, "m_MsgDlgCaption")).text; }
                saves.LoadGame();
                // With no savegames folder at all, Load gives the same message as with an empty
                // one.
                Assert.Equal("No Saved config found.", Message());
                dialogs.MsgOkTapped();
                Directory.CreateDirectory(Path.Combine(store.AppData, "savegames"));
                saves.LoadGame();
                Assert.Equal("No Saved config found.", Message());
                Assert.True(((GameObject)EngineHost.Get(dialogs, "m_MsgDlg")).activeSelf);
                Assert.False(((GameObject)EngineHost.Get(saves, "m_LoadGamePanel")).activeSelf);
                dialogs.MsgOkTapped();
                // "Gone" has no file, so Load shows the load error and nothing is read.
                saves.LoadTapped("Gone");
                Assert.Equal("Something went wrong while loading the saved config", Message());
                dialogs.MsgOkTapped();
                saves.DelBtnTapped("Gone");
                // Delete of a missing save shows the same loading message, and ConfigJSON stays
                // unset.
                Assert.Equal("Something went wrong while loading the saved config", Message());
                Assert.Null(saves.ConfigJSON);
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        // The SKU report mail (no attachments) holds the configuration, the bill, and each product's SKUs with the
        // shop's price, quantity and running total, then the filler SKU.
        [Fact]
        public void SkuReportMailListsEveryPricedSku()
        {
            using (var store = new TestStore())
            {
                WardrobesScene.Load();
                EngineHost.RunSeconds(4f);
                UnityEngine.Object.FindObjectOfType<SkuLogging>().ShowSKUs();

                var mail = Assert.Single(Sharing.ShownComposers);
                Assert.Equal(new[] { "sku.reports@wardrobe-planner.example" }, mail.ToRecipients);
                Assert.Equal("Homestead Wardrobes SKU dump", mail.Subject);
                Assert.True(mail.IsHTMLBody && mail.m_NoAttachments);
                Assert.Empty(mail.Attachments);
                // The body opens with the full configuration, quoted and in italics, before the
                // bill.
                Assert.StartsWith("<b>For Config </b><br><br><i>\"" + ConfigManager.Instance.GetFullConfig() + "\"</i>", mail.Body);
                Assert.Contains(UsPriceCalculator.Instance.PriceSumStr, mail.Body);

                var products = ConfigManager.Instance.GetProductList();
                var wardrobe = products.First(p => p.Info.Family == ProductInfo.ProductFamily.Wardrobe);
                // Expected order: every product's SKUs in product-list order, then the wardrobe's
                // filler SKU once with quantity 1.
                var expected = products.SelectMany(p => p.GetComponent<SKUInfo>().SKUList.Select(s => (s.Key, s.Value)))
                    .Append((wardrobe.SkuInfo.GetFillerSKU(wardrobe.Info), 1)).ToArray();
                // The space before the colon in "Total Price" is optional, so both spellings
                // match.
                var lines = Regex.Matches(mail.Body, @"SKU : ([^,]+), Price : ([\d.]+), Quantity : (\d+), Total Price ?: ([\d.]+)<br>").Cast<Match>().ToArray();
                Assert.Equal(expected, lines.Select(m => (m.Groups[1].Value, int.Parse(m.Groups[3].Value))));
                float total = 0f;
                foreach (var m in lines)
                {
                    float price = store.Price(m.Groups[1].Value);
                    Assert.True(price > 0f, m.Groups[1].Value);
                    Assert.Equal(price, float.Parse(m.Groups[2].Value), 2);
                    total += price * int.Parse(m.Groups[3].Value);
                    // The running total is checked to whole units only; prices 10.5 × 2 then 3 × 1
                    // give 21 then 24.
                    Assert.Equal(total, float.Parse(m.Groups[4].Value), 0);
                }
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        // A baked lightmap-info prefab as the art holds it under Resources/LMPrefabs/<family>: renderer path, lightmap
        // (-1: none), offset; with no renderers, one that the art lacks.
        static void Baked(string family, string name, params (string path, int index, Vector4 scaleOffset)[] renderers)
        {
            var info = SceneBuilder.Prefab(name + "_saved_LMInfo", g => g.AddComponent<LmInfoComp>()).GetComponent<LmInfoComp>();
            foreach (var r in renderers)
                info.SavedLmInfoList.Add(new LmInfoComp.SavedLmInfo { NameInHierarchy = r.path, LightmapIndex = r.index, LightmapScaleOffset = r.scaleOffset });
            // With no renderers the prefab is registered as null, so looking it up finds nothing,
            // as when the art lacks it.
            EngineHost.ResourceAssets["LMPrefabs/" + family + "/" + name + "_saved_LMInfo"] = renderers.Length > 0 ? info : null;
        }

        // A product built gets its lightmaps appended after the room's (exterior, then interior), their slots kept
        // in LMInfoOffsetIndex_Ext / LMInfoOffsetIndex, and its baked info copied onto the model and applied at those
        // slots (a renderer baked without a lightmap keeps none); a resize loads the new size's lightmaps into the same
        // slots and applies its info; deleting the product empties its slots. A size whose exterior info the art lacks
        // still gets its interior's: a wardrobe, a dresser, a TV unit (which then gets its wall unit).
        [Fact]
        public void RuntimeLightmapsFollowBuildResizeAndDelete()
        {
            WardrobesScene.Load();
            // Three distinct scale-offsets let each check tell which baked entry was applied to
            // which renderer.
            Vector4 a = new Vector4(0.5f, 0.5f, 0f, 0f), b = new Vector4(0.5f, 0.5f, 0.5f, 0f), c = new Vector4(0.25f, 0.25f, 0f, 0.5f);
            // An _0 info's entry with an empty path is applied to m_Interior at the interior slot.
            Baked("Wardrobe", "1200W-2100H-500D_0", ("", 0, a));
            Baked("Wardrobe", "1200W-2100H-500D", ("WardrobeShell(Clone)", 0, b), ("LeftDoorParent/WardrobeLeftDoor(Clone)", 0, c),
                  ("RightDoorParent/WardrobeRightDoor(Clone)", -1, Vector4.zero));
            Baked("Wardrobe", "1200W-1950H-500D_0", ("", 0, c));
            Baked("Wardrobe", "1200W-1950H-500D", ("WardrobeShell(Clone)", 0, a));
            Baked("Wardrobe", "1200W-1800H-500D_0", ("", 0, b));
            // This size's exterior info is registered with no renderers, so it counts as missing;
            // its interior must still be applied.
            Baked("Wardrobe", "1200W-1800H-500D");
            Baked("Dresser", "600W-1800H-500D_0", ("", 0, a));
            // The dresser and TV unit have no exterior info, so only their interiors are checked.
            Baked("Dresser", "600W-1800H-500D_Ext0");
            Baked("BaseTVUnit", "1050W-600H-500D_0", ("", 0, c));
            Baked("BaseTVUnit", "1050W-600H-500D_Ext0");
            EngineHost.RunSeconds(1f);
            var product = Assert.Single(ConfigManager.Instance.GetProductList());
            Renderer R(string field) { return ((GameObject)EngineHost.Get(product, field)).GetComponent<Renderer>(); }
            string[] Slots() { return LightmapSettings.lightmaps.Select(l => l.lightmapFar == null ? null : l.lightmapFar.name).ToArray(); }

            // Slot 0 is the room's own lightmap; the product appends its exterior at 1, then its
            // interior at 2.
            Assert.Equal((2, 1), (product.LMInfoOffsetIndex, product.LMInfoOffsetIndex_Ext));
            Assert.Equal(new[] { "Lightmap-0_comp_light", "1200W-2100H-500D", "1200W-2100H-500D_0" }, Slots());
            Assert.Equal((2, a), (R("m_Interior").lightmapIndex, R("m_Interior").lightmapScaleOffset));
            Assert.Equal((1, b), (R("m_Shell").lightmapIndex, R("m_Shell").lightmapScaleOffset));
            Assert.Equal((1, c), (R("m_LeftDoor").lightmapIndex, R("m_LeftDoor").lightmapScaleOffset));
            // A renderer baked with lightmap -1 keeps none, instead of taking the product's slot.
            Assert.Equal(-1, R("m_RightDoor").lightmapIndex);

            GUIManager.Instance.OnHeightBtnTapped(1950f);
            EngineHost.Frame();
            // A resize reloads slots 1 and 2 in place, so the product's offsets stay valid and no
            // slots are added.
            Assert.Equal(new[] { "Lightmap-0_comp_light", "1200W-1950H-500D", "1200W-1950H-500D_0" }, Slots());
            Assert.Equal((2, c), (R("m_Interior").lightmapIndex, R("m_Interior").lightmapScaleOffset));
            Assert.Equal((1, a), (R("m_Shell").lightmapIndex, R("m_Shell").lightmapScaleOffset));
            GUIManager.Instance.OnHeightBtnTapped(1800f);
            EngineHost.Frame();
            Assert.Equal((2, b), (R("m_Interior").lightmapIndex, R("m_Interior").lightmapScaleOffset));

            ProductManager.Instance.DestroyProduct(product);
            EngineHost.Frame();
            // Deletion empties the slots but keeps them, so slot 0 and the indices of later
            // products do not shift.
            Assert.Equal(new[] { "Lightmap-0_comp_light", null, null }, Slots());

            GUIManager.Instance.AddDresser();
            GUIManager.Instance.AddTVUnit();
            EngineHost.RunSeconds(2f);
            var dresser = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Dresser).Single();
            var tv = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.BaseTVUnit).Single();
            Renderer Interior(ProductBehaviour p) { return ((GameObject)EngineHost.Get(p, "m_Interior")).GetComponent<Renderer>(); }
            // Each product's interior uses its own offset index, not the slot the deleted wardrobe
            // had.
            Assert.Equal((dresser.LMInfoOffsetIndex, a), (Interior(dresser).lightmapIndex, Interior(dresser).lightmapScaleOffset));
            Assert.Equal((tv.LMInfoOffsetIndex, c), (Interior(tv).lightmapIndex, Interior(tv).lightmapScaleOffset));
            // A TV unit without exterior info still gets its wall unit model.
            Assert.NotNull(tv.WallUnitModelObj);
            Assert.Empty(EngineHost.Exceptions);
        }

        // The welcome toast at start, hidden after a second; a message with its OK callback; a confirm dialog,
        // refused then accepted; the input blocker while each is open; a dialog opened by a callback stays open; Esc shows
        // the exit dialog, No closes it, Yes quits.
        [Fact]
        public void DialogsToastMessageConfirmAndExit()
        {
            WardrobesScene.Load();
            EngineHost.Frame();
            var dlg = DlgManager.Instance;
            bool Shown(string field) { return ((GameObject)EngineHost.Get(dlg, field)).activeSelf; }
            string Label(string field) { return ((Text)EngineHost.Get(dlg, field)).text; }
            Assert.Equal("Welcome to Cedarline Interiors", ToastText());
            Assert.True(Shown("m_ToastMsgDlg"));
            // The toast is animated by exactly one "trigger", fired once at start.
            Assert.Equal(new[] { "trigger" }, ((GameObject)EngineHost.Get(dlg, "m_ToastMsgDlg")).GetComponent<Animator>().Triggers);
            Assert.False(Shown("m_MsgDlg") || Shown("m_CnfDialog") || Shown("m_ExitDlg") || Shown("m_InteractionBlocker"));
            // Just over the one second after which the toast hides.
            EngineHost.RunSeconds(1.1f);
            Assert.False(Shown("m_ToastMsgDlg"));

            int calls = 0;
            dlg.ShowMessage("Saved", "Config saved", () => calls++);
            Assert.Equal(("Saved", "Config saved"), (Label("m_MsgDlgTitle"), Label("m_MsgDlgCaption")));
            Assert.True(Shown("m_MsgDlg") && Shown("m_InteractionBlocker"));
            dlg.MsgOkTapped();
            // The OK callback runs exactly once.
            Assert.Equal(1, calls);
            Assert.False(Shown("m_MsgDlg") || Shown("m_InteractionBlocker"));

            dlg.ShowConfirmDialog("Confirm", "Remove all?", "YES", "NO", () => calls++);
            Assert.Equal(new[] { "Confirm", "Remove all?", "YES", "NO" }, new[] { "m_CnfDlgTitle", "m_CnfDlgmessage", "m_CnfDlgPosBtnLabel", "m_CnfDlgNegBtnLabel" }.Select(Label));
            Assert.True(Shown("m_CnfDialog") && Shown("m_InteractionBlocker"));
            EngineHost.Tap(((Button)EngineHost.Get(dlg, "m_CnfDlgNegBtn")).gameObject);
            // The negative button closes the dialog without running the callback, so calls stays 1
            // until the positive tap.
            Assert.False(Shown("m_CnfDialog") || Shown("m_InteractionBlocker"));
            dlg.ShowConfirmDialog("Confirm", "Remove all?", "YES", "NO", () => calls++);
            EngineHost.Tap(((Button)EngineHost.Get(dlg, "m_CnfDlgPosBtn")).gameObject);
            Assert.Equal(2, calls);
            Assert.False(Shown("m_CnfDialog") || Shown("m_InteractionBlocker"));

            // a callback that opens the next dialog: it stays open over the blocker
            dlg.ShowMessage("Saved", "Config saved", () => dlg.ShowMessage("Info", "Hit submit"));
            dlg.MsgOkTapped();
            // Closing the first message must not hide the one its callback opened, nor drop the
            // blocker under it.
            Assert.Equal("Hit submit", Label("m_MsgDlgCaption"));
            Assert.True(Shown("m_MsgDlg") && Shown("m_InteractionBlocker"));
            dlg.MsgOkTapped();
            // The inner confirm has no callback, so tapping No on it closes everything.
            dlg.ShowConfirmDialog("Confirm", "Remove all?", "YES", "NO", () => dlg.ShowConfirmDialog("Confirm", "Really?", "YES", "NO"));
            EngineHost.Tap(((Button)EngineHost.Get(dlg, "m_CnfDlgPosBtn")).gameObject);
            Assert.Equal("Really?", Label("m_CnfDlgmessage"));
            Assert.True(Shown("m_CnfDialog") && Shown("m_InteractionBlocker"));
            EngineHost.Tap(((Button)EngineHost.Get(dlg, "m_CnfDlgNegBtn")).gameObject);
            Assert.False(Shown("m_MsgDlg") || Shown("m_CnfDialog") || Shown("m_InteractionBlocker"));

            EngineHost.PressKey(KeyCode.Escape);
            EngineHost.Frame();
            Assert.True(Shown("m_ExitDlg") && Shown("m_InteractionBlocker"));
            GUIManager.Instance.OnExitNegBtnTapped();
            // No closes the exit dialog and the blocker without quitting.
            Assert.False(Shown("m_ExitDlg") || Shown("m_InteractionBlocker") || EngineHost.QuitCalled);
            EngineHost.PressKey(KeyCode.Escape);
            EngineHost.Frame();
            GUIManager.Instance.OnExitPosBtnTapped();
            Assert.True(EngineHost.QuitCalled);
            Assert.Empty(EngineHost.Exceptions);
        }

        // Help shows the help panel, once (a second tap while it is shown sends nothing); Hide hides it, once.
        [Fact]
        public void HelpPanelShowsAndHides()
        {
            WardrobesScene.Load();
            EngineHost.Frame();
            var help = (Animator)EngineHost.Get(GUIManager.Instance, "m_HelpAnimator");
            GUIManager.Instance.HelpBtnTapped();
            // A second tap while shown sends no trigger; the trigger list holds one "show" and one
            // "hide".
            GUIManager.Instance.HelpBtnTapped();
            Assert.Equal("Displayed", help.CurrentState);
            GUIManager.Instance.HideHelpPanel();
            GUIManager.Instance.HideHelpPanel();
            Assert.Equal("Hidden", help.CurrentState);
            Assert.Equal(new[] { "show", "hide" }, help.Triggers);
        }
    }
}

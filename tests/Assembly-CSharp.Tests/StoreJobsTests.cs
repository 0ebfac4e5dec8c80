using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // The jobs that talk to the shop's API, the render farm and the mailer (the server stand-in).
    public class StoreJobsTests
    {
        /// <summary>
        /// The toast caption is a private field, read through EngineHost.Get.
        /// </summary>
        static string ToastText() { return ((Text)EngineHost.Get(DlgManager.Instance, "m_ToastMsgDlgCaption")).text; }

        // The bill behind the price label: every line of UsPriceCalculator's sum priced from the server's list.
        static float CheckedBill(TestStore store)
        {
            // One match per bill line, e.g. "SKU : X, Price : 1500, Quantity : 2". An empty match
            // list fails the test instead of giving a zero bill.
            var lines = Regex.Matches(UsPriceCalculator.Instance.PriceSumStr, @"SKU : (\S+), Price : ([\d.]+), Quantity : (\d+)");
            Assert.NotEmpty(lines);
            foreach (Match m in lines) Assert.Equal(store.Price(m.Groups[1].Value), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
            // The bill is the sum of price times quantity, e.g. 1500 x 2 + 300 x 1 = 3300.
            return lines.Cast<Match>().Sum(m => float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) * int.Parse(m.Groups[3].Value));
        }

        // The price list comes from the server at start; the label shows the priced bill, and the
        // soft-close options (hinges, then channels) raise the bill and the label.
        [Fact]
        public void PriceLabelShowsTheBillPricedFromTheServer()
        {
            using (var store = new TestStore())
            {
                WardrobesScene.Load();
                EngineHost.RunSeconds(4f);
                float total = CheckedBill(store);
                Assert.True(total > 0f);
                // Precision 1 compares the two totals rounded to one decimal place.
                Assert.Equal(total, UsPriceCalculator.Instance.TotalPrice, 1);
                // The format has no decimal places, so 12345.6 is shown as 12,346; group
                // separators come from the current culture.
                Assert.Equal(string.Format("Rs. {0:##,##,###}", total), WardrobesScene.PriceLabel().text);

                // Hinges come before channels, and the total carries over, so the channels bill
                // must also exceed the bill that already has hinges.
                foreach (var (toggle, update) in new (string, System.Action)[] { ("m_HingesToggle", GUIManager.Instance.UpdateHinges), ("m_ChannelsToggle", GUIManager.Instance.UpdateChannels) })
                {
                    ((Toggle)EngineHost.Get(GUIManager.Instance, toggle)).isOn = true;
                    // After setting the toggle, the update is called directly.
                    update();
                    EngineHost.RunSeconds(3f);
                    float softClose = CheckedBill(store);
                    // The toggle's name is the failure message, so it shows which option did not
                    // raise the bill.
                    Assert.True(softClose > total, toggle);
                    Assert.Equal(string.Format("Rs. {0:##,##,###}", softClose), WardrobesScene.PriceLabel().text);
                    total = softClose;
                }

                // a kids wardrobe of one door is billed from the one-door parts: one shutter, one knob
                GUIManager.Instance.AddKidsWardrobe();
                // Adding the kids wardrobe asks for confirmation first.
                DlgManager.Instance.OnConfirmDlgPosBtnTapped();
                EngineHost.RunSeconds(2f);
                // Single also fails if there is not exactly one kids wardrobe.
                var kids = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.KidsWardrobe).Single();
                EngineHost.Tap((GameObject)EngineHost.Get(kids, "m_ProductBtnUI"));
                EngineHost.RunSeconds(1.5f);
                // At 600 the wardrobe must be one-door, as the next assertion checks.
                GUIManager.Instance.OnWidhtBtnTapped(600f);
                EngineHost.RunSeconds(3f);
                Assert.False(kids.Info.TwoDoor);
                var bill = ProductManager.Instance.GetCombinedSKUs();
                // Quantities are summed over every WRSWDO SKU, so the shutter may be any variant,
                // but there must be exactly one in total.
                Assert.Equal(1, bill.Where(b => b.Key.StartsWith("WRSWDO")).Sum(b => b.Value));
                Assert.Equal(1, bill["HWKN000000000000"]);
                Assert.Equal(string.Format("Rs. {0:##,##,###}", CheckedBill(store)), WardrobesScene.PriceLabel().text);
                // An exception raised during any of the frames above fails the test here.
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        // With the shop not reachable at start, and then without its price list, the app keeps asking, and
        // prices the room as soon as the shop answers.
        [Fact]
        public void PriceListIsFetchedOnceTheShopAnswers()
        {
            using (var store = new TestStore(startServer: false))
            {
                WardrobesScene.Load();
                EngineHost.RunSeconds(3f);
                // Without a price list the label has no amount after the prefix.
                Assert.Equal("Rs. ", WardrobesScene.PriceLabel().text);
                // The shop folder sits beside the app folder in the test's temporary root.
                var shop = Directory.CreateDirectory(Path.Combine(store.AppData, "..", "shop")).FullName;
                File.Copy(Path.Combine(Path.GetDirectoryName(store.PriceFile), "client_configuration.json"), Path.Combine(shop, "client_configuration.json"));
                // The price path does not exist yet, so registration (client_configuration.json)
                // works but the price list request fails.
                using (store.StartServer(Path.Combine(shop, "prices.csv")))
                {
                    EngineHost.RunSeconds(10f);                 // registered, but the price list request fails
                    Assert.Equal("Rs. ", WardrobesScene.PriceLabel().text);
                    // The file appears while the server runs, so a later retry by the app finds it
                    // within the next 10 seconds.
                    File.Copy(store.PriceFile, Path.Combine(shop, "prices.csv"));
                    EngineHost.RunSeconds(10f);
                    Assert.Equal(string.Format("Rs. {0:##,##,###}", CheckedBill(store)), WardrobesScene.PriceLabel().text);
                }
            }
        }

        // Order now posts the room's SKUs as a new order, uploads the configuration manifest to the render farm
        // and opens the checkout page in the web view; a second room is added to the same order as a line item and
        // the cart is shown; clearing the cart forgets the order; closing hides the web view.
        [Fact]
        public void OrderNowCreatesTheOrderUploadsTheManifestAndChecksOut()
        {
            using (var store = new TestStore())
            {
                WardrobesScene.Load();
                EngineHost.RunSeconds(11f);                          // the web view is made 10 s after start
                var skus = ProductManager.Instance.GetCombinedSKUs();
                GUIManager.Instance.OrderNowBtnTapped();
                EngineHost.RunSeconds(2f);

                var order = OrderPlacingManager.Instance;
                // Order files are named with an R prefix; the first one must carry the number the
                // manager holds.
                Assert.Contains("\"number\":\"" + order.OrderNumber + "\"", File.ReadAllText(store.Files("orders", "R*.json").First()));
                // After the first Order now there is exactly one line-items file.
                var firstRoom = File.ReadAllText(store.Files("orders", "*.json").Single(f => f.Contains("line_items")));
                foreach (var sku in skus.Keys) Assert.Contains("\"" + sku + "\"", firstRoom);
                // The .form.json files record the upload's form, so they are skipped to reach the
                // manifest itself.
                var manifest = File.ReadAllText(store.Files("manifests", "*.json").First(f => !f.EndsWith(".form.json")));
                Assert.Contains("\"Family\"", manifest);
                var web = (UniWebView)EngineHost.Get(order, "_webView");
                // The checkout URL carries both the order token and the order number.
                Assert.Contains(web.LoadedUrls, u => u.Contains("/webcheckout/registration_page?order_token=" + order.OrderTokenString + "&order_number=" + order.OrderNumber));
                Assert.True(web.Visible);

                GUIManager.Instance.NewRoomButtonTapped();
                Assert.Equal("Room 2", ((Text)EngineHost.Get(GUIManager.Instance, "m_RoomNumberText")).text);
                GUIManager.Instance.OrderNowBtnTapped();
                EngineHost.RunSeconds(2f);
                var lineItems = store.Files("orders", "*.json").Where(f => f.Contains("line_items")).ToArray();
                // The second Order now adds a line item to the same order, giving two line-items
                // files in all.
                Assert.Equal(2, lineItems.Length);
                Assert.Contains("Room 2", File.ReadAllText(lineItems.Last()));
                Assert.EndsWith("/cart", web.LoadedUrls.Last());
                Assert.Contains("Room 2", web.PageText);               // the cart of this order, known by its cookies

                GUIManager.Instance.ClearCookiesBtnTapped();
                // Clearing the cart asks for confirmation before the order is forgotten.
                DlgManager.Instance.OnConfirmDlgPosBtnTapped();
                Assert.True(string.IsNullOrEmpty(order.OrderNumber));
                web.Load("https://www.welnenia.example/cart");           // the cart, opened again
                Assert.Contains("Your cart is empty", web.PageText);
                GUIManager.Instance.CloseUniWebView();
                Assert.False(web.Visible);
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        // Order now before the shop has given the app its access token (the shop out of reach): no order, the
        // blocker goes and the user is told.
        [Fact]
        public void OrderNowWithoutTheAccessTokenSaysSo()
        {
            using (var store = new TestStore(startServer: false))
            {
                WardrobesScene.Load();
                EngineHost.RunSeconds(1f);
                GUIManager.Instance.OrderNowBtnTapped();
                EngineHost.RunSeconds(1f);
                var order = OrderPlacingManager.Instance;
                // A failed order must not leave the checkout flagged or the screen blocked.
                Assert.False(order.CheckoutInProgress);
                Assert.False(((GameObject)EngineHost.Get(order, "m_InteractionBlocker")).activeSelf);
                Assert.Equal("Failed to create new order", ToastText());
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        // The order's images (UploadImage) go up as three uploads of one image and one type each (composite,
        // interiors, exteriors), then the checkout opens; it opens too when the composite's upload fails.
        [Fact]
        public void OrderImagesUploadOneEachThenCheckOut()
        {
            using (var store = new TestStore())
            {
                WardrobesScene.Load();
                EngineHost.RunSeconds(11f);
                GUIManager.Instance.OrderNowBtnTapped();
                EngineHost.RunSeconds(2f);
                var order = OrderPlacingManager.Instance;
                var web = (UniWebView)EngineHost.Get(order, "_webView");
                // The line item's id is the number in its file name.
                int lineItem = int.Parse(Path.GetFileNameWithoutExtension(store.Files("orders", "*.json").Single(f => f.Contains("line_items"))));
                // Loads are counted here, so only pages opened by this upload run are checked.
                int loads = web.LoadedUrls.Count;
                order.StartCoroutine(order.UploadImage(lineItem));
                EngineHost.RunSeconds(6f);
                var uploads = store.Files("uploads", "*.form.json").Select(f => JsonNode.Parse(File.ReadAllText(f))).ToArray();
                // Each upload's type field holds exactly one value, in this order.
                Assert.Equal(new[] { "Composite", "Interior", "Exterior" }, uploads.Select(u => string.Join(",", u["fields"]["type"].AsArray())));
                Assert.All(uploads, u => Assert.Single(u["files"].AsArray()));
                Assert.Contains(web.LoadedUrls.Skip(loads), u => u.Contains("/webcheckout/registration_page"));

                // The first round stored 1.png to 3.png, so number 4, the second round's
                // composite, is the upload that fails.
                Directory.CreateDirectory(Path.Combine(store.Data, "uploads", "4.png"));   // the server can't store the next upload
                loads = web.LoadedUrls.Count;
                order.StartCoroutine(order.UploadImage(lineItem));
                EngineHost.RunSeconds(6f);
                // Three forms come from the first round and two from the second.
                Assert.Equal(5, store.Files("uploads", "*.form.json").Length);
                Assert.Contains(web.LoadedUrls.Skip(loads), u => u.Contains("/webcheckout/registration_page"));
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        // Reach us takes the snapshots (interiors and exteriors of the walls in use), shows the contact form, and
        // sends the configuration and the images to the mailer. Refusals: an invalid e-mail address (nothing is
        // sent), an empty room (no form).
        [Fact]
        public void ReachUsMailsTheConfigurationWithItsSnapshots()
        {
            using (var store = new TestStore())
            {
                WardrobesScene.Load();
                EngineHost.RunSeconds(1f);
                var orderNow = OrderNow.Instance;
                var dialog = (GameObject)EngineHost.Get(orderNow, "m_ContactUsDlg");
                GUIManager.Instance.SubmitBtnTapped();
                // Taking the snapshots takes time, so the dialog is checked only after 8 seconds.
                EngineHost.RunSeconds(8f);
                Assert.True(dialog.activeSelf);
                ((InputField)EngineHost.Get(orderNow, "m_Email")).text = "not-an-address";
                orderNow.SubmitBtnTapped();
                Assert.Equal("Invalid Email", ((Text)EngineHost.Get(DlgManager.Instance, "m_MsgDlgTitle")).text);
                // A refused address leaves the mail folder empty.
                Assert.Empty(store.Files("mails"));

                ((InputField)EngineHost.Get(orderNow, "m_Email")).text = "buyer@example.com";
                ((InputField)EngineHost.Get(orderNow, "m_Phone")).text = "555-0100";
                orderNow.SubmitBtnTapped();
                EngineHost.RunSeconds(1f);
                var mail = File.ReadAllText(store.Files("mails", "*.json").Single());
                Assert.Contains("buyer@example.com", mail);
                Assert.Contains("contact phone: 555-0100", mail);
                // The first 20 characters of the configuration stand as a sample of it in the
                // mail.
                Assert.Contains(ConfigManager.Instance.GetFullConfig().Substring(0, 20), mail);
                var images = store.Files("mails", "*.png");
                // Files is sorted, so the two images come in this order.
                Assert.Equal(new[] { "1-img1.png", "1-img2.png" }, images.Select(Path.GetFileName));
                var snap = new Texture2D(2, 2);
                Assert.True(snap.LoadImage(File.ReadAllBytes(images[0])));
                Assert.Equal(512, snap.width);                      // the screen grab, resized to the mail size
                Assert.StartsWith("Information sent", ToastText());

                // Removing every product leaves the room empty.
                foreach (var p in ConfigManager.Instance.GetProductList()) ProductManager.Instance.DestroyProduct(p);
                GUIManager.Instance.SubmitBtnTapped();
                Assert.StartsWith("Plase add a section first", ToastText());
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        // With the mailer out of reach the form is sent, fails, and the user is told so.
        [Fact]
        public void ReachUsWithoutTheMailerSaysSo()
        {
            using (var store = new TestStore(startServer: false))
            {
                WardrobesScene.Load();
                EngineHost.RunSeconds(1f);
                GUIManager.Instance.SubmitBtnTapped();
                EngineHost.RunSeconds(8f);
                ((InputField)EngineHost.Get(OrderNow.Instance, "m_Email")).text = "buyer@example.com";
                OrderNow.Instance.SubmitBtnTapped();
                EngineHost.RunSeconds(1f);
                // The toast shows the failure, and no exception escapes.
                Assert.StartsWith("Can't connect to customer service", ToastText());
                Assert.Empty(EngineHost.Exceptions);
            }
        }
    }
}

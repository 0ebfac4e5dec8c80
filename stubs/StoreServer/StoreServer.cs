// Stands in for the shop's API, the render farm and the mailer servers (no real server can be had).
//
// Usage: StoreServer --port N --data DIR --prices FILE   (listens on 127.0.0.1:N only, routes on the path, ignores the host)
//
// Price-list file: plain text, one "SKU,Price" per line, e.g. "WSEC-1000-600,1299.50". Blank lines and lines
// starting with '#' are ignored, and so is any line whose price does not parse (so a "SKU,Price" header is fine).
// Prices use '.' as decimal point. A SKU listed twice keeps its first price (as the app does). The file is re-read
// on every request, so it can be edited while the server runs.
//
// Data folder (created if missing): tokens.txt (one API token per line), orders/<number>.json (order head),
// orders/<number>/line_items/<id>.json, manifests/<n>.json and uploads/<n>.png (the uploaded file; <n>-<k>.<ext> when a
// request holds several) each with <n>.form.json (all form fields), mails/<n>.json (+ <n>-imgK.png, base64-decoded).
// Counters (orders, line items, uploads, manifests, mails) go on from the highest number already in the folder.
// Beside the price list: client_configuration.json, the shop's settings for the app (the "data" of /api/client_configurations).
// Any other GET of a path that names a file under the data folder sends that file (e.g. asset bundles).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class StoreServer
{
    public sealed class Handle : IDisposable
    {
        internal WebApplication App;
        public int Port { get; internal set; }
        public void Stop() { App.StopAsync().GetAwaiter().GetResult(); }
        public void Dispose() { Stop(); ((IAsyncDisposable)App).DisposeAsync().AsTask().GetAwaiter().GetResult(); }
    }

    public static int Main(string[] args)
    {
        int port = 0;
        string data = null, prices = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
            else if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--prices") prices = args[i + 1];
        }
        if (port <= 0 || data == null || prices == null)
        {
            Console.Error.WriteLine("usage: StoreServer --port N --data DIR --prices FILE");
            return 2;
        }
        Handle h = Start(port, data, prices);
        Console.WriteLine("StoreServer listening on http://127.0.0.1:" + port + ", data " + Path.GetFullPath(data) + ", prices " + Path.GetFullPath(prices));
        h.App.WaitForShutdownAsync().GetAwaiter().GetResult();
        return 0;
    }

    public static Handle Start(int port, string dataFolder, string priceListFile)
    {
        Store store = new Store(Path.GetFullPath(dataFolder), Path.GetFullPath(priceListFile));
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
        {
            ApplicationName = typeof(StoreServer).Assembly.GetName().Name,
            ContentRootPath = AppContext.BaseDirectory,
        });
        builder.Logging.ClearProviders();
        builder.WebHost.UseKestrel(o =>
        {
            o.Listen(IPAddress.Loopback, port);
            o.Limits.MaxRequestBodySize = 256L * 1024 * 1024;
        });
        builder.Services.Configure<FormOptions>(o =>
        {
            o.ValueLengthLimit = int.MaxValue;
            o.MultipartBodyLengthLimit = long.MaxValue;
        });
        WebApplication app = builder.Build();
        app.Run(store.Handle);
        app.StartAsync().GetAwaiter().GetResult();
        return new Handle { App = app, Port = port };
    }
}

internal sealed class Store
{
    private readonly string data, priceFile;
    private readonly object gate = new object();
    private readonly HashSet<string> tokens = new HashSet<string>();
    private readonly Dictionary<string, int> last = new Dictionary<string, int>();
    private static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    private sealed class Fail : Exception
    {
        public readonly int Status;
        public Fail(int status, string message) : base(message) { Status = status; }
    }

    public Store(string dataFolder, string priceListFile)
    {
        data = dataFolder;
        priceFile = priceListFile;
        foreach (string d in new[] { "orders", "uploads", "manifests", "mails" })
            last[d] = MaxNumber(Directory.GetFiles(Directory.CreateDirectory(Path.Combine(data, d)).FullName));
        string tokenFile = Path.Combine(data, "tokens.txt");
        if (File.Exists(tokenFile)) tokens.UnionWith(File.ReadAllLines(tokenFile).Where(t => t.Length > 0));
        last["line_items"] = MaxNumber(Directory.GetFiles(Path.Combine(data, "orders"), "*.json", SearchOption.AllDirectories)
            .Where(f => Path.GetFileName(Path.GetDirectoryName(f)) == "line_items"));
    }

    private int Next(string counter)
    {
        lock (gate) return ++last[counter];
    }

    private static int MaxNumber(IEnumerable<string> files)
    {
        int n, max = 0;
        foreach (string f in files)
            if (int.TryParse(new string(Path.GetFileName(f).TrimStart('R').TakeWhile(char.IsDigit).ToArray()), out n) && n > max) max = n;
        return max;
    }

    public async Task Handle(HttpContext ctx)
    {
        HttpRequest req = ctx.Request;
        string path = req.Path.Value ?? "/";
        string method = req.Method;
        try
        {
            Match m = Regex.Match(path, "^/api/orders/([^/]+)/line_items/?$");
            if (path == "/api/app_registration" && method == "POST") await Register(ctx);
            else if (path == "/api/client_configurations" && method == "GET") await ClientConfig(ctx);
            else if (path == "/api/wardrobes/components" && method == "GET") await Components(ctx);
            else if (path == "/api/orders" && method == "POST") await CreateOrder(ctx);
            else if (m.Success && method == "POST") await AddLineItem(ctx, m.Groups[1].Value);
            else if (path == "/api/wardrobes/orders/uploads" && method == "POST") await SaveForm(ctx, "uploads", "attachment");
            else if (path == "/manifest_upload" && method == "POST") await SaveForm(ctx, "manifests", "filedata");
            else if (path == "/contact/sendMailV3.php" && method == "POST") await SendMail(ctx);
            else if (path == "/webcheckout/registration_page" && method == "GET") await RegistrationPage(ctx);
            else if (path == "/cart" && method == "GET") await Cart(ctx);
            else if (method == "GET" && DataFile(path) != null) await ctx.Response.SendFileAsync(DataFile(path));
            else throw new Fail(404, "no route for " + method + " " + path);
        }
        catch (Exception e)
        {
            bool bad = e is JsonException || e is FormatException || e is InvalidOperationException || e is InvalidDataException;
            int status = e is Fail ? ((Fail)e).Status : bad ? 400 : 500;
            if (!ctx.Response.HasStarted) await Json(ctx, status, new JsonObject { ["error"] = e.Message });
        }
        Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + method + " " + path + req.QueryString.Value
            + " (host " + req.Host.Value + ", " + (req.ContentLength ?? 0) + " bytes in) -> " + ctx.Response.StatusCode);
    }

    // ---- shop API ----

    private async Task Register(HttpContext ctx)
    {
        string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
        lock (gate) if (tokens.Add(token)) File.AppendAllText(Path.Combine(data, "tokens.txt"), token + "\n");
        await Json(ctx, 200, new JsonObject { ["spree_api_key"] = token });
    }

    private void RequireToken(HttpContext ctx)
    {
        string token = ctx.Request.Query["token"];
        lock (gate)
            if (token == null || !tokens.Contains(token)) throw new Fail(401, "You are not authorized to perform that action.");
    }

    private async Task ClientConfig(HttpContext ctx)
    {
        RequireToken(ctx);
        // the shop's settings for the client: client_configuration.json beside the price list
        JsonObject cfg = JsonNode.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(priceFile), "client_configuration.json"))).AsObject();
        cfg["client"] = (string)ctx.Request.Query["client"];
        await Json(ctx, 200, new JsonObject { ["status"] = "success", ["data"] = cfg });
    }

    private async Task Components(HttpContext ctx)
    {
        RequireToken(ctx);
        JsonArray variants = new JsonArray();
        foreach (KeyValuePair<string, decimal> p in ReadPrices())
            variants.Add(new JsonObject { ["sku"] = p.Key, ["price"] = Num(p.Value) });
        await Json(ctx, 200, new JsonObject { ["status"] = "success", ["data"] = new JsonObject { ["variants"] = variants } });
    }

    private List<KeyValuePair<string, decimal>> ReadPrices()
    {
        List<KeyValuePair<string, decimal>> list = new List<KeyValuePair<string, decimal>>();
        HashSet<string> seen = new HashSet<string>();
        foreach (string raw in File.ReadAllLines(priceFile))
        {
            string line = raw.Trim();
            int comma = line.IndexOf(',');
            decimal price;
            if (line.Length == 0 || line.StartsWith("#") || comma <= 0) continue;
            string sku = line.Substring(0, comma).Trim();
            if (!decimal.TryParse(line.Substring(comma + 1).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out price)) continue;
            if (seen.Add(sku)) list.Add(new KeyValuePair<string, decimal>(sku, price));
        }
        return list;
    }

    // Whole prices go out as JSON integers: LitJson reads those as int, which maps onto the app's float field.
    private static JsonNode Num(decimal d)
    {
        return d == decimal.Truncate(d) ? JsonValue.Create((long)d) : JsonValue.Create((double)d);
    }

    private async Task CreateOrder(HttpContext ctx)
    {
        RequireToken(ctx);
        JsonObject order = (await ReadJson(ctx))?["order"] as JsonObject;
        JsonArray items = order?["line_items"] as JsonArray;
        if (items == null || items.Count == 0) throw new Fail(422, "body must be {\"order\":{\"line_items\":[...]}}, not empty");
        Dictionary<string, decimal> prices = ReadPrices().ToDictionary(p => p.Key, p => p.Value);
        List<JsonObject> priced = items.Select(i => PriceLineItem(i as JsonObject, prices)).ToList();
        string number;
        lock (gate)
        {
            int id = ++last["orders"];
            number = "R" + id.ToString("D9", CultureInfo.InvariantCulture);
            JsonObject head = new JsonObject
            {
                ["id"] = id, ["number"] = number,
                ["token"] = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(),
                ["state"] = "cart", ["channel"] = Str(order["channel"]), ["email"] = Str(order["email"]),
                ["created_at"] = DateTime.UtcNow.ToString("o"),
            };
            File.WriteAllText(OrderFile(number), head.ToJsonString(Plain));
            foreach (JsonObject li in priced) SaveLineItem(number, li);
        }
        await Json(ctx, 200, LoadOrder(number));
    }

    private async Task AddLineItem(HttpContext ctx, string number)
    {
        RequireToken(ctx);
        if (!File.Exists(OrderFile(number))) throw new Fail(404, "order " + number + " not found");
        JsonObject item = (await ReadJson(ctx))?["line_item"] as JsonObject;
        if (item == null) throw new Fail(422, "body must be {\"line_item\":{...}}");
        JsonObject saved = PriceLineItem(item, ReadPrices().ToDictionary(p => p.Key, p => p.Value));
        lock (gate) SaveLineItem(number, saved);
        await Json(ctx, 200, saved);
    }

    // Prices each bundle part from the price list; unknown SKUs get price null and are listed in missing_skus.
    private static JsonObject PriceLineItem(JsonObject src, Dictionary<string, decimal> prices)
    {
        if (src == null) throw new FormatException("line item is not an object");
        JsonArray parts = new JsonArray(), missing = new JsonArray();
        decimal unit = 0;
        foreach (JsonNode p in (src["bundle_parts"] as JsonArray) ?? new JsonArray())
        {
            string sku = Str(p?["sku"]);
            int qty = Int(p?["quantity"], 1);
            decimal price;
            bool known = prices.TryGetValue(sku, out price);
            if (known) unit += price * qty; else missing.Add(sku);
            parts.Add(new JsonObject { ["sku"] = sku, ["quantity"] = qty, ["price"] = known ? Num(price) : null });
        }
        int quantity = Int(src["quantity"], 1);
        return new JsonObject
        {
            ["id"] = 0, ["order_number"] = "", ["room_name"] = Str(src["room_name"]),
            ["variant_id"] = Int(src["variant_id"], 0), ["quantity"] = quantity, ["price"] = Num(unit),
            ["total"] = Num(unit * quantity), ["bundle_parts"] = parts, ["missing_skus"] = missing,
        };
    }

    // Call under the gate: gives the line item the next id and stores it.
    private void SaveLineItem(string number, JsonObject li)
    {
        li["id"] = ++last["line_items"];
        li["order_number"] = number;
        string dir = Path.Combine(data, "orders", number, "line_items");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, li["id"] + ".json"), li.ToJsonString(Plain));
    }

    private string OrderFile(string number)
    {
        return Path.Combine(data, "orders", Path.GetFileName(number) + ".json");
    }

    private JsonObject LoadOrder(string number)
    {
        if (string.IsNullOrEmpty(number) || !File.Exists(OrderFile(number))) return null;
        JsonObject order = JsonNode.Parse(File.ReadAllText(OrderFile(number))).AsObject();
        JsonArray items = new JsonArray();
        decimal total = 0;
        string dir = Path.Combine(data, "orders", number, "line_items");
        if (Directory.Exists(dir))
            foreach (string f in Directory.GetFiles(dir, "*.json").OrderBy(f => MaxNumber(new[] { f })))
            {
                JsonNode li = JsonNode.Parse(File.ReadAllText(f));
                total += li["total"].GetValue<decimal>();
                items.Add(li);
            }
        order["item_total"] = Num(total);
        order["total"] = Num(total);
        order["line_items"] = items;
        return order;
    }

    // Stores all form fields in <dir>/<n>.form.json and the file part(s) in <dir>/<n>.<ext> (several: <n>-<k>.<ext>).
    // The shop's uploads need the API token; the render farm's manifest_upload takes none.
    private async Task SaveForm(HttpContext ctx, string dirName, string fileField)
    {
        if (dirName == "uploads") RequireToken(ctx);
        IFormCollection form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
        List<IFormFile> files = form == null ? new List<IFormFile>() : form.Files.GetFiles(fileField).ToList();
        string orderNumber = form?["order_number"].FirstOrDefault();
        if (files.Count == 0 || string.IsNullOrEmpty(orderNumber))
            throw new Fail(422, "multipart form with a '" + fileField + "' file and an order_number expected");
        JsonObject fields = new JsonObject();
        foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> kv in form)
            fields[kv.Key] = new JsonArray(kv.Value.Select(v => (JsonNode)JsonValue.Create(v)).ToArray());
        JsonArray saved = new JsonArray();
        int n = Next(dirName);
        string dir = Path.Combine(data, dirName);
        for (int k = 0; k < files.Count; k++)
        {
            string ext = Path.GetExtension(files[k].FileName);
            if (!Regex.IsMatch(ext, "^\\.[A-Za-z0-9]{1,5}$")) ext = ".bin";
            string name = (files.Count == 1 ? n.ToString() : n + "-" + (k + 1)) + ext;
            using (FileStream fs = File.Create(Path.Combine(dir, name))) await files[k].CopyToAsync(fs);
            saved.Add(new JsonObject { ["file"] = name, ["original_name"] = files[k].FileName, ["bytes"] = files[k].Length });
        }
        JsonObject meta = new JsonObject
        {
            ["id"] = n, ["order_number"] = orderNumber, ["line_item_id"] = form["line_item_id"].FirstOrDefault(),
            ["order_known"] = File.Exists(OrderFile(orderNumber)), ["fields"] = fields, ["files"] = saved,
        };
        File.WriteAllText(Path.Combine(dir, n + ".form.json"), meta.ToJsonString(Plain));
        await Json(ctx, 200, new JsonObject { ["status"] = "success", ["id"] = n, ["files"] = saved.DeepClone() });
    }

    // ---- mailer ----

    private async Task SendMail(HttpContext ctx)
    {
        IFormCollection form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
        if (form == null || string.IsNullOrEmpty(form["mailto"]) || string.IsNullOrEmpty(form["body"]))
            throw new Fail(400, "form fields mailto and body are required");
        Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();
        foreach (string key in new[] { "img1", "img2", "img3", "img4" })
            if (!string.IsNullOrEmpty(form[key])) images[key] = Convert.FromBase64String(form[key]);
        int n = Next("mails");
        JsonObject mail = new JsonObject
        {
            ["id"] = n, ["mailto"] = (string)form["mailto"], ["subject"] = (string)form["subject"],
            ["ccto"] = (string)form["ccto"], ["body"] = (string)form["body"], ["received_at"] = DateTime.UtcNow.ToString("o"),
        };
        JsonArray imgs = new JsonArray();
        foreach (KeyValuePair<string, byte[]> img in images)
        {
            string name = n + "-" + img.Key + ".png";
            File.WriteAllBytes(Path.Combine(data, "mails", name), img.Value);
            bool png = img.Value.Length > 8 && img.Value[0] == 0x89 && img.Value[1] == (byte)'P';
            imgs.Add(new JsonObject { ["field"] = img.Key, ["file"] = name, ["bytes"] = img.Value.Length, ["png_signature"] = png });
        }
        mail["images"] = imgs;
        File.WriteAllText(Path.Combine(data, "mails", n + ".json"), mail.ToJsonString(Plain));
        // The app treats any answer containing "error" as a failure, so nothing the sender wrote is echoed back.
        await Text(ctx, 200, "text/plain", "Mail " + n + " accepted with " + images.Count + " image(s)");
    }

    // ---- web pages ----

    private async Task RegistrationPage(HttpContext ctx)
    {
        string number = ctx.Request.Query["order_number"], token = ctx.Request.Query["order_token"];
        JsonObject order = LoadOrder(number);
        if (order == null || Str(order["token"]) != token)
            throw new Fail(404, "no order matches this order_number and order_token");
        CookieOptions opts = new CookieOptions { Path = "/", HttpOnly = true };
        ctx.Response.Cookies.Append("order_number", number, opts);
        ctx.Response.Cookies.Append("order_token", token, opts);
        await Text(ctx, 200, "text/html", Page("Checkout: order " + number,
            OrderHtml(order) + "<form method=\"get\" action=\"/cart\"><p>Email: <input name=\"email\"> <button>Register and continue</button></p></form>"));
    }

    private async Task Cart(HttpContext ctx)
    {
        JsonObject order = LoadOrder(ctx.Request.Cookies["order_number"]);
        bool ok = order != null && Str(order["token"]) == ctx.Request.Cookies["order_token"];
        await Text(ctx, 200, "text/html", Page("Your cart", (ok ? OrderHtml(order) : "<p>Your cart is empty.</p>")
            + "<p><a href=\"/?src=cart_contshop\">Continue shopping</a></p>"));
    }

    private static string OrderHtml(JsonObject order)
    {
        StringBuilder sb = new StringBuilder("<p>Order " + H(order["number"]) + " (" + H(order["state"]) + ")</p><table border=\"1\">");
        sb.Append("<tr><th>Line item</th><th>Room</th><th>Variant</th><th>Qty</th><th>Parts</th><th>Total</th></tr>");
        foreach (JsonNode li in order["line_items"].AsArray())
        {
            string parts = string.Join("<br>", li["bundle_parts"].AsArray().Select(p =>
                H(p["quantity"]) + " x " + H(p["sku"]) + " @ " + (p["price"] == null ? "n/a" : H(p["price"]))));
            sb.Append("<tr><td>" + H(li["id"]) + "</td><td>" + H(li["room_name"]) + "</td><td>" + H(li["variant_id"]) + "</td><td>"
                + H(li["quantity"]) + "</td><td>" + parts + "</td><td>" + H(li["total"]) + "</td></tr>");
        }
        return sb.Append("</table><p>Total: " + H(order["total"]) + "</p>").ToString();
    }

    private static string Page(string title, string body)
    {
        return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + H(title) + "</title></head><body><h1>"
            + H(title) + "</h1>" + body + "</body></html>";
    }

    // ---- helpers ----

    private static string H(object o) { return WebUtility.HtmlEncode(o == null ? "" : o.ToString()); }

    private static string Str(JsonNode n) { return n == null ? "" : n.ToString(); }

    private static int Int(JsonNode n, int fallback)
    {
        return n == null ? fallback : int.Parse(n.ToString(), CultureInfo.InvariantCulture);
    }

    private static async Task<JsonNode> ReadJson(HttpContext ctx)
    {
        using StreamReader r = new StreamReader(ctx.Request.Body, Encoding.UTF8);
        string body = await r.ReadToEndAsync();
        return body.Trim().Length == 0 ? null : JsonNode.Parse(body);
    }

    private static Task Json(HttpContext ctx, int status, JsonNode body)
    {
        return Text(ctx, status, "application/json", body.ToJsonString(Plain));
    }

    // A file that the data folder holds (e.g. <data>/bundles/x.unity3d for GET /bundles/x.unity3d), else null.
    private string DataFile(string path)
    {
        string file = Path.GetFullPath(Path.Combine(data, path.TrimStart('/')));
        return file.StartsWith(data + Path.DirectorySeparatorChar) && File.Exists(file) ? file : null;
    }

    private static Task Text(HttpContext ctx, int status, string type, string body)
    {
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = type + "; charset=utf-8";
        return ctx.Response.WriteAsync(body);
    }
}

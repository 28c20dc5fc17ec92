// Replacement of the game's web backend (in-memory, plain): Kestrel host, envelope, key and token checks, user, products, images.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using SkiaSharp;

namespace Backend
{
    public static partial class BackendServer
    {
        static WebApplication app;
        static readonly object Life = new();
        static readonly Dictionary<string, byte[]> Images = new();
        public static BackendState State { get; private set; }
        public static string ApiKey { get; private set; }
        public static string Url { get; private set; }

        public static string Start(string url, string apiKey = "dev-api-key")
        {
            lock (Life)
            {
                Stop();
                State = BackendState.Load();
                ApiKey = apiKey;
                var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
                builder.Logging.ClearProviders();
                builder.WebHost.UseUrls(url);
                var a = builder.Build();
                a.Use(Guard);
                MapUser(a);
                MapFriends(a);
                MapAuth(a);
                a.MapGet("/marketplace/product", Products);
                a.MapGet("/images/{name}", (string name) => Image(name));
                try { Task.Run(() => a.StartAsync()).GetAwaiter().GetResult(); }
                catch { a.DisposeAsync().AsTask().GetAwaiter().GetResult(); throw; }
                app = a;
                return Url = a.Urls.First();
            }
        }

        public static void Stop()
        {
            lock (Life)
            {
                if (app == null) return;
                var a = app;
                app = null;
                Task.Run(async () => { await a.StopAsync(); await a.DisposeAsync(); }).GetAwaiter().GetResult();
            }
        }

        // x-api-key on every path but images; a known bearer token on every /user/* path.
        static async Task Guard(HttpContext c, Func<Task> next)
        {
            var path = c.Request.Path.Value ?? "";
            if (path.StartsWith("/images/", StringComparison.OrdinalIgnoreCase)) { await next(); return; }
            if (c.Request.Headers["x-api-key"].ToString() != ApiKey) { await Write(c, Fail(401, "Invalid API key")); return; }
            if (path.StartsWith("/user/", StringComparison.OrdinalIgnoreCase))
            {
                var auth = c.Request.Headers.Authorization.ToString().Trim();
                var token = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7).Trim() : "";
                string uid;
                lock (State) State.Tokens.TryGetValue(token, out uid);
                if (token == "" || uid == null) { await Write(c, Fail(401, token == "" ? "Missing token" : "Invalid token")); return; }
                c.Items["uid"] = uid;
                c.Items["token"] = token;
            }
            await next();
        }

        static Task Write(HttpContext c, IResult r) => r.ExecuteAsync(c);

        public static IResult Ok(object data, string message, string token = null)
        {
            var env = new Dictionary<string, object> { ["message"] = message, ["data"] = data, ["isSuccessful"] = true };
            if (token != null) env["token"] = token;
            return Results.Json(env);
        }

        public static IResult Fail(int status, string message) =>
            Results.Json(new Dictionary<string, object> { ["message"] = message, ["data"] = null, ["isSuccessful"] = false }, statusCode: status);

        static string Me(HttpContext c) => (string)c.Items["uid"];
        static string Base(HttpContext c) => $"{c.Request.Scheme}://{c.Request.Host}";
        static string Abs(HttpContext c, string url) => string.IsNullOrEmpty(url) || !url.StartsWith("/") ? url ?? "" : Base(c) + url;
        static string NewHex(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();

        // Request bodies: JSON object read case-insensitively; ids may be numbers or strings.
        static async Task<JsonObject> Body(HttpContext c)
        {
            try { return await JsonNode.ParseAsync(c.Request.Body) as JsonObject ?? new JsonObject(); }
            catch (JsonException) { return new JsonObject(); }
        }

        static JsonNode Field(JsonObject o, string name) =>
            o?.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;

        static string Str(JsonObject o, params string[] names)
        {
            foreach (var n in names)
                if (Field(o, n) is JsonValue v)
                    return v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
            return null;
        }

        static int Int(string s, int fallback) => int.TryParse(s, out var n) && n > 0 ? n : fallback;

        static object Account(HttpContext c, BackendUser u) => new
        {
            accountID = u.Id,
            token = c.Items.TryGetValue("token", out var t) ? (string)t : null,
            profile = new { username = u.UserName, email = u.Email, name = u.UserName, verified = true, newsletter = "", country = "", deviceOwned = "" }
        };

        static string IssueToken(HttpContext c, BackendUser u)
        {
            var token = NewHex(32);
            State.Tokens[token] = u.Id;
            c.Items["token"] = token;
            return token;
        }

        static void MapUser(WebApplication a)
        {
            a.MapPost("/login/game", async (HttpContext c) =>
            {
                var address = Str(await Body(c), "address");
                if (string.IsNullOrEmpty(address)) return Fail(400, "address is required");
                lock (State)
                {
                    var u = State.UserByWallet(address) ?? State.AddUser(address);
                    var token = IssueToken(c, u);
                    return Ok(Account(c, u), "Login successful", token);
                }
            });
            a.MapPost("/user/logout", (HttpContext c) =>
            {
                lock (State)
                {
                    var u = State.User(Me(c));
                    var data = Account(c, u);
                    State.Tokens.Remove((string)c.Items["token"]);
                    return Ok(data, "Logged out");
                }
            });
            a.MapPatch("/user/status/heartbeat", (HttpContext c) =>
            {
                lock (State) return Ok(Account(c, State.User(Me(c))), "Heartbeat received");
            });
            a.MapPost("/user/profile", (HttpContext c) =>
            {
                lock (State) return Ok(Account(c, State.User(Me(c))), "Profile found");
            });
        }

        static IResult Products(HttpContext c)
        {
            var q = c.Request.Query;
            string brand = q["brand"];
            int page = Int(q["page"], 1), limit = Int(q["limit"], 10);
            lock (State)
            {
                var all = State.Products.Where(p => string.IsNullOrEmpty(brand) ||
                    string.Equals((string)p["brand"], brand, StringComparison.OrdinalIgnoreCase)).ToList();
                var list = new JsonArray();
                foreach (var p in all.Skip((page - 1) * limit).Take(limit))
                {
                    var o = p.DeepClone().AsObject();
                    o["imageUrl"] = Abs(c, (string)o["imageUrl"]);
                    var vk = State.VirtualKeys.FirstOrDefault(k => (string)k["id"] == (string)o["virtualKeyId"])?.DeepClone().AsObject();
                    o["virtualKey"] = vk;
                    list.Add(o);
                }
                return Ok(new { data = list, total = all.Count, page, limit }, $"{all.Count} products found");
            }
        }

        static IResult Image(string name)
        {
            var ext = System.IO.Path.GetExtension(name).ToLowerInvariant();
            var format = ext == ".png" ? SKEncodedImageFormat.Png : ext == ".webp" ? SKEncodedImageFormat.Webp : (SKEncodedImageFormat?)null;
            if (format == null) return Results.NotFound();
            byte[] bytes;
            lock (Images)
                if (!Images.TryGetValue(ext, out bytes))
                {
                    using var bmp = new SKBitmap(64, 64);
                    bmp.Erase(new SKColor(200, 200, 200));
                    using var img = SKImage.FromBitmap(bmp);
                    using var data = img.Encode(format.Value, 90);
                    Images[ext] = bytes = data.ToArray();
                }
            return Results.Bytes(bytes, ext == ".png" ? "image/png" : "image/webp");
        }
    }
}

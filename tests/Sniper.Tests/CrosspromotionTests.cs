/*
 * Runs Crosspromotion against a local HttpListener. It answers each POST with the current manifest
 * and each GET with bytes built from the requested path, so a test can tell which icon was
 * fetched. The constructor points the remote config's server URL at that listener. Holding, Status
 * and Missing let a test delay, fail or 404 requests, and RunUntil keeps frames going while the
 * server's threads answer. The tests cover the manifest request and saving, batched icon
 * downloads, the menus' rotating icon, opening the store on a tap, an offline start, falling back
 * to the saved manifest, and reading bundle ids from store URLs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Facebook.Unity;
using TelneDor.Services.Promotion;
using TelneDor.Utilities.MiniJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sniper.Tests
{
    public class CrosspromotionTests : EngineTest
    {
        /// <summary>The promotion server on this machine: the manifest on POST, icon PNGs on GET.</summary>
        sealed class Server : IDisposable
        {
            readonly HttpListener _listener = new HttpListener();
            public readonly string Url;
            /// <summary>
            /// Every request is recorded before it is answered, so a held request already counts.
            /// </summary>
            public readonly ConcurrentQueue<(string Method, string Path, string Body, string Auth)> Requests = new ConcurrentQueue<(string, string, string, string)>();
            /// <summary>
            /// Manifest is the body sent for every POST. While Holding is set, any request whose
            /// path starts with it waits.
            /// </summary>
            public volatile string Manifest, Holding;
            /// <summary>
            /// Status applies to POSTs only. ManifestsAnswered goes up after each POST response is
            /// closed, so a test can wait until an answer has gone out.
            /// </summary>
            public int Status = 200, ManifestsAnswered;
            /// <summary>
            /// GET paths listed here are answered with 404, still with the path-built bytes as the
            /// body.
            /// </summary>
            public readonly HashSet<string> Missing = new HashSet<string>();

            public Server()
            {
                // Binding to port 0 lets the system pick a free port. The probe is stopped again
                // so HttpListener can take that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                _listener.Prefixes.Add(Url);
                _listener.Start();
                // Listening runs on the thread pool, so the constructor returns as soon as the
                // listener has started.
                Task.Run(Listen);
            }

            public string[] Gets { get { return Requests.Where(r => r.Method == "GET").Select(r => r.Path).ToArray(); } }

            async Task Listen()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContextAsync throws once Dispose closes the listener, and that ends the
                    // loop.
                    try { context = await _listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    // Each request is answered on its own background thread, so a held request
                    // does not stop others from being accepted and answered.
                    new Thread(() => Answer(context)) { IsBackground = true }.Start();
                }
            }

            void Answer(HttpListenerContext context)
            {
                var request = context.Request;
                var path = request.Url.AbsolutePath;
                Requests.Enqueue((request.HttpMethod, path, new StreamReader(request.InputStream).ReadToEnd(), request.Headers["Authorization"]));
                while (Holding != null && path.StartsWith(Holding)) Thread.Sleep(5);
                var body = request.HttpMethod == "POST" ? Encoding.UTF8.GetBytes(Manifest) : Png(path);
                // A POST gets Status. A GET gets 404 if its path is in Missing, and 200 otherwise.
                context.Response.StatusCode = request.HttpMethod == "POST" ? Status : Missing.Contains(path) ? 404 : 200;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                if (request.HttpMethod == "POST") Interlocked.Increment(ref ManifestsAnswered);
            }

            public void Dispose() { _listener.Close(); }
        }

        readonly Server _server = new Server();

        public CrosspromotionTests()
        {
            File.WriteAllText(Path.Combine(DataPath, "remote-config.json"), "{\"CrossPromotion\": {\"_severUrl\": \"" + _server.Url + "manifest\"}}");
        }

        public override void Dispose()
        {
            _server.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// An icon body is the text "\x89PNG " followed by the path, encoded as UTF-8, so a loaded
        /// icon names the URL it came from.
        /// </summary>
        static byte[] Png(string path) { return Encoding.UTF8.GetBytes("\x89PNG " + path); }

        string Manifest(int version, params string[] ids)
        {
            // For example, Manifest(2, "com.a") gives version 2 and one item with bundleid com.a
            // and an iconurl of the server URL plus icons/com.a.png.
            return "{\"version\": " + version + ", \"itemlist\": [" + string.Join(",", ids.Select(id => "{\"bundleid\": \"" + id + "\", \"iconurl\": \"" + _server.Url + "icons/" + id + ".png\"}")) + "]}";
        }

        static Crosspromotion Service { get { return Crosspromotion.Instance; } }

        /// <summary>
        /// The file where the service keeps the last manifest, under the persistent data path.
        /// </summary>
        static string SavedManifest { get { return Path.Combine(Application.persistentDataPath, "AqqBaMJfITdyW.txt"); } }

        /// <summary>Runs frames while the server answers, until the condition holds.</summary>
        static void RunUntil(Func<bool> condition)
        {
            // Runs at most 2000 frames of 1/30 s, each followed by 2 ms of sleep for the server
            // threads. The closing assert fails the test if the condition never held.
            for (int i = 0; i < 2000 && !condition(); i++)
            {
                EngineLoop.Frame(1f / 30f);
                Thread.Sleep(2);
            }
            Assert.True(condition());
        }

        static Dictionary<string, object> Event(string name)
        {
            // Single requires the event to have been logged exactly once.
            return FB.AppEvents.Single(e => e.Key == name).Value;
        }

        void StartWithTwoIcons(params string[] ids)
        {
            _server.Manifest = Manifest(2, ids);
            StartGame();
            RunUntil(() => Service.GetPromotionIcons().Count == 2);
        }

        /// <summary>The menus' icon as the scene holds it: a group with the icon's RawImage, and a button calling OnClicked.</summary>
        (UICrosspromotionIcon icon, GameObject group, RawImage image, Button button) Icon()
        {
            // _index is static, so it is set back to -1 before each icon is built and no value
            // carries over between icons or tests.
            typeof(UICrosspromotionIcon).GetField("_index", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
            var go = Inspector.Prefab("CrosspromotionIcon", typeof(UICrosspromotionIcon));
            var group = new GameObject("Group");
            group.transform.SetParent(go.transform);
            var image = new GameObject("Icon").AddComponent<RawImage>();
            image.transform.SetParent(group.transform);
            var button = image.gameObject.AddComponent<Button>();
            var icon = go.GetComponent<UICrosspromotionIcon>();
            Inspector.Set(icon, "_group", group);
            Inspector.Set(icon, "_icon", image);
            button.onClick.AddListener(icon.OnClicked);
            go.SetActive(true);
            // One frame after activation lets the icon settle before it is returned, either
            // showing an icon, with its group hidden, or already removed.
            EngineLoop.Frame(1f / 30f);
            return (icon, group, image, button);
        }

        /// <summary>
        /// Reads an image's texture back as the server's text, for example "\x89PNG
        /// /icons/com.a.png".
        /// </summary>
        static string Shown(RawImage image) { return Encoding.UTF8.GetString(((Texture2D)image.texture).EncodeToPNG()); }

        [Fact]
        public void TheServersNewManifestIsAppliedSavedAndLogged()
        {
            // The manifest answer is held back until the Loaded handler is attached, so its single
            // call can be counted.
            _server.Holding = "/manifest";
            _server.Manifest = Manifest(2, "com.a", "com.b");
            StartGame();
            RunUntil(() => _server.Requests.Count == 1);
            int loaded = 0;
            Service.Loaded += () => loaded++;
            _server.Holding = null;
            RunUntil(() => loaded == 1);

            var post = _server.Requests.Single();
            Assert.Equal("POST", post.Method);
            // The body carries the platform, the current manifest version (0 before any), the
            // app's id and the config name.
            Assert.Equal("{\"platform\":\"android\",\"version\":\"0\",\"bundleid\":\"com.example.sniper\",\"configname\":\"boolgame\"}", post.Body);
            // The credentials go in a Basic Authorization header, as base64 of the id and secret
            // joined by a colon.
            Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("CLIENT_ID:CLIENT_SECRET")), post.Auth);
            Assert.Equal(2, Service.Version);
            Assert.Equal(_server.Manifest, File.ReadAllText(SavedManifest));
            // The update event records the change from version 0 to 2 as "from_0to_2".
            Assert.Equal("from_0to_2", Event("Crosspromotion_Updated")["verion"]);
        }

        [Fact]
        public void MissingIconsAreDownloadedFiveAtATimeAndSaved()
        {
            // An icon placed under StreamingAssets/Crosspromotion/<id>/ counts as bundled and is
            // not downloaded.
            var bundled = Path.Combine(Application.streamingAssetsPath, "Crosspromotion", "com.bundled");
            Directory.CreateDirectory(bundled);
            File.WriteAllBytes(Path.Combine(bundled, "com.bundled.png"), Png("bundled"));
            try
            {
                var ids = new[] { "com.bundled", "com.1", "com.2", "com.3", "com.4", "com.5", "com.6" };
                // Every icon path is held, so the test can count how many downloads are in flight
                // at once.
                _server.Holding = "/icons/";
                _server.Manifest = Manifest(2, ids);
                StartGame();
                RunUntil(() => _server.Gets.Length == 5);
                var loaded = new List<string>();
                Service.BundleLoaded += (state, type) => loaded.Add(state.Id);
                // After a further second of frames no sixth GET has been sent while the first five
                // are still held.
                EngineLoop.Run(1f);
                Thread.Sleep(100);
                Assert.Equal(5, _server.Gets.Length);
                _server.Holding = null;
                // Once released, the six icons that are not bundled all load.
                RunUntil(() => loaded.Count == 6);

                Assert.DoesNotContain("/icons/com.bundled.png", _server.Gets);
                Assert.Equal(ids.Skip(1), loaded.OrderBy(id => id));
                // A downloaded icon is saved as <DataPath>/<id>/<id>.png.
                Assert.Equal(Png("/icons/com.6.png"), File.ReadAllBytes(Path.Combine(DataPath, "com.6", "com.6.png")));
                // Seven icons in all: the bundled one plus the six downloaded ones.
                Assert.Equal(7, Service.GetPromotionIcons().Count);
            }
            finally
            {
                // StreamingAssets is removed even when an assertion fails, so later tests do not
                // find the bundled icon.
                Directory.Delete(Application.streamingAssetsPath, true);
            }
        }

        [Fact]
        public void TheMenusIconShowsReadyIconsInTurnButNotInstalledAppsOrThisOne()
        {
            // Marks com.installed as installed on the device.
            AndroidJavaObject.InstalledPackages.Add("com.installed");
            StartWithTwoIcons("com.a", "com.installed", Application.identifier, "com.b");
            var (_, group, image, _) = Icon();

            Assert.True(group.activeSelf);
            Assert.Equal("\x89PNG /icons/com.a.png", Shown(image));
            // The first ready icon, com.a, is still shown at 9.5 s, is replaced by com.b at full
            // alpha by 11 s, and returns ten seconds later. com.installed and the app's own id are
            // never shown.
            EngineLoop.Run(9.5f);
            Assert.Equal("\x89PNG /icons/com.a.png", Shown(image));
            EngineLoop.Run(1.5f);
            Assert.Equal("\x89PNG /icons/com.b.png", Shown(image));
            Assert.Equal(1f, image.color.a, 3);
            EngineLoop.Run(10f);
            Assert.Equal("\x89PNG /icons/com.a.png", Shown(image));
        }

        [Fact]
        public void WithNoReadyIconTheGroupHidesAndWithoutTheServiceTheIconRemovesItself()
        {
            var alone = Icon();
            // Before the game has started there is no service, and the icon destroys itself.
            // Unity's == null is true for a destroyed object.
            Assert.True(alone.icon == null);

            // Icon downloads are held, so version 2 is applied but no icon is ready and the group
            // is hidden.
            _server.Holding = "/icons/";
            _server.Manifest = Manifest(2, "com.a");
            StartGame();
            RunUntil(() => Service.Version == 2);
            Assert.False(Icon().group.activeSelf);
        }

        [Fact]
        public void ATapOpensTheStoreLogsItAndMovesToTheNextIcon()
        {
            StartWithTwoIcons("com.a", "com.b");
            var (_, _, image, button) = Icon();

            button.onClick.Invoke();
            EngineLoop.Run(1f);

            // The tap opens the market page for com.a with a URL-escaped referrer that names this
            // app and the Icon medium. It also logs the click and moves on to com.b.
            Assert.Equal("market://details?id=com.a&referrer=utm_source%3Dcom.example.sniper%26utm_medium%3DIcon", Application.LastOpenedURL);
            var clicked = Event("Crosspromotion_Clicked");
            Assert.Equal("com.a", clicked["BundleId"]);
            Assert.Equal("Icon", clicked["type"]);
            Assert.Equal("\x89PNG /icons/com.b.png", Shown(image));
        }

        [Fact]
        public void ASecondStartWithTheServerDownShowsTheSavedManifestAndIcons()
        {
            StartWithTwoIcons("com.a", "com.b");
            // With the server disposed, the second start fails to connect. It still lists the two
            // icons from the saved manifest and the saved files.
            _server.Dispose();
            EngineLoop.Reset();
            StartGame();
            RunUntil(() => Service.GetPromotionIcons().Count == 2 && FB.AppEvents.Any(e => e.Key == "Crosspromotion_Update_Failed"));

            Assert.Equal(Png("/icons/com.b.png"), Service.GetPromotionIcons()[1].Icon.EncodeToPNG());
            var failed = Event("Crosspromotion_Update_Failed");
            // A failed connection has no HTTP status, so statuCode is "0", and the message
            // mentions the refusal.
            Assert.Equal("0", failed["statuCode"]);
            Assert.Contains("refused", (string)failed["message"]);
        }

        [Fact]
        public void AnAnswerThatIsNoNewValidManifestChangesNothing()
        {
            var saved = Manifest(2, "com.a");
            // Each answer is rejected: the same version 2, a lower version 0, version 3 with no
            // items, a JSON array, and text that is not JSON.
            foreach (var answer in new[] { Manifest(2, "com.b"), Manifest(0, "com.b"), Manifest(3), "[" + Manifest(3, "com.b") + "]", "not json" })
            {
                EngineLoop.Reset();
                // Each round starts again from the same saved version-2 manifest with com.a.
                File.WriteAllText(SavedManifest, saved);
                _server.Manifest = answer;
                // Waits until this round's POST has been answered, then runs 20 more frames so
                // that any late change would have time to show.
                int answered = _server.ManifestsAnswered;
                StartGame();
                RunUntil(() => _server.ManifestsAnswered > answered && Service.GetPromotionIcons().Count == 1);
                for (int i = 0; i < 20; i++) { EngineLoop.Frame(1f / 30f); Thread.Sleep(5); }

                Assert.Equal("com.a", Service.GetPromotionIcons().Single().Id);
                Assert.Equal(saved, File.ReadAllText(SavedManifest));
                Assert.DoesNotContain(FB.AppEvents, e => e.Key == "Crosspromotion_Updated");
            }

            EngineLoop.Reset();
            // A 500 is logged with statuCode "InternalServerError", the HttpStatusCode name, and
            // with a message containing 500.
            _server.Status = 500;
            StartGame();
            RunUntil(() => FB.AppEvents.Any(e => e.Key == "Crosspromotion_Update_Failed"));
            Assert.Equal("InternalServerError", Event("Crosspromotion_Update_Failed")["statuCode"]);
            Assert.Contains("500", (string)Event("Crosspromotion_Update_Failed")["message"]);
        }

        [Fact]
        public void ANewerManifestKeepsTheShownIconsUntilItIsComplete()
        {
            StartWithTwoIcons("com.a", "com.b");
            EngineLoop.Reset();
            _server.Holding = "/manifest";
            _server.Manifest = Manifest(3, "com.a", "com.b", "com.c");
            StartGame();
            // Waits until the second start's POST arrives and is held.
            RunUntil(() => _server.Requests.Count(r => r.Method == "POST") == 2);
            int fewest = 2;
            _server.Holding = null;
            // Tracks the smallest icon count while version 3 and its third icon load. It never
            // drops below the two icons already shown.
            RunUntil(() => { fewest = Math.Min(fewest, Service.GetPromotionIcons().Count); return Service.Version == 3; });
            Assert.Equal(2, fewest);
        }

        [Fact]
        public void AnItemWithoutABundleIdTakesItFromTheStoreUrl()
        {
            // The version may come as a string. An item without a bundleid takes the id= parameter
            // of its url, or the url itself when there is none, and an entry that is not an
            // object, here 5, is skipped.
            var manifest = new CrosspromotionManifest((Dictionary<string, object>)Json.Deserialize(
                "{\"version\": \"3\", \"itemlist\": [{\"url\": \"https://play.google.com/store/apps/details?id=com.x&hl=en\", \"iconurl\": \"http://h/i/x.png\"}, {\"url\": \"com.y\"}, {\"url\": \"https://store/details?ref&id=com.z\"}, 5]}"));

            Assert.Equal(3, manifest.Version);
            Assert.Equal(new[] { "com.x", "com.y", "com.z" }, manifest.Items.Select(i => i.BundleId));
            // IconFileName is the last path segment of the icon URL.
            Assert.Equal("x.png", manifest.Items[0].IconFileName);
        }

        [Fact]
        public void OfflineNothingIsSentAndAFailedIconIsTriedAgainAfterFiveSeconds()
        {
            _server.Manifest = Manifest(2, "com.a");
            _server.Missing.Add("/icons/com.a.png");
            // With the network unreachable, three seconds of frames send no request.
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                StartGame();
                EngineLoop.Run(3f);
                Thread.Sleep(100);
                Assert.Empty(_server.Requests);
            }
            finally
            {
                // internetReachability is static, so it is restored in finally even when an
                // assertion fails.
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }

            // Once online, com.a's icon is requested and answered with 404. It is not tried again
            // within the next 4.5 s but is tried after that, and no icon is listed while it keeps
            // failing.
            RunUntil(() => _server.Gets.Length == 1);
            EngineLoop.Run(4.5f);
            Assert.Single(_server.Gets);
            RunUntil(() => _server.Gets.Length == 2);
            Assert.Empty(Service.GetPromotionIcons());
        }
    }
}

/*
 * Starts a local story server on a loopback port, points the app's story and asset hosts at it
 * through a host mapping override, and drives the app through TestApp to check how the story list,
 * story files and assets are fetched, cached and reported. ServerFixture owns the server, a fresh
 * cache folder and, when asked, a private copy of the data folder that a test edits before the app
 * starts. Its static active field is how TestApp finds that cache. Each test builds the fixture
 * first and the TestApp inside it, so the mapping and cache exist before the app makes any
 * request, and disposes them in reverse order.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using WelviDor.BackEnd;
using WelviDor.Data.Asset;
using WelviDor.Data.Backend;
using WelviDor.Data.Properties;
using WelviDor.StoryServer;
using Xunit;

namespace WelviDor.Tests
{
    /// <summary>
    /// The story server stand-in on a free loopback port, with the story hosts mapped to it and a
    /// fresh cache folder; the data folder may be a copy a test edits.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        /// <summary>
        /// Owned by the fixture and disposed in Dispose; tests stop it early to force the app onto
        /// its cache or onto a failed connection.
        /// </summary>
        public readonly StoryServerHost server;
        /// <summary>
        /// A folder name unique to each fixture under the temp path, so fixtures never share cached
        /// files; nothing here creates it, and Dispose removes it only if something wrote to it.
        /// </summary>
        public readonly string cache = Path.Combine(Path.GetTempPath(), "welvidor-tests", Guid.NewGuid().ToString("N"));
        public readonly string data;

        /// <summary>
        /// The fixture in use; TestApp takes its cache folder.
        /// </summary>
        public static ServerFixture active;

        /// <summary>
        /// Setting active first makes this fixture the one TestApp reads, replacing any earlier
        /// one, before any app is started.
        /// </summary>
        public ServerFixture(bool copyData = false, bool running = true)
        {
            active = this;
            data = StoryServerHost.FindDataFolder();
            // The whole data tree is copied to a folder named after the cache plus "-data", so a
            // test can rewrite served files without touching the shared data; Dispose deletes that
            // copy too.
            if (copyData)
            {
                string copy = Path.Combine(cache + "-data");
                foreach (string file in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
                {
                    // Relative paths keep the folder layout, and each subfolder is created before
                    // its file is copied into it.
                    string target = Path.Combine(copy, Path.GetRelativePath(data, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
                data = copy;
            }
            server = new StoryServerHost(data);
            // Port 0 lets the system pick a free port; the bound port is read back so the mapping
            // below points at it.
            server.Start(0);
            int port = server.Port;
            // With running false, the server is started only to learn a port and is then stopped,
            // so the hosts map to a loopback port where nothing answers and every request fails to
            // connect.
            if (!running)
                server.Stop();
            // Maps both the API host and the asset host, including its port, onto the local
            // server; this must be in place before the app starts fetching.
            WebHosts.mappingOverride = $"api.storyservice.example=127.0.0.1:{port},assets.example:8081=127.0.0.1:{port}";
        }

        /// <summary>
        /// Serves a story made by the test, listed first (needs copyData).
        /// </summary>
        public void Publish(StoryProperties story)
        {
            // Writes the story to stories/<id>.json and inserts a StoryData entry with only its id
            // and name at index 0 of stories.json, so it is listed first; it edits the data folder
            // in place.
            File.WriteAllText(Path.Combine(data, "stories", story.id + ".json"), Json.Serialize(story));
            string list = Path.Combine(data, "stories.json");
            StoriesReturnData stories = Json.Deserialize<StoriesReturnData>(File.ReadAllText(list));
            stories.list.Insert(0, new StoryData { id = story.id, name = story.name });
            File.WriteAllText(list, Json.Serialize(stories));
        }

        public string Cached(string path)
        {
            return Path.Combine(cache, path);
        }

        /// <summary>
        /// The server is disposed and the mapping and active cleared before the folders are
        /// removed; both the cache and the data copy are deleted recursively when they exist.
        /// </summary>
        public void Dispose()
        {
            server.Dispose();
            WebHosts.mappingOverride = null;
            active = null;
            foreach (string folder in new[] { cache, cache + "-data" })
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }

    public class BackendTests
    {
        /// <summary>
        /// Id of the Tiger &amp; Whale story, which names both its cached file and its .json in the
        /// data folder.
        /// </summary>
        private const string TigerAndWhale = "200bae79-0fea-4c8a-b7a6-8e1c306c66c6";
        /// <summary>
        /// Id of the image that story downloads, cached under assets/ by this id.
        /// </summary>
        private const string TigerAsset = "09d4d866-5792-c26d-4f10-3808f1c33a7a";

        private static string[] ListedStories()
        {
            // Names of the children of the Stories object, in display order.
            return TestApp.Find("Stories").transform.children.Select(c => c.name).ToArray();
        }

        /// <summary>
        /// The list is filled and the loading text gone, so the list takes clicks.
        /// </summary>
        private static void ListReady(int count)
        {
            TestApp.Until(() => ListedStories().Length == count && TestApp.Find<WelviDor.UI.InfoPanel>("InfoPanel").isHidden);
        }

        private static string InfoText()
        {
            return TestApp.Find<TextMeshProUGUI>("InfoText").text;
        }

        [Fact]
        public void J2_ServerStoriesAreListedCachedAndReadBackFromTheCache()
        {
            // The order the server lists them in; the same array also checks the second run, which
            // reads from the cache.
            string[] served = { "Gestures", "Tiger & Whale", "No Audio" };
            using (ServerFixture server = new ServerFixture())
            {
                using (new TestApp(false))
                {
                    ListReady(3);
                    Assert.Equal(served, ListedStories());
                    // The story list is cached as stories/stories under the fixture's cache
                    // folder.
                    Assert.True(File.Exists(server.Cached("stories/stories")));
                }
                // With the server stopped, the second app instance can only get the three stories
                // from the cache the first one wrote.
                server.server.Stop();
                using (new TestApp(false))
                {
                    ListReady(3);
                    Assert.Equal(served, ListedStories());
                }
            }
        }

        [Fact]
        public void J3_PullToRefreshWipesTheStoryCacheAndReloads()
        {
            using (ServerFixture server = new ServerFixture())
            using (TestApp app = new TestApp(false))
            {
                ListReady(3);
                // A stale file is planted for one story so the test can see the refresh remove it.
                File.WriteAllText(server.Cached($"stories/{TigerAndWhale}"), "old");
                // Split(...).Length is one more than the number of matches, for example 3 for two
                // matches; only differences between counts are compared, so the extra one cancels
                // out.
                int requests = app.Output.Split("GET /v1/stories 200").Length;
                int loads = app.Output.Split("GetStories()").Length;
                // A 50 unit pull is too short to refresh, so the GetStories() count must be
                // unchanged after a second's wait.
                app.Run("drag StoryListPanel 0 -50", "wait 1");
                Assert.Equal(loads, app.Output.Split("GetStories()").Length);
                // A 150 unit pull triggers the refresh; waiting for a new successful request makes
                // sure the three names shown are the reloaded list and not the old one.
                app.Run("drag StoryListPanel 0 -150");
                TestApp.Until(() => ListedStories().Length == 3 && app.Output.Split("GET /v1/stories 200").Length > requests);
                // The refresh deletes the cached story files, and the list file is written again.
                Assert.False(File.Exists(server.Cached($"stories/{TigerAndWhale}")));
                Assert.True(File.Exists(server.Cached("stories/stories")));
            }
        }

        [Fact]
        public void J4_OpeningAStoryCachesItAndDownloadsEachAssetOnce()
        {
            using (ServerFixture server = new ServerFixture())
            using (TestApp app = new TestApp(false))
            {
                ListReady(3);
                app.Run("click Tiger & Whale");
                // This text is checked right after the click, before the story screen appears.
                Assert.Equal("Loading Tiger & Whale...", InfoText());
                TestApp.Until(() => !app.scene.screens.storyScreen.isHidden);
                Assert.True(File.Exists(server.Cached($"stories/{TigerAndWhale}")));
                Assert.True(File.Exists(server.Cached($"assets/{TigerAsset}")));
                // The asset is loaded as a Texture2D that the control factory hands out by its id.
                Assert.IsType<Texture2D>(((SingleAsset)app.scene.controlFactory.GetAsset(new Guid(TigerAsset))).unityObject);

                // Opening the same story again must use the cache: exactly one output line shows
                // the tiger file being fetched.
                app.Run("click Back", "click Tiger & Whale");
                TestApp.Until(() => !app.scene.screens.storyScreen.isHidden);
                Assert.Single(app.Output.Split('\n'), l => l.Contains("GET /v1/files/mongo/2018/09/08/tiger_"));
            }
        }

        [Fact]
        public void ServerDownShowsCannotConnect()
        {
            using (new ServerFixture(running: false))
            using (new TestApp(false))
            {
                // The expected message includes its trailing space.
                TestApp.Until(() => InfoText() == "Cannot connect to the server. ");
                Assert.Empty(ListedStories());
            }
        }

        [Fact]
        public void EmptyListShowsNoStoryFound()
        {
            using (ServerFixture server = new ServerFixture(copyData: true))
            {
                // The list is replaced with zero entries in the copied data before the app starts.
                File.WriteAllText(Path.Combine(server.data, "stories.json"), "{\"total\":0,\"list\":[]}");
                using (new TestApp(false))
                    TestApp.Until(() => InfoText() == "No story found. ");
            }
        }

        [Fact]
        public void StoryWithoutIdReportsTheErrorAndTheListComesBack()
        {
            using (ServerFixture server = new ServerFixture(copyData: true))
            {
                string story = Path.Combine(server.data, "stories", TigerAndWhale + ".json");
                // The story's id is replaced inside its served file only, leaving its list entry
                // as it was, so the story is offered but opening it goes down the error path.
                File.WriteAllText(story, File.ReadAllText(story).Replace(TigerAndWhale, Guid.Empty.ToString()));
                using (TestApp app = new TestApp(false))
                {
                    ListReady(3);
                    app.Run("click Tiger & Whale");
                    TestApp.Until(() => app.Output.Contains("StartScreen.OnErrorOpenStory()"));
                    Assert.Contains("invalid id", app.Output);
                    // After the error neither the story screen nor the info panel stays up, so the
                    // list takes clicks again.
                    Assert.True(app.scene.screens.storyScreen.isHidden);
                    Assert.True(TestApp.Find<WelviDor.UI.InfoPanel>("InfoPanel").isHidden);
                }
            }
        }

        [Fact]
        public void OverlappingAssetLoadsEachGetTheirOwnAssets()
        {
            // A one-scene story with two audio assets, served through CachedStory; no
            // ServerFixture is built here.
            StoryProperties story = CachedStory.Story(CachedStory.Scene("S"));
            story.assets.AddRange(new[] { Samples.Assets.Audio.Bear, Samples.Assets.Audio.Buffalo });
            using (new CachedStory(story))
            {
                AssetData[] first = null, second = null;
                // Two loads start back to back before either finishes; each callback must get only
                // the assets of its own request, one each.
                Backend.Instance.LoadAllAssets(story.assets.Take(1).ToList(), loaded => first = loaded);
                Backend.Instance.LoadAllAssets(story.assets.Skip(1).ToList(), loaded => second = loaded);
                TestApp.Until(() => first != null && second != null);
                Assert.Equal(new[] { story.assets[0].id }, first.Select(a => a.id));
                Assert.Equal(new[] { story.assets[1].id }, second.Select(a => a.id));
            }
        }

        [Fact]
        public void AnAssetThatFailsToDownloadIsSkipped()
        {
            using (ServerFixture server = new ServerFixture(copyData: true))
            {
                string files = Path.Combine(server.data, "files.tsv");
                // Every files.tsv line mentioning tiger_ is dropped, so the server has no file for
                // that asset and its download fails.
                File.WriteAllLines(files, File.ReadAllLines(files).Where(l => !l.Contains("tiger_")));
                using (TestApp app = new TestApp(false))
                {
                    ListReady(3);
                    app.Run("click Tiger & Whale");
                    // The story still opens; the failed asset is not cached and the failure shows
                    // in the output.
                    TestApp.Until(() => !app.scene.screens.storyScreen.isHidden);
                    Assert.False(File.Exists(server.Cached($"assets/{TigerAsset}")));
                    Assert.Contains("download failed", app.Output);
                }
            }
        }
    }
}

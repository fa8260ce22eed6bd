/*
 * Tests the plug-in layer's helpers, one job per test: VKSdk login and API calls against the test
 * server, the notifications manager's scheduling on pause and its native callback, the CSV and
 * one-line PO text parsers, file saves, the swipe and scroll components on the frame loop, and the
 * pure rect, bounds and range helpers. A test that needs a fresh singleton first clears its
 * private static instance by reflection. Asynchronous work is waited for with EngineLoop.RunUntil,
 * whose false result fails the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using LocalizationTool.CsvTool;
using math;
using Notifications;
using SimpleJSON;
using UnityEngine;
using UnityVKPluginNS;
using Xunit;

namespace Game.Tests
{
    /// <summary>The plug-in part's jobs (social SDK, notifications, data files, saves, screen helpers) and the rules they rest on.</summary>
    public class PluginTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the engine loop is reset before every test
        /// and again in Dispose after it.
        /// </summary>
        public PluginTests() { EngineLoop.Reset(); }

        public void Dispose() { EngineLoop.Reset(); }

        // A singleton left by an earlier test holds objects EngineLoop.Reset destroyed: start from none.
        static void Fresh(Type singleton)
        {
            // Clearing the private static sInstance makes the next instance access build a new
            // object. GetField returns null, and the call then throws, if the type has no such
            // field. For a generic singleton the closed type is passed, because each closed type
            // has its own static.
            singleton.GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        // Init, then the mock's login screen: the player types a token and user id and presses "login".
        static VKSdk LogIn(string token)
        {
            Fresh(typeof(VKSdk));
            VKSdk sdk = VKSdk.instance;
            bool inited = false;
            // inited holds the init result, so the wait below ends only on a successful init and
            // fails the test after one second.
            sdk.OnInitComplete += (ok, t) => inited = ok;
            sdk.Init("5000", new[] { "friends" });
            Assert.True(EngineLoop.RunUntil(() => inited, 1f));
            sdk.Authorize(new[] { "friends", "photos" });
            // The token and user id are typed into the login form that Authorize opened and the
            // login button is pressed. One Step lets the form's handling run before the token is
            // read.
            GUILayout.SimulateTyping(token, "1001");
            GUILayout.SimulateButtonClick("login");
            EngineLoop.Step();
            Assert.Equal(token, sdk.accessToken.accessToken);
            return sdk;
        }

        static KeyValuePair<VKResponse, VKError> Call(VKSdk sdk, string method)
        {
            // A nullable pair, so null means no answer yet; Key holds the response and Value the
            // error.
            KeyValuePair<VKResponse, VKError>? answer = null;
            sdk.Request(method, new Dictionary<string, string> { { "fields", "photo_100" } }, (r, e) => answer = new KeyValuePair<VKResponse, VKError>(r, e));
            // Waits up to five seconds of frames; a request that never calls back fails the test
            // here.
            Assert.True(EngineLoop.RunUntil(() => answer != null, 5f));
            return answer.Value;
        }

        [Fact]
        public void VkSdkLogsInThroughTheMockAndCallsTheSocialApi()
        {
            using (TestEnv env = new TestEnv())
            {
                ((JsonArray)env.Server.State.Data["social"]["tokens"]).Add("tok-1");
                // The server accepts only tokens listed in its social state, which is why tok-1
                // was added just above.
                VKSdk sdk = LogIn("tok-1");
                Assert.True(sdk.isLoggedIn);

                KeyValuePair<VKResponse, VKError> answer = Call(sdk, "users.get");
                // A null error marks success; the response json is an array of user records.
                Assert.Null(answer.Value);
                Assert.Equal("Anna", answer.Key.json[0]["first_name"].Value);

                string status = null;
                sdk.OpenShareDialog(new Dictionary<string, string> { { "text", "hi" } }, r => status = r.status);
                Assert.Equal("cancelled", status);
            }
        }

        [Fact]
        public void VkRequestFailsWithoutLoginAndForATokenTheApiDoesNotKnow()
        {
            using (new TestEnv())
            {
                // This token is never registered, so the login form accepts it but the API call is
                // refused.
                VKSdk sdk = LogIn("unknown");
                VKError error = Call(sdk, "users.get").Value;
                Assert.Contains("invalid access_token", error.errorMessage);

                // After ForceLogout the error changes to not authorized.
                sdk.ForceLogout();
                Assert.False(sdk.isLoggedIn);
                Assert.Contains("not authorized", Call(sdk, "users.get").Value.errorMessage);
            }
        }

        class Generator : INotificationGenerator
        {
            /// <summary>
            /// Returns a fixed array; its null entry checks that gaps in a generator's output are
            /// dropped.
            /// </summary>
            public NotificationData[] data;
            public NotificationData[] GetPushNotifications() { return data; }
        }

        [Fact]
        public void NotificationsAreScheduledOnPauseAndReportedBack()
        {
            Fresh(typeof(Singleton<NotificationsManager>));
            NotificationsManager manager = NotificationsManager.instance;
            var generator = new Generator { data = new[] { new NotificationData("n1", "energy", "Title", "Full", 0, "cat"), null } };
            manager.AddGenerator(generator);
            int received = 0;
            manager.OnNewDataReceive += () => received++;

            // The sequence is pause, resume, disable, pause. Single below requires exactly one
            // schedule call, so only the first pause, made while enabled, scheduled anything.
            EngineLoop.SendApplicationPause(true);
            EngineLoop.SendApplicationPause(false);
            manager.SetEnabled(false);
            EngineLoop.SendApplicationPause(true);
            AndroidJavaCall call = AndroidJavaObject.calls.Single(c => c.method == "ScheduleLocalNotifications");
            Assert.True(call.isStatic);
            JSONNode sent = JSON.Parse((string)call.args[0]);
            // One entry reaches the native call, because the generator's null entry was dropped.
            Assert.Equal(1, sent.Count);
            Assert.Equal("n1", sent[0]["id"].Value);
            Assert.Equal("cat", sent[0]["category"].Value);

            // The native reply is sent to the object named NotificationsManager: one received id
            // and two viewed ids. It raises OnNewDataReceive once and becomes one
            // NotificationBackData.
            GameObject.Find("NotificationsManager").SendMessage("OnGetNotification", "{\"received\":{\"id\":\"n1\"},\"viewed\":[{\"id\":\"n2\"},{\"id\":\"n3\"}]}");
            Assert.Equal(1, received);
            NotificationBackData back = manager.AllReceivedData().Single();
            Assert.Equal("n1", back.receivedNotification.id);
            Assert.Equal(new[] { "n2", "n3" }, back.viewedNotifications.Select(n => n.id));
        }

        [Fact]
        public void CsvParserReadsQuotedFieldsAndSkipsEmptyLines()
        {
            var parser = new CsvParser();
            // Traced: ' k1 ,v1' gives key k1 with its spaces trimmed, and the blank line is
            // skipped. The quoted key keeps its comma, and the quoted value turns each doubled
            // quote into one and keeps its newline. 'k3,' gives an empty value, for three phrases
            // in all.
            parser.Load(new TextAsset(" k1 ,v1\n\n\"k,2\",\"a \"\"b\"\"\nc\"\nk3,\n"));
            Assert.Equal(3, parser.phrases.Count);
            Assert.Equal("v1", parser.phrases["k1"]);
            Assert.Equal("a \"b\"\nc", parser.phrases["k,2"]);
            Assert.Equal("", parser.phrases["k3"]);
        }

        [Fact]
        public void CsvReaderEmptyLinesFollowTheirBehaviour()
        {
            Func<EmptyLineBehavior, string> columnsPerRow = behaviour =>
            {
                var counts = new List<int>();
                var row = new List<string>();
                // The rows are 'a,' with two columns (a and an empty one), then an empty line,
                // then 'b'; the trailing newline adds no row.
                using (var reader = new CsvFileReader(new MemoryStream(Encoding.UTF8.GetBytes("a,\n\nb\n")), behaviour))
                    while (reader.ReadRow(row)) counts.Add(row.Count);
                return string.Join(" ", counts);
            };
            // Depending on the behaviour, the empty line gives zero columns, one empty column or
            // no row at all, or it stops reading before 'b'.
            Assert.Equal("2 0 1", columnsPerRow(EmptyLineBehavior.NoColumns));
            Assert.Equal("2 1 1", columnsPerRow(EmptyLineBehavior.EmptyColumn));
            Assert.Equal("2 1", columnsPerRow(EmptyLineBehavior.Ignore));
            Assert.Equal("2", columnsPerRow(EmptyLineBehavior.EndOfFile));
        }

        [Fact]
        public void PoParserReadsKeysAndStrings()
        {
            // Registers the text under Texts/ru for Load. The comment, the blank line and the line
            // without a phrase are skipped, msgid and msgstr share one line, and the second hello
            // replaces the first, which leaves two phrases.
            Resources.Add("Texts/ru", new TextAsset("# comment\n\nmsgid \"hello\"msgstr \"Привет\"\nmsgid \"empty\"msgstr \"\"\nno phrase here\nmsgid \"hello\"msgstr \"Здравствуй\"\n"));
            var parser = new OneLinePOParser();
            parser.Load("Texts/ru");
            Assert.Equal(2, parser.phrases.Count);
            Assert.Equal("Здравствуй", parser.phrases["hello"]);
            Assert.Equal("", parser.phrases["empty"]);
        }

        [Fact]
        public void SaveLoadWritesAndReadsBackInPersistentDataPath()
        {
            using (new TestEnv())
            {
                var data = new Dictionary<string, int> { { "gold", 5 }, { "level", 3 } };
                SaveLoad.SaveFile("player.sav", data);
                Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "player.sav")));
                // The loaded object is cast back to the saved dictionary type and compared by
                // content; a file never written loads as null.
                Assert.Equal(data, (Dictionary<string, int>)SaveLoad.LoadFile("player.sav"));
                Assert.Null(SaveLoad.LoadFile("missing.sav"));
            }
        }

        [Fact]
        public void SwipeDetectorReportsLongFlatSwipesOnly()
        {
            var swipe = new GameObject("swipe").AddComponent<SwipeDetector>();
            string seen = "";
            // A finger moving right (x from 100 to 900) raises OnMoveLeft and one moving left
            // raises OnMoveRight, which gives LR.
            swipe.OnMoveLeft += () => seen += "L";
            swipe.OnMoveRight += () => seen += "R";
            Action<float, float, float, float> drag = (x0, y0, x1, y1) =>
            {
                Input.SimulateTouch(new Touch { position = new Vector2(x0, y0), phase = TouchPhase.Began });
                EngineLoop.Step();
                Input.SimulateTouch(new Touch { position = new Vector2(x1, y1), phase = TouchPhase.Ended });
                EngineLoop.Step();
            };
            drag(100, 300, 900, 300);
            // This drag is accepted even though it ends 50 units off level. The next two are
            // refused: 500 units across is too short, and an 800 by 600 drag is too steep.
            drag(900, 300, 100, 350);
            drag(100, 300, 600, 300);   // under half the screen width
            drag(100, 100, 900, 700);   // too steep
            Assert.Equal("LR", seen);
        }

        static BoxCollider Item(Transform parent, float x)
        {
            var go = new GameObject("item");
            go.transform.parent = parent;
            go.transform.localPosition = new Vector3(x, 0, 0);
            var col = go.AddComponent<BoxCollider>();
            // A 40 by 40 collider centred at x, so it spans from x - 20 to x + 20.
            col.size = new Vector3(40, 40, 1);
            return col;
        }

        [Fact]
        public void ScrollWrapperDisablesItemsOutsideTheVisibleAreaAfterScrolling()
        {
            var root = new GameObject("scroll");
            var wrapper = root.AddComponent<ScrollWrapper>();
            wrapper.contentScrollView = root.AddComponent<UIScrollView>();
            wrapper.visibleContentCollider = root.AddComponent<BoxCollider>();
            // The visible area is 100 by 100 around the root, so x runs from -50 to 50.
            wrapper.visibleContentCollider.size = new Vector3(100, 100, 1);
            wrapper.itemContainer = new GameObject("grid").AddComponent<UIGrid>();
            wrapper.itemContainer.cellWidth = 80;
            BoxCollider first = Item(wrapper.itemContainer.transform, 0), second = Item(wrapper.itemContainer.transform, 80);
            // After one frame the item at 0 (from -20 to 20) lies inside and is enabled, while the
            // item at 80 (from 60 to 100) lies outside and is disabled.
            EngineLoop.Step();
            Assert.True(first.enabled);
            Assert.False(second.enabled);

            // Scrolled by -80: the items now sit at -80 (from -100 to -60, outside) and at 0
            // (inside).
            wrapper.itemContainer.transform.localPosition = new Vector3(-80, 0, 0);
            wrapper.contentScrollView.onStoppedMoving();
            // The check after scrolling stops is delayed: 0.1 s later nothing has changed, and by
            // 0.3 s the first item is disabled and the second enabled.
            EngineLoop.Step(0.1f);
            Assert.True(first.enabled);
            EngineLoop.Step(0.2f);
            Assert.False(first.enabled);
            Assert.True(second.enabled);
        }

        [Fact]
        public void RepositionableContainerLaysOutTheTableElseTheGridWithoutHiddenItems()
        {
            var grid = new GameObject("grid").AddComponent<UIGrid>();
            Item(grid.transform, 0).gameObject.SetActive(false);
            Transform shown = Item(grid.transform, 7).transform;
            // The table has no children and the grid is not used while a table is set, so the
            // shown item keeps its x of 7.
            var container = new RepositionableContainer { grid = grid, table = new GameObject("table").AddComponent<UITable>() };
            container.Reposition();
            Assert.Equal(7f, shown.localPosition.x);

            container.table = null;
            // Without a table the grid lays out only active children, so the shown item becomes
            // the first cell at 0.
            container.Reposition();
            Assert.Equal(0f, shown.localPosition.x);
        }

        [Fact]
        public void TextureSizeClipCropsTheCenterWithoutDistortion()
        {
            var widget = new GameObject("photo").AddComponent<UITexture>();
            widget.width = 100;
            widget.height = 100;
            // A 200 by 100 texture in a square widget shows half its width (0.5), centred with
            // 0.25 cut on each side. For the 50 by 200 texture the shown height is 50 / 200 = 0.25
            // and the offset is (1 - 0.25) / 2 = 0.375.
            TextureSizeClip.UpdateImage(widget, new Texture2D(200, 100));
            Assert.Equal(new Rect(0.25f, 0f, 0.5f, 1f), widget.uvRect);
            var tall = new Texture2D(50, 200);
            TextureSizeClip.UpdateImage(widget, tall);
            Assert.Equal(new Rect(0f, 0.375f, 1f, 0.25f), widget.uvRect);
            Assert.Same(tall, widget.mainTexture);
        }

        [Fact]
        public void ScreenshotMakerSavesAPngOfTheAskedSize()
        {
            var camera = new GameObject("camera").AddComponent<Camera>();
            // A unique temp file name; the file is deleted right after it is read.
            string file = Path.Combine(Path.GetTempPath(), "shot-" + Guid.NewGuid().ToString("N") + ".png");
            Assert.True(Utils.ScreenshotMaker.SaveScreenToFile(camera, file, null, 640, 360));
            byte[] png = File.ReadAllBytes(file);
            File.Delete(file);
            // Skipping 16 bytes passes the PNG signature and the IHDR chunk's length and type, so
            // the next eight bytes are its big-endian width and height.
            Assert.Equal(new byte[] { 0, 0, 2, 128, 0, 0, 1, 104 }, png.Skip(16).Take(8));   // IHDR width 640, height 360
            Assert.Null(camera.targetTexture);
            // No directory can be made under an existing file, so the save fails and returns
            // false.
            Assert.False(Utils.ScreenshotMaker.SaveScreenToFile(camera, Path.Combine(file, "no", "dir.png"), null));
        }

        [Fact]
        public void AreaSplitJoinsOverlappingHolesAndTilesTheArea()
        {
            var holes = new List<Rect> { new Rect(10, 10, 20, 20), new Rect(20, 20, 20, 20), new Rect(60, 60, 20, 20) };
            // The first two holes overlap (10 to 30 and 20 to 40), so they join into their
            // bounding rect from 10 to 40, and the separate hole stays as it is. The pieces'
            // borders split the 100 by 100 area into two halves at x = 50.
            List<AreaSplit.AreaPiece> pieces = AreaSplit.Split(new Rect(0, 0, 100, 100), holes, true);
            Assert.Equal(new[] { new Rect(10, 10, 30, 30), new Rect(60, 60, 20, 20) }, pieces.Select(p => p.includedRect));
            Assert.Equal(new[] { new Rect(0, 0, 50, 100), new Rect(50, 0, 50, 100) }, pieces.Select(p => p.borders));
        }

        [Fact]
        public void RectAndBoundsHelpersKeepEdgesOrdered()
        {
            var r = new Rect(0, 0, 10, 10);
            // Touching only at the corner (10, 10) counts as intersecting, so edges are inclusive;
            // starting at x 10.5 leaves a gap.
            Assert.True(RectHelper.Intersect(r, new Rect(10, 10, 5, 5)));
            Assert.False(RectHelper.Intersect(r, new Rect(10.5f, 0, 5, 5)));
            Assert.True(RectHelper.Contains(r, r));
            // This rect reaches x 11, past r's edge at 10; r does contain itself.
            Assert.False(RectHelper.Contains(r, new Rect(1, 1, 10, 1)));
            var flipped = new Rect(2, 1, 3, 4);
            RectHelper.Flip(ref flipped, true, true);
            // Flipping both axes mirrors about zero: x becomes -(2 + 3) = -5, y becomes -(1 + 4) =
            // -5, and the size is kept.
            Assert.Equal(new Rect(-5, -5, 3, 4), flipped);

            Bounds b = BoundsHelper.Create(new Vector3(4, 6, 0), new Vector3(0, 2, 0));
            BoundsHelper.Scale(ref b, 0.5f);
            // Create takes two corners in any order: min (0, 2) and max (4, 6) make a 4 by 4 box
            // around (2, 4). Scaling by 0.5 keeps the centre and halves the size to 2 by 2, so the
            // rect starts at (1, 3).
            Assert.Equal(new Rect(1, 3, 2, 2), b.ToRect2D());
        }

        [Fact]
        public void DiapasonWorksOnReversedRangesAndClampsAtItsEnds()
        {
            // The ends are given high then low; the length is still 6, Contains includes the end
            // -1 and ContainsStrict excludes it.
            var d = new Diapason(5, -1);
            Assert.Equal(6f, d.length);
            Assert.True(d.Contains(-1));
            Assert.False(d.ContainsStrict(-1));
            float v = 9;
            // 9 lies outside, so TryClamp moves it to the upper end 5 and returns true; 2 lies
            // inside, so it is left unchanged and the call returns false.
            Assert.True(d.TryClamp(ref v));
            Assert.Equal(5f, v);
            v = 2;
            Assert.False(d.TryClamp(ref v));
            Assert.Equal(2f, v);
        }
    }
}

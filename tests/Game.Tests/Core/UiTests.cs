/*
 * Exercises the slot list, tab panel, hint and interaction-sound components on hand-built object
 * trees, stepping the shared engine loop wherever a result arrives over time. TestSlotData names
 * each entry by its id, and TestSlotContent keeps the data it was last given, so a test can read
 * which entry a slot shows. The slot test checks that the grid fills in data order, that
 * ScrollToSlot springs the panel to a slot, and that a second Show replaces the slots. The tab
 * test follows cursor moves and index reports. The hint tests drive show and hide through the
 * animator's Hide flag and the hide clip's start message. The sound test checks that a click clip
 * plays, and stays silent when sounds are off.
 */
using System.Collections.Generic;
using HintSystem;
using Slots;
using SoundsSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests.Core
{
    /// <summary>
    /// Slot data whose name is its id string. The slot test expects the third grid child to be
    /// named c, matching the third entry.
    /// </summary>
    public class TestSlotData : BaseSlotData
    {
        public readonly string id;
        public TestSlotData(string id) { this.id = id; }
        public override string GetDataName() { return id; }
    }

    public class TestSlotContent : BaseSlotContent
    {
        public TestSlotData data;
        /// <summary>
        /// SetData casts, so this content only takes TestSlotData. DisableContent sets data back to
        /// null.
        /// </summary>
        public override void SetData(BaseSlotData d) { data = (TestSlotData)d; }
        public override void UpdateContent() { }
        public override void DisableContent() { data = null; }
    }

    /// <summary>Slots, tabs, hints and interaction sounds, through the game's own classes.</summary>
    [Collection("Engine")]
    public class UiTests
    {
        /// <summary>
        /// Creates a named object holding a new T component. It is parented under parent unless
        /// parent is null, in which case it stays at the root, as the prefabs here do.
        /// </summary>
        static T Child<T>(GameObject parent, string name) where T : Component
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.parent = parent.transform;
            return go.AddComponent<T>();
        }

        [Fact]
        public void SlotsFillFromDataAndScrollToASlot()
        {
            EngineLoop.Reset();
            GameObject root = new GameObject("root");
            UIPanel panel = Child<UIPanel>(root, "panel");
            UIScrollView scroll = panel.gameObject.AddComponent<UIScrollView>();
            // A vertical scroll view and a vertical grid with 100-unit cells make the slots stack
            // along y.
            scroll.movement = UIScrollView.Movement.Vertical;
            UIGrid grid = Child<UIGrid>(panel.gameObject, "grid");
            grid.arrangement = UIGrid.Arrangement.Vertical;
            grid.cellHeight = 100;
            OneGridSlotsContainer container = grid.gameObject.AddComponent<OneGridSlotsContainer>();
            container.grid = grid;
            UIWidget slotWidget = Child<UIWidget>(null, "slot");
            BaseSlotsController controller = Child<BaseSlotsController>(root, "controller");
            controller.slotPrefab = slotWidget.gameObject.AddComponent<BaseNGUISlot>();
            controller.slotContentPrefab = Child<TestSlotContent>(null, "content");
            controller.contentBank = new GameObject("bank");
            // Four visible rows of one slot each cover the three entries shown.
            controller.visibleRowsCount = 4;
            controller.slotsInRow = 1;
            controller.mPanel = panel;
            controller.mScroll = scroll;
            controller.Init(container);

            var data = new List<BaseSlotData> { new TestSlotData("a"), new TestSlotData("b"), new TestSlotData("c") };
            controller.Show(data, null);
            Assert.Equal(3, grid.transform.childCount);
            Assert.Equal("c", grid.transform.GetChild(2).name);
            var contents = grid.GetComponentsInChildren<TestSlotContent>();
            Assert.Equal(3, contents.Length);
            // Entry b, second in the list, sits in grid child 1, so slots follow the data order.
            Assert.Equal("b", grid.transform.GetChild(1).GetComponentInChildren<TestSlotContent>().data.id);

            // The panel springs to the slot's negated local y (x stays).
            float targetY = -panel.transform.InverseTransformPoint(grid.transform.GetChild(2).position).y;
            // The target is taken from slot 2's position before scrolling. The test then waits up
            // to 5 s for the SpringPanel to turn itself off and compares to one decimal place.
            float x = panel.transform.localPosition.x;
            controller.ScrollToSlot(2);
            EngineLoop.RunUntil(() => !panel.GetComponent<SpringPanel>().enabled, 5f);
            Assert.Equal(targetY, panel.transform.localPosition.y, 1);
            Assert.Equal(x, panel.transform.localPosition.x, 1);

            // Shown again without a Clear (a tab's new list): only the new slots, each with its entry.
            controller.Show(new List<BaseSlotData> { new TestSlotData("d"), new TestSlotData("e") }, null);
            // One step runs before the count so that any deferred changes to the grid settle. The
            // three old slots must be down to two.
            EngineLoop.Step();
            Assert.Equal(2, grid.transform.childCount);
            Assert.Equal("e", grid.transform.GetChild(1).GetComponentInChildren<TestSlotContent>().data.id);
        }

        [Fact]
        public void TabPanelMovesTheCursorAndReportsTheTab()
        {
            EngineLoop.Reset();
            GameObject root = new GameObject("tabs");
            GameObject scroll = new GameObject("scroll");
            scroll.transform.parent = root.transform;
            TweenPosition cursor = Child<TweenPosition>(scroll, "cursor");
            cursor.duration = 0.2f;
            // The cursor tween starts disabled. After OpenTab and up to 2 s of steps, it must sit
            // at the opened icon's height.
            cursor.enabled = false;
            TabPanel panel = root.AddComponent<TabPanel>();
            panel.scrollPanel = scroll.transform;
            panel.cursorTweener = cursor;
            panel.IconsScale = 1f;
            // The icons grid has no parent. Its three TabIcon children, spaced 100 units apart
            // vertically, give each tab a distinct y.
            UIGrid icons = Child<UIGrid>(null, "icons");
            icons.arrangement = UIGrid.Arrangement.Vertical;
            icons.cellHeight = 100;
            for (int i = 0; i < 3; i++) Child<TabIcon>(icons.gameObject, "icon" + i);
            panel.Init(icons);

            var opened = new List<int>();
            // Each reported index is appended, so opened keeps the order of the reports.
            panel.OnNewIndex += opened.Add;
            // OpenTab with false is awaited through RunUntil, while the later call with true is
            // asserted with no step between.
            panel.OpenTab(2, false);
            EngineLoop.RunUntil(() => opened.Count > 0, 2f);
            Assert.Equal(2, opened[0]);
            Assert.Equal(panel.GetIcon(2).position.y, cursor.transform.position.y, 2);

            // A click message on icon 1 must also open tab 1 and report it.
            panel.GetIcon(1).SendMessage("OnClick");
            EngineLoop.RunUntil(() => opened.Count > 1, 2f);
            Assert.Equal(1, opened[1]);
            panel.OpenTab(0, true);
            Assert.Equal(0, opened[2]);
            // iconIndex follows the tab opened last.
            Assert.Equal(0, panel.iconIndex);
        }

        [Fact]
        public void HintShowsTextThenHidesAfterItsDelay()
        {
            EngineLoop.Reset();
            GameObject go = new GameObject("hint");
            AnimatedHint hint = go.AddComponent<AnimatedHint>();
            hint.animator = go.AddComponent<Animator>();
            AnimatedHintContent content = go.AddComponent<AnimatedHintContent>();
            content.messageLabel = go.AddComponent<UILabel>();
            hint.content = content;
            // Set by the OnHideEnd handler, which is expected to fire when the hide clip's start
            // message arrives.
            bool hidden = false;
            hint.OnHideEnd += () => hidden = true;

            // The hint gets a 1 s delay, and the test steps up to 3 s for the animator's Hide flag
            // to be raised.
            hint.Show(new StringHintInfo("ET_HINT", 1f));
            Assert.True(hint.isShowing);
            Assert.Equal("ET_HINT", content.messageLabel.text);
            Assert.False(hint.animator.GetBool("Hide"));
            Assert.True(EngineLoop.RunUntil(() => hint.animator.GetBool("Hide"), 3f));
            // the hide clip's start event
            go.SendMessage("OnAnimaitonStart");
            Assert.True(hidden);
            Assert.False(hint.isShowing);
        }

        [Fact]
        public void TopPanelHintShowsForAWidgetAndMovesToAnother()
        {
            EngineLoop.Reset();
            GameObject prefab = new GameObject("hintPrefab");
            AnimatedHint hintPrefab = prefab.AddComponent<AnimatedHint>();
            hintPrefab.animator = prefab.AddComponent<Animator>();
            AnimatedHintContent content = prefab.AddComponent<AnimatedHintContent>();
            content.messageLabel = Child<UILabel>(prefab, "label");
            hintPrefab.content = content;
            TopPanelHintController controller = Child<TopPanelHintController>(null, "hints");
            controller.hintPrefab = hintPrefab;
            GameObject gold = new GameObject("gold"), energy = new GameObject("energy");

            // The shown hint is expected under the gold widget, carrying the given text.
            controller.ShowHint(gold, "ET_GOLD");
            AnimatedHint shown = gold.GetComponentInChildren<AnimatedHint>();
            Assert.True(shown.isShowing);
            Assert.Equal("ET_GOLD", shown.GetComponentInChildren<UILabel>().text);

            // A hint for another widget first sets Hide on the current one. Only after its hide
            // start message and one step is gold left without a hint, with energy holding a new
            // one.
            controller.ShowHint(energy, "ET_ENERGY");
            Assert.True(shown.animator.GetBool("Hide"));
            shown.SendMessage("OnAnimaitonStart");
            EngineLoop.Step();
            Assert.Null(gold.GetComponentInChildren<AnimatedHint>());
            AnimatedHint next = energy.GetComponentInChildren<AnimatedHint>();
            Assert.Equal("ET_ENERGY", next.GetComponentInChildren<UILabel>().text);
            // Calling Hide directly takes the same path: the start message ends the showing state.
            next.Hide();
            next.SendMessage("OnAnimaitonStart");
            Assert.False(next.isShowing);
        }

        [Fact]
        public void InteractionPlaysItsClip()
        {
            EngineLoop.Reset();
            AudioClip clip = new AudioClip();
            clip.name = "button_click";
            clip.length = 1f;
            // The clip is registered under Sounds/ plus the event's name. The interact manager's
            // source must then hold this clip and be playing.
            Resources.Add("Sounds/button_click", clip);
            SoundHelper.PlayInteractSound(E_InteractEvents.button_click);
            AudioSource source = ResourceSingletonBehaviour<AudioSystem>.instance.interactSoundManager.GetComponentInChildren<AudioSource>();
            Assert.Same(clip, source.clip);
            Assert.True(source.isPlaying);

            // Sounds switched off in the settings: nothing plays.
            source.Stop();
            // The source has already been stopped, so isPlaying staying false means nothing new
            // started. The settings are parsed from an empty JSON object before sounds are turned
            // off. The finally block turns sounds back on and resets the settings even if the
            // assertion fails, so later tests in the collection start with sounds on.
            User.instance.settings.Parse(new SimpleJSON.JSONClass());
            Settings.soundsEnabled = false;
            try
            {
                SoundHelper.PlayInteractSound(E_InteractEvents.button_click);
                Assert.False(source.isPlaying);
            }
            finally
            {
                Settings.soundsEnabled = true;
                User.instance.settings.Reset();
            }
        }
    }
}

/*
 * Tests the data-storage asset and its nodes. Adding copies nodes into an asset and removing shuts
 * one down. Transform nodes follow each other's registered instances, URL buttons build their text
 * from localisation keys and raise events when pressed, and selector nodes report which enum
 * values they hold. Each test works on a new asset and a node map shared by its Add calls. The
 * scene helper places the asset under a storage and a manager whose converter reads the fixed text
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DallaVo.Ui;
using Template;
using UnityEngine;
using Xunit;
using Mode = DallaVo.Ui.UiDataStorageNodeTransform.FollowMode;

namespace Tests
{
    public class DataStorageTests : IDisposable
    {
        /// <summary>
        /// The cases expect {title} to take the title node's text and {url} the button's URL. "foo"
        /// refers to itself, and its placeholder is expected to stay as written.
        /// </summary>
        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
            { { "link", "Read the {title} at {url}" }, { "title", "policy" }, { "foo", "{foo} at {url}" } };

        private readonly UiDataStorageAsset asset;
        /// <summary>
        /// Filled by AddNode and kept for the whole test, so later adds reuse copies already made
        /// of the nodes they reference.
        /// </summary>
        private UiDataStorageNode.ReferenceMap map;

        public DataStorageTests()
        {
            Reset();
            asset = ScriptableObject.CreateInstance<UiDataStorageAsset>();
        }

        public void Dispose() => Reset();

        private static void Reset()
        {
            StandIn.Clear();
            ((List<UiDataStorage>)typeof(UiPanel).GetField("dataStorages", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        }

        private static T Node<T>(params (string, object)[] fields) where T : ScriptableObject =>
            StandIn.Deserialise(ScriptableObject.CreateInstance<T>(), fields);

        /// <summary>
        /// The URL is always "U". The display and title texts are localisation-value nodes keyed by
        /// the given keys, which may be null.
        /// </summary>
        private static UiDataStorageNodeUrlButton Button(string display, string title, bool openUrl) => Node<UiDataStorageNodeUrlButton>(("url", "U"), ("openUrl", openUrl),
            ("displayText", Node<UiDataStorageNodeLocalisationValue>(("key", display))), ("titleText", Node<UiDataStorageNodeLocalisationValue>(("key", title))));

        /// <summary>
        /// Returns the asset's copy, not the node passed in.
        /// </summary>
        private T Add<T>(T original) where T : UiDataStorageNode => asset.AddNode(ref map, original);

        /// The asset's storage in a UiManager's list; the manager wakes once its converter is set.
        private (GameObject, UiDataStorage, UiManager) Scene()
        {
            var gameObject = new GameObject("Interface");
            gameObject.SetActive(false);
            var storage = StandIn.Load<UiDataStorage>(gameObject, ("asset", asset));
            var manager = StandIn.Load<UiManager>(gameObject, ("dataStorages", new List<UiDataStorage> { storage }));
            // The converter indexes the table directly, so a key missing from it throws
            // KeyNotFoundException.
            manager.LocalisationConverter = key => Texts[key];
            gameObject.SetActive(true);
            return (gameObject, storage, manager);
        }

        [Fact]
        public void StoragesInitialiseAndShutDownTheirNodes()
        {
            var button = Add(Button("link", "title", false));
            var followed = Add(Node<UiDataStorageNodeTransform>());
            var follower = Add(Node<UiDataStorageNodeTransform>());
            follower.FollowOtherElement(followed, Mode.Position, Vector3.zero);
            Assert.Equal("link", button.FormattedText); // no manager yet: the key as text

            var (gameObject, storage, manager) = Scene();
            Assert.Same(manager, asset.Manager);
            // The link text with {title} replaced by "policy" and {url} by U.
            Assert.Equal("Read the policy at U", button.FormattedText);
            // Registering puts the storage into UiPanel's static list exactly once.
            UiPanel.RegisterDataStorage(storage);
            Assert.Single(UiPanel.DataStorages, storage);
            Assert.Same(asset, StandIn.Load<UiDataStorageLoader>(gameObject, ("asset", asset)).UiAsset);

            // Destroying the object is expected to detach the manager from the asset and to end
            // the following set up earlier.
            UnityEngine.Object.Destroy(gameObject);
            Assert.Null(asset.Manager);
            Assert.False(follower.IsInFollowMode);
        }

        [Fact]
        public void AddNodeCopiesTheNodeAndTheNodesItReferences()
        {
            Scene();
            var original = Button("link", "title", false);
            var display = original.displayText;
            var copy = Add(original);
            // Adding the same original twice with the same map makes two button copies that share
            // one copy of each referenced node.
            var second = Add(original);

            Assert.NotSame(original, copy);
            Assert.Same(display, original.displayText);
            // The original and its referenced nodes are left untouched: no asset is set and no
            // text is assigned.
            Assert.Null(original.asset);
            Assert.Null(display.AssignedText);
            Assert.Same(asset, copy.displayText.asset);
            Assert.Same(asset, copy.titleText.asset);
            Assert.Same(copy.displayText, second.displayText); // one copy for each original
            // Both button copies come ahead of the two referenced copies in the storage list.
            Assert.Equal(new UiDataStorageNode[] { copy, second, copy.displayText, copy.titleText }, asset.DataStorage);
            Assert.Equal("Read the policy at U", copy.FormattedText);
        }

        [Fact]
        public void RemoveNodeTakesOutAndShutsDownOneNode()
        {
            var followed = Add(Node<UiDataStorageNodeTransform>());
            var follower = Add(Node<UiDataStorageNodeTransform>());
            follower.FollowOtherElement(followed, Mode.Position, Vector3.zero);

            // Removing the follower takes it out of the list, ends its following and destroys it,
            // so comparing it with null gives true.
            asset.RemoveNode(typeof(UiDataStorageNodeTransform), follower);
            Assert.Equal(new UiDataStorageNode[] { followed }, asset.DataStorage);
            Assert.False(follower.IsInFollowMode);
            Assert.True(follower == null);
            asset.RemoveNode(typeof(UiDataStorageNodeTransform), followed);
            Assert.Empty(asset.DataStorage);
            // The asset has never held a node of this type, so removing under that type throws.
            Assert.Throws<KeyNotFoundException>(() => asset.RemoveNode(typeof(UiDataStorageNodeTextAnchorValue), followed));
        }

        [Theory]
        [InlineData(Mode.Position, "a")]
        [InlineData(Mode.Position, null)]
        [InlineData(Mode.Rectangle, "a")]
        [InlineData(Mode.Rectangle, null)]
        public void TransformFollowerCopiesFollowedInstancePlusOffset(Mode mode, string id)
        {
            var followed = Add(Node<UiDataStorageNodeTransform>());
            var follower = Add(Node<UiDataStorageNodeTransform>());
            // The offset is (10, 50). The null-id cases still pick up the instance registered as
            // "a".
            follower.FollowOtherElement(followed, mode, new Vector3(10, 50), id);
            followed.RegisterInstance("a", true, new Vector3(100, 200), new Rect(50, 150, 100, 100), 0);

            // Position mode adds the offset to the position, (100 + 10, 200 + 50) = (110, 250),
            // and leaves the rectangle at its default. Rectangle mode moves the rect's corner
            // instead, (50 + 10, 150 + 50) = (60, 200), keeping its size and leaving the position
            // at zero.
            Assert.Equal(mode == Mode.Position ? new Vector3(110, 250) : Vector3.zero, follower.screenPosition.Value);
            Assert.Equal(mode == Mode.Rectangle ? new Rect(60, 200, 100, 100) : default, follower.screenRectangle.Value);
        }

        [Theory]
        [InlineData("other id")]
        [InlineData("unfollow")]
        [InlineData("remove")]
        [InlineData("shutdown")]
        public void TransformFollowerStops(string stop)
        {
            var followed = Add(Node<UiDataStorageNodeTransform>());
            var follower = Add(Node<UiDataStorageNodeTransform>());
            // This registration comes before the follow starts. The "other id" case ends at zero,
            // so the follower does not take up an earlier registration.
            followed.RegisterInstance("a", true, new Vector3(1, 1), default, 0);
            follower.FollowOtherElement(followed, Mode.Position, Vector3.zero, "a");

            if (stop == "unfollow") follower.UnfollowOtherElement();
            if (stop == "remove") asset.RemoveNode(typeof(UiDataStorageNodeTransform), follower);
            if (stop == "shutdown") asset.Shutdown();
            // The "other id" case registers "b", which a follower of "a" ignores. The other cases
            // register "a" after following has ended.
            followed.RegisterInstance(stop == "other id" ? "b" : "a", true, new Vector3(9, 9), default, 0);
            Assert.Equal(Vector3.zero, follower.screenPosition.Value);
        }

        [Theory]
        [InlineData("link", "title", "Read the policy at U")]
        [InlineData(null, "title", "U")] // no display text
        [InlineData("link", null, "Read the U at U")] // no title
        [InlineData("foo", "title", "{foo} at U")]
        public void UrlButtonFillsLocalisedText(string display, string title, string expected)
        {
            // A null display key leaves only the URL. A null title key puts the URL where the
            // title would go. The self-referencing "foo" keeps its placeholder.
            Scene();
            Assert.Equal(expected, Add(Button(display, title, false)).FormattedText);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UrlButtonPressRaisesEventsAndOpensUrl(bool openUrl)
        {
            var button = Add(Button("link", "title", openUrl));
            var raised = new List<string>();
            button.pressedAction += () => raised.Add("pressed");
            button.pressedActionShared += node => raised.Add(node == button ? "shared" : "other");
            button.pressedActionWithData += raised.Add;

            // Pressing needs no manager. The plain, shared and data events run in that order, with
            // the data event receiving the URL, and the URL opens only when openUrl is set.
            button.OnPressed(null);
            Assert.Equal(new[] { "pressed", "shared", "U" }, raised);
            Assert.Equal(openUrl ? new[] { "U" } : new string[0], StandIn.OpenedUrls);
        }

        [Fact]
        public void TextAnchorValueCopyKeepsItsAnchor()
        {
            var original = Node<UiDataStorageNodeTextAnchorValue>(("value", TextAnchor.LowerRight));
            // The copy is a new object that keeps the serialised anchor.
            var copy = Add(original);
            Assert.NotSame(original, copy);
            Assert.Equal(TextAnchor.LowerRight, copy.Value);
        }

        /// Also the consent panel: a node holding the consent screen's nodes, added like any node.
        [Fact]
        public void SelectorsSelectOneValueOrSeveralFlags()
        {
            var mode = Node<UiDataStorageNodeSelectorGdprMode>(("selected", BaseTemplateGameManager.GdprMode.Settings));
            // Only the consent panel is added; its mode selector is referenced but not added
            // itself.
            var gdpr = Add(Node<UiDataPanelGdpr>(("modeSelector", mode)));
            var layout = Add(Node<UiDataStorageNodeSelectorContinueLayout>(("selected", TemplateGameManager.ContinueLayout.Double)));
            var state = Add(Node<UiDataStorageNodeSelectorContinueState>(("selected", TemplateGameManager.ContinueButton.Advert | TemplateGameManager.ContinueButton.Purchase)));

            Assert.Contains(gdpr, asset.UiDataStorage);
            // Settings is the second of the four consent modes, so only that one is selected.
            Assert.Equal(new[] { false, true, false, false }, Enum.GetValues<BaseTemplateGameManager.GdprMode>().Select(gdpr.modeSelector.IsSelected));
            Assert.Equal(new[] { false, true }, Enum.GetValues<TemplateGameManager.ContinueLayout>().Select(layout.IsSelected));
            // The continue-button selector holds flags, so Advert and Purchase together select the
            // last two of the three values.
            Assert.Equal(new[] { false, true, true }, Enum.GetValues<TemplateGameManager.ContinueButton>().Select(state.IsSelected));
        }
    }
}

/*
 * Tests the window manager singleton through message boxes, the wait window, battle results, chest
 * opening, opponent search, highlight helpers, and closing and restarting windows. Each test calls
 * TestEngine.Fresh first, then opens windows through their static Show helpers or
 * Manager.ShowWindow. It presses buttons with UICamera.Click on children found by name through
 * TestEngine.Child. It then checks Manager.windows, the active window and the callbacks that ran.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using M3;
using Model;
using Model.Impl.Chest;
using NorleTia.WinSystem;
using UI.Windows;
using UI.Windows.Common;
using UI.Windows.Match3;
using UI.Windows.Match3.View.HighlightedObject;
using UI.Windows.Match3.Wnd;
using UI.Windows.Match3.Wnd.LookingForOpp;
using UI.Windows.Match3.Wnd.MessageBox;
using UI.Windows.Match3.Wnd.OpenChest;
using UI.Windows.Match3.Wnd.Wait;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WindowTests
    {
        /// <summary>
        /// Expression-bodied, so WinManager.instance is read anew on each use rather than held in a
        /// field.
        /// </summary>
        private static WinManager Manager => WinManager.instance;

        [Fact]
        public void MessageBox_Buttons()
        {
            // Resets shared state first so windows left by other tests do not shift the indexes
            // used below.
            TestEngine.Fresh();
            var seen = new List<WindowInfo>();
            // Only the Yes button has a callback, and it records which window is active at the
            // moment it runs.
            WndMessageBox.ShowLocalized("ET_NO_USER_DECKS", new[]
            {
                new MessageBoxButtonInfo {type = MessageBoxButtonType.Yes, onPressButton = () => seen.Add(Manager.GetActiveWindow())},
                new MessageBoxButtonInfo {type = MessageBoxButtonType.No}
            });
            WndMessageBox.ShowMessage("card added", () => seen.Add(Manager.GetActiveWindow()));
            // Cast throws if any open window is not a WndMessageBox; the next assertion shows the
            // list is kept in the order the boxes were shown.
            var boxes = Manager.windows.Cast<WndMessageBox>().ToArray();
            Assert.Equal(new[] {"ET_NO_USER_DECKS", "card added"}, boxes.Select(x => x.info.text));

            // Each press closes its box first, then runs the button's callback.
            UICamera.Click(TestEngine.Child(boxes[1], "close"));
            // Trace: closing boxes[1] leaves boxes[0] active, so its callback records
            // boxes[0].info. Pressing yes on boxes[0] then leaves nothing open, so it records
            // null.
            UICamera.Click(TestEngine.Child(boxes[0], "yes"));
            Assert.Equal(new WindowInfo[] {boxes[0].info, null}, seen);

            // Reuses the first box's button list; No has no callback, and pressing it still closes
            // the box and leaves the manager empty.
            WndMessageBox.ShowLocalized("ET_NO_USER_DECKS", boxes[0].info.buttons);
            UICamera.Click(TestEngine.Child(Manager.windows[0], "no"));
            Assert.Empty(Manager.windows);
        }

        [Fact]
        public void WaitWindow_Closing()
        {
            TestEngine.Fresh();
            // Show returns the delegate that closes this wait window.
            Action close = WaitWindow.Show();
            Window wait = Manager.windows[0];
            WndMessageBox.ShowMessage("over it", (Action)null);

            // Calling the close delegate twice is accepted. Only the wait window goes, and the
            // message box opened above it stays open.
            close();
            close();
            Assert.False(Manager.IsWindowOpened(EWindowType.Wait));
            Assert.True(Manager.IsWindowOpened(EWindowType.MessageBox));
            // The wait window compares through Unity's object equality, so it reads as null only
            // once destroyed, and that happens after a frame runs, not inside close.
            Engine.RunFrame();
            Assert.True(wait == null);
        }

        [Fact]
        public void WinLooseBattle_GetOrder()
        {
            TestEngine.Fresh();
            var order = new List<string>();
            Action<WindowInfo> closed = x => order.Add("closed " + (EWindowType)x.windowType.value);
            Manager.OnWindowClosed += closed;
            Manager.ShowWindow(new WndAreYouHereInfo(null));
            // The expected order holds one "closed AreYouHere", so closing a type that is no
            // longer open raises no OnWindowClosed event.
            Manager.CloseWindow(EWindowType.AreYouHere);
            Manager.CloseWindow(EWindowType.AreYouHere);

            // The callback logs "True", so it runs while the battle window is still active, before
            // its close event fires. This is the reverse of the message box order.
            WndWinLooseBattle.Show(new WinLooseBattleInfo(), () => order.Add("get, open " + (Manager.GetActiveWindow() != null)));
            // Re-shown on every events change while pending: still one window.
            WndWinLooseBattle.Show(new WinLooseBattleInfo(), () => order.Add("second"));
            // Single() proves the second Show opened no extra window, and "second" is missing from
            // the order, so the first call's callback is the one kept.
            UICamera.Click(TestEngine.Child(Manager.windows.Single(), "get"));
            // Unsubscribed before asserting so the handler adds nothing more to order.
            Manager.OnWindowClosed -= closed;

            Assert.Equal(new[] {"closed AreYouHere", "get, open True", "closed WinLooseBattle"}, order);
            Assert.Null(Manager.GetActiveWindow());
        }

        [Fact]
        public void OpenChest_Content()
        {
            TestEngine.Fresh();
            // The window opens before any chest content exists, so its info starts with a null
            // content.
            var info = new OpenChestWindowInfo(ChestVisualTypes.None);
            Manager.ShowWindow(info);
            var window = (OpenChestWindow)Manager.windows.Single();
            Assert.Null(window.info.content);

            int got = 0;
            var content = new OpenChestInfo {title = "wooden", Contents = new[] {new ChestContent {Count = 20, ChestContentType = ChestContentTypes.None}}};
            // Content arrives later through the info object, and the window sees the very same
            // instance.
            info.OnChestContentRecieved(content, () => got++);
            Assert.Same(content, window.info.content);
            // Labels are built only after a frame runs; the entry with Count 20 and type None
            // renders as "20 None".
            Engine.RunFrame();
            Assert.Equal(new[] {"20 None"}, TestEngine.Labels(window));
            // Pressing get runs the content callback exactly once and closes the chest window.
            UICamera.Click(TestEngine.Child(window, "get"));
            Assert.Equal(1, got);
            Assert.False(Manager.IsWindowOpened(EWindowType.OpenChest));
        }

        [Fact]
        public void LookingForOpponent_Request()
        {
            TestEngine.Fresh();
            var request = new FakeRequest();
            int found = 0;
            Manager.ShowWindow(new LookingForOpponentWindowInfo(EFaction.Unknown, request, null, () => found++));
            // The request's accept event closes the search window and runs the found callback.
            request.Accept();
            Assert.Equal(1, found);
            Assert.Null(Manager.GetActiveWindow());
            // A second accept does not raise found again, so the closed window no longer acts on
            // the request.
            request.Accept();
            Assert.Equal(1, found);

            // With a null found callback, cancelling the request still closes the window.
            Manager.ShowWindow(new LookingForOpponentWindowInfo(EFaction.Unknown, request, null, null));
            request.Cancel();
            Assert.Null(Manager.GetActiveWindow());
        }

        [Fact]
        public void Highlight_Restore()
        {
            TestEngine.Fresh();
            var parent = new GameObject("parent").transform;
            var target = new GameObject("target");
            var child = new GameObject("child");
            target.transform.parent = parent;
            child.transform.parent = target.transform;
            target.transform.localPosition = new Vector3(1, 2);
            // The child gets its own layer 3 so the test can show that each object's previous
            // layer is restored, not the target's.
            child.layer = 3;
            var highlightRoot = new GameObject("highlight").transform;
            // The highlight root sits away from the origin, so a position left shifted by the move
            // would show up in the local position check after disposal.
            highlightRoot.position = new Vector3(5, 5);

            // While alive, the layer highlight puts the target and its children on layer 9.
            // Disposing returns each one to its own old layer: 0 for target, 3 for child.
            using (new LayerBasedHighlightedObject(target, 9))
            {
                Assert.Equal(new[] {9, 9}, new[] {target.layer, child.layer});
            }
            Assert.Equal(new[] {0, 3}, new[] {target.layer, child.layer});

            // The hierarchy highlight moves the target under the highlight root. Disposing puts it
            // back under its old parent at local position (1, 2).
            using (new HierarchyBasedHighlightedObject(target, highlightRoot))
            {
                Assert.Same(highlightRoot, target.transform.parent);
            }
            Assert.Same(parent, target.transform.parent);
            Assert.Equal(new Vector3(1, 2), target.transform.localPosition);
        }

        [Fact]
        public void Manager_CloseNotOpen_ActiveWindow()
        {
            TestEngine.Fresh();
            // Closing a type that is not open on an empty manager does nothing and throws nothing.
            Manager.CloseWindow(EWindowType.AreYouHere);
            Assert.Null(Manager.GetActiveWindow());

            int pressed = 0;
            var here = new WndAreYouHereInfo(() => pressed++);
            // Assert.Same at the later step shows the second AreYouHere show keeps this first
            // info, not the new one.
            Manager.ShowWindow(here);
            // The timer re-shows it on every update: the open one stays.
            Manager.ShowWindow(new WndAreYouHereInfo(null));
            // Two windows are open and the last one shown is active.
            Manager.ShowWindow(new BadConnectionWindowInfo(null));
            Assert.Equal(2, Manager.windows.Count);
            Assert.IsType<BadConnectionWindowInfo>(Manager.GetActiveWindow());
            Assert.True(Manager.IsWindowOpened((M3WindowType)EWindowType.AreYouHere));

            // Closing the top window makes the one below it active again.
            Manager.CloseWindow(EWindowType.BadConnection);
            Assert.Same(here, Manager.GetActiveWindow());
            UICamera.Click(TestEngine.Child(Manager.windows[0], "here"));
            Assert.Equal(1, pressed);
            Assert.Null(Manager.GetActiveWindow());

            WaitWindow.Show();
            // CloseWindow also takes a WindowType, here reached by casting through M3WindowType.
            Manager.CloseWindow((WindowType)(M3WindowType)EWindowType.Wait);
            Assert.Null(Manager.GetActiveWindow());
        }

        [Fact]
        public void Manager_Restart()
        {
            TestEngine.Fresh();
            var host = new GameObject("permanent");
            // Windows are parented under this manager's transform, as the later check on the
            // message box shows.
            var windowManager = host.AddComponent<WindowManager>();
            var blackout = new GameObject("blackout").AddComponent<WindowBlackout>();
            // Init hides the blackout while no window is open.
            blackout.Init();
            Assert.False(blackout.gameObject.activeSelf);

            WaitWindow.Show();
            WndMessageBox.ShowMessage("restart", (Action)null);
            // The blackout shows as soon as windows are open.
            Assert.True(blackout.gameObject.activeSelf);
            Assert.Same(host.transform, Manager.windows[1].transform.parent);

            // Restart closes every window and hides the blackout again.
            windowManager.Restart();
            Assert.Empty(Manager.windows);
            Assert.False(blackout.gameObject.activeSelf);
        }

        /// <summary>
        /// IBattleRequest stub in which only Accept and Cancel act. They raise the request events,
        /// with null battle info for an accept, and every other member does nothing.
        /// </summary>
        private class FakeRequest : IBattleRequest
        {
            public event Action<IActiveBattleInfo> RequestAccepted;
            public event Action RequestCancelled;

            public void Accept() => RequestAccepted?.Invoke(null);

            public void Cancel() => RequestCancelled?.Invoke();

            public IActiveBattleInfo activeBattleInfo => null;
            public void Match3FinalMove(PointsPath pathRemainings) { }
            public void Match3PartialMove(PointsPath pathSteps) { }
            public void StartMatch3Timer() { }
            public void SendUserIsActive() { }
            public void PlaceCard(int card, int cell) { }
            public void UseHeroAbility(int cell) { }
            public void StartRequest() { }
            public void CancelRequest() { }
            public void Dispose() { }
        }
    }
}

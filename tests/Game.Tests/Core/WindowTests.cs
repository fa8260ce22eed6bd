/*
 * Drives the window manager's modal dialog and its queue: each test restarts the shared WinManager
 * singleton, opens dialogs through WinHelper, presses buttons or calls Close, and sends the
 * animation-end messages itself to move a dialog from opening to closed. A single ModalDialog
 * object is reused for every dialog, so a test reads its labels after each step. Later windows
 * wait in the manager's queue until the open dialog has finished closing and a frame has run.
 */
using UnityEngine;
using winSystem;
using Xunit;

namespace Game.Tests.Core
{
    /// <summary>
    /// Windows and dialogs: WinHelper opens a modal dialog through the WinManager, a button runs its
    /// action and closes the dialog through its open/close animation, and further windows queue.
    /// The stand-in has no animation clips, so the animation's end events are sent as the clip would.
    /// </summary>
    [Collection("Engine")]
    public class WindowTests : System.IDisposable
    {
        /// <summary>
        /// Runs after every test, so a window left open or queued by one test does not reach the
        /// next test of the Engine collection.
        /// </summary>
        public void Dispose()
        {
            Singleton<WinManager>.instance.Restart();
        }

        static WinManager Fresh()
        {
            // Every test starts here: the frame loop is reset first, then the shared manager is
            // restarted.
            EngineLoop.Reset();
            WinManager wm = Singleton<WinManager>.instance;
            wm.Restart();
            return wm;
        }

        static ModalDialog Dialog(WinManager wm)
        {
            return (ModalDialog)wm.GetWindow(BaseWindow.EType.ModalDialog);
        }

        [Fact]
        public void ModalDialogShowsTextAndButtons()
        {
            WinManager wm = Fresh();
            TestEnv.LoadTexts();
            // TestEnv.LoadTexts has already run, so the button tags are translated; both button
            // actions are empty.
            WinHelper.ShowInfoMessageWithAction("ET_TEXT", "ET_OK", () => { }, "ET_CANCEL", () => { });
            Assert.True(wm.IsWindowOpened(BaseWindow.EType.ModalDialog));
            ModalDialog dlg = Dialog(wm);
            Assert.True(dlg.gameObject.activeSelf);
            Assert.Equal("ET_TEXT", dlg.textLabel.text); // a tag without a text reads as itself
            Assert.Equal("ОК", dlg.button1.label.text);
            Assert.True(dlg.button2.gameObject.activeSelf);
            Assert.Equal("Отмена", dlg.button2.label.text);
            Assert.Same(dlg, wm.GetActiveWindow());
        }

        [Fact]
        public void ButtonRunsActionAndClosesAfterAnimation()
        {
            WinManager wm = Fresh();
            int clicks = 0, closed = 0;
            wm.OnWindowClosed += t => closed++;
            WinHelper.ShowInfoMessageWithAction("ET_TEXT", "ET_OK", () => clicks++);
            ModalDialog dlg = Dialog(wm);
            Assert.False(dlg.button2.gameObject.activeSelf);
            Animator animator = dlg.GetComponent<Animator>();
            Assert.True(animator.GetBool("Show"));
            // Reports the open animation as finished, so the clicks below meet a fully opened
            // dialog.
            dlg.SendMessage("OnOpenAnimationFinished");

            int closing = 0;
            dlg.OnWinStartClosing += w => closing++;
            // The second click and the Close during the close animation change nothing: the action
            // and OnWinStartClosing each run once.
            dlg.button1.OnClick();
            dlg.button1.OnClick();
            dlg.Close(); // closed again while its close animation plays
            Assert.Equal(1, clicks);
            Assert.Equal(1, closing);
            Assert.True(animator.GetBool("Hide"));
            // The manager already counts the dialog as closed, but OnWindowClosed waits and the
            // object stays active until the close animation ends.
            Assert.False(wm.IsWindowOpened(BaseWindow.EType.ModalDialog));
            Assert.Equal(0, closed);
            Assert.True(dlg.gameObject.activeSelf);

            // This event ends the close: OnWindowClosed fires once, the object is deactivated and
            // its info is cleared.
            dlg.SendMessage("OnCloseAnimationFinished");
            Assert.Equal(1, closed);
            Assert.False(dlg.gameObject.activeSelf);
            Assert.Null(dlg.GetInfo());
        }

        [Fact]
        public void SecondDialogWaitsForTheFirst()
        {
            WinManager wm = Fresh();
            WinHelper.ShowInfoMessage("ET_FIRST");
            WinHelper.ShowInfoMessage("ET_SECOND");
            ModalDialog dlg = Dialog(wm);
            Assert.Equal("ET_FIRST", dlg.textLabel.text);
            // There is only one dialog object, so the second message waits in the queue.
            Assert.Equal(1, wm.QueuedWindowsCount);

            dlg.button1.OnClick();
            dlg.SendMessage("OnCloseAnimationFinished");
            // The next one opens once the close callback has returned.
            EngineLoop.Step();
            Assert.True(wm.IsWindowOpened(BaseWindow.EType.ModalDialog));
            // The same object now shows the queued message, and the queue is empty.
            Assert.Equal("ET_SECOND", dlg.textLabel.text);
            Assert.Equal(0, wm.QueuedWindowsCount);
        }

        [Fact]
        public void SameDialogAgainReplacesTheWaitingOne()
        {
            WinManager wm = Fresh();
            WinHelper.ShowInfoMessage("ET_FIRST");
            WinHelper.ShowInfoMessage("ET_SECOND");
            WinHelper.ShowInfoMessage("ET_SECOND");
            // One dialog is shown and one waits: the repeated message takes the waiting one's
            // place instead of adding a second entry.
            Assert.Equal(1, wm.QueuedWindowsCount);
        }

        [Fact]
        public void BackButtonPressesTheButtonThatOnlyCloses()
        {
            WinManager wm = Fresh();
            bool yes = false;
            // The ET_NO button has no action, so it only closes; the ET_YES button sets yes.
            WinHelper.ShowInfoMessageWithAction("ET_Q", "ET_NO", null, ModalDialogButtonData.EColor.Green,
                "ET_YES", () => yes = true, ModalDialogButtonData.EColor.Red);
            // CloseActiveWindow presses the close-only button, so it returns true while yes stays
            // false.
            Assert.True(wm.CloseActiveWindow());
            Assert.False(yes);
            Assert.False(wm.IsWindowOpened(BaseWindow.EType.ModalDialog));
        }

        [Fact]
        public void CommonWindowWaitsUntilNoWindowIsOpen()
        {
            WinManager wm = Fresh();
            WinHelper.ShowInfoMessage("ET_FIRST");
            // A window of another type also queues behind the open dialog.
            wm.ShowWindow(new EmptyWindowInfo(BaseWindow.EType.RateUsWindow, true));
            Assert.False(wm.IsWindowOpened(BaseWindow.EType.RateUsWindow));
            Assert.Equal(1, wm.QueuedWindowsCount);
        }

        [Fact]
        public void BlockedTypeShowsWhenUnblocked()
        {
            WinManager wm = Fresh();
            wm.BlockWindowShowing(BaseWindow.EType.ModalDialog);
            WinHelper.ShowInfoMessage("ET_FIRST");
            Assert.False(wm.IsWindowOpened(BaseWindow.EType.ModalDialog));
            wm.UnblockWindowShowing(BaseWindow.EType.ModalDialog);
            // Unblocking shows the waiting dialog at once, with no frame step.
            Assert.True(wm.IsWindowOpened(BaseWindow.EType.ModalDialog));
        }
    }
}

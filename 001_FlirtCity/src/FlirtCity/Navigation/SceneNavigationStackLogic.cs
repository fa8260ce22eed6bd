/*
 * Keeps a stack of SHSceneState entries for back navigation. PushSceneNamed either pushes, or,
 * when asked to and the state is already on the stack, unwinds the stack down to it.
 * TryDismissActiveScene first lets activeDialogCloser close an open dialog. Only if nothing closed
 * does it ask the top view controller from viewControllerProvider whether to pop, and then it
 * returns the new top state. Both collaborators must be set before TryDismissActiveScene is
 * called.
 */
using System.Collections.Generic;

namespace FlirtCity.Navigation
{

public class SceneNavigationStackLogic : ISceneNavigationStack
{
    public SceneNavigationStackLogic ()
    {
        _sceneStack = new Stack<Scene.History.SHSceneState>();
    }

    #region SceneNavigationStack Collaboratos

    public IDialogWindowCloser activeDialogCloser { get; set; }
    public IPushableViewControllerProvider viewControllerProvider { get; set; }

    #endregion

    public void Clear()
    {
        _sceneStack.Clear ();
    }

    /// <summary>
    /// Null when the stack is empty, otherwise the top entry, which is not removed.
    /// </summary>
    public Scene.History.SHSceneState currentState
    {
        get
        {
            if (_sceneStack.Count == 0) {
                return null;
            }
            return _sceneStack.Peek ();
        }
    }

    public void PushSceneNamed(Scene.History.SHSceneState sceneState, bool shouldPopIfExists)
    {
        if (!shouldPopIfExists) {
            _sceneStack.Push (sceneState);
            return;
        }

        // Contains and the later Equals both use the state type's equality, so a match need not be
        // the same instance.
        bool sceneStackContainsSameScene = IsSameSceneExists(sceneState);
        if (sceneStackContainsSameScene) {
            PopToExistingSceneNamed (sceneState);
        } else {
            _sceneStack.Push (sceneState);
        }
    }

    public Scene.History.SHSceneState TryDismissActiveScene()
    {
        bool didCloseAlert = TryCloseAlert ();
        if (didCloseAlert) {
            // Null here means a dialog was closed and no scene change should follow.
            return null;
        }
        return NavigateToPreviousSceneExplicitly ();
    }

    #region Internal

    private bool IsSameSceneExists(Scene.History.SHSceneState shortcut)
    {
        return _sceneStack.Contains (shortcut);
    }

    private bool TryCloseAlert()
    {
        return activeDialogCloser.CloseActiveWindow();
    }

    private Scene.History.SHSceneState NavigateToPreviousSceneExplicitly()
    {
        // The last remaining scene is never popped by back navigation. With one or zero entries
        // the stack is left unchanged and null is returned.
        bool shouldTryToDismissSceneInsteadOfNavigation = _sceneStack.Count <= 1;
        if (shouldTryToDismissSceneInsteadOfNavigation) {
            return null;
        }

        IPushableViewController viewController = viewControllerProvider.GetTopScene ();
        // WillPopCurrensScene runs before the veto check, so the controller is notified even when
        // it then refuses the pop.
        viewController.WillPopCurrensScene();
        if(!viewController.ShouldPopCurrentScene()) {
            return null;
        }

        SafePopCurrentSceneName ();
        viewController.DidPopCurrensScene();
        if (_sceneStack.Count == 0) {
            return null;
        }
        return _sceneStack.Peek ();
    }

    private void PopToExistingSceneNamed(Scene.History.SHSceneState shortcut)
    {
        if (_sceneStack.Count == 0) {
            return;
        }
        // Pops every entry above the first one equal to the target and leaves the match on top.
        // Example: with A, B, C and C on top, target A pops C, then B, and stops at A.
        while (_sceneStack.Count != 0) {
            Scene.History.SHSceneState lastSceneState = _sceneStack.Peek ();
            if (lastSceneState.Equals (shortcut)) {
                /*  to be compatible with old behavior
                     just not remove scene state here to trigger OnShowSceneOpenResponse */
                break;
            }
            SafePopCurrentSceneName ();
        }
    }

    private void SafePopCurrentSceneName()
    {
        if (_sceneStack.Count == 0) {
            return;
        }
        _sceneStack.Pop ();
    }

    #endregion

    private Stack<Scene.History.SHSceneState> _sceneStack;
}
}

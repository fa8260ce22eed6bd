/*
 * Finds the view controller that handles back navigation for the current scene. It first asks
 * GameObjectUtils for one on the object tagged GameController, then checks root objects named
 * SceneLogic and ButtonBehavier. If none is found it returns a new DummyPushableViewController, so
 * GetTopScene never returns null.
 */
using UnityEngine;

namespace FlirtCity.Navigation {
public class PushableViewControllerProviderForUnity : IPushableViewControllerProvider {

    public IPushableViewController GetTopScene ()
    {
        IPushableViewController viewController = null;
        viewController = GameObjectUtils.GetObjectWithTag<IPushableViewController>("GameController");
        if (viewController != null) {
            return viewController;
        }

        // Roots are tried in this order, and the first one that carries the interface is used.
        string[] checkingRoots = {
            "SceneLogic",
            "ButtonBehavier"
        };

        foreach(string rootName in checkingRoots) {
            viewController = GetViewControllerForRootGameObjectNamed (rootName);
            if (viewController != null) {
                return viewController;
            }
        }
        return new DummyPushableViewController ();
    }

    IPushableViewController GetViewControllerForRootGameObjectNamed(string gameObjectName)
    {
        // A missing object and an object without the component both give null, which moves the
        // search on to the next root.
        GameObject root = GameObject.Find(gameObjectName);
        if (root == null) {
            return null;
        }

        IPushableViewController controller = root.GetComponent<IPushableViewController> ();
        return controller;
    }
}
}

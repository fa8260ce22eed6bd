/*
 * Base class for scene scripts whose loading must finish before the SceneLoader completes. Start
 * registers a per-instance LoadContainer with the SceneLoader and adds the request loader if
 * WaitForServerRequest was called beforehand, then calls OnSceneLoadFinish. The container
 * completes once a subclass sets mainPartFinished to true and every object passed to
 * RegisterLoadableObject has finished.
 */
using UnityEngine;

public abstract class ObjectsLoadingManager : MonoBehaviour
{
    private LoadContainer mLoadContainer = new LoadContainer();
    private static bool sWaitingForServerRequest;
    private bool mMainPartFinished;

    // Use this for initialization
    protected void Start ()
    {
        // Without a SceneLoader nothing is registered and OnSceneLoadFinish is not called.
        if (SingleSceneBehaviour<SceneLoader>.instance == null)
            return;

        SingleSceneBehaviour<SceneLoader>.instance.AddLoadObject(mLoadContainer);

        if (sWaitingForServerRequest)
        {
            // Clearing the static flag means only the next manager to start takes the request
            // loader.
            sWaitingForServerRequest = false;
            mLoadContainer.AddLoadObject(SingletonBehaviour<RequestBehaviour>.instance.GetRequestLoader());
        }

        OnSceneLoadFinish();
    }

    protected abstract void OnSceneLoadFinish();

    public bool mainPartFinished
    {
        get { return mMainPartFinished; }
        protected set 
        { 
            mMainPartFinished = value;
            if (mMainPartFinished)
            {
                mLoadContainer.OnMainPartLoaded();
            }
        }
    }

    protected void RegisterLoadableObject(ILoadable obj)
    {
        mLoadContainer.AddLoadObject(obj);
    }

	public static void WaitForServerRequest()
	{
        sWaitingForServerRequest = true;
	}
}

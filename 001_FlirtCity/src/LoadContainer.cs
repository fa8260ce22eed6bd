/*
 * Groups several ILoadable objects into one. It stays in progress until OnMainPartLoaded has been
 * called and every added object has reported onLoaded, and then it raises its own onLoaded with
 * itself as the argument.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoadContainer : ILoadable
{
    List<ILoadable> mLoadableObjects;
    bool mMainPartLoaded;

    public LoadContainer()
    {
        mLoadableObjects = new List<ILoadable>();
    }

    public event Action<ILoadable> onLoaded;

    public bool inProgress
    {
        get { return !mMainPartLoaded || mLoadableObjects.Count > 0; }
    }

    public void AddLoadObject(ILoadable obj)
    {
        // An object that has already finished is skipped, because it would never raise onLoaded to
        // be removed.
        if(!obj.inProgress)
        {
            Debug.Log("[ObjectsLoadingManager] obj is not in progress");
            return;
        }

        mLoadableObjects.Add(obj);

        obj.onLoaded += OnObjectLoaded;
    }

    public void OnMainPartLoaded()
    {
        mMainPartLoaded = true;
        CheckLoadingComplete();
    }

    void OnObjectLoaded(ILoadable obj)
    {
        // Unsubscribing first means a second notification from the same object is not handled
        // again.
        obj.onLoaded -= OnObjectLoaded;

        bool exists = mLoadableObjects.Remove(obj);

        if (!exists)
        {
            Debug.LogException(new Exception("[ObjectsLoadingManager] object wasn't in the loading list: " + obj.ToString()));
        }

        CheckLoadingComplete();
    }

    void CheckLoadingComplete()
    {
        // This can fire again if more objects are added and finish after the container has already
        // completed.
        if (!inProgress)
        {
            SaveCalls.Call(onLoaded, this);
        }
    }
}

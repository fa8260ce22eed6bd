/*
 * Tracks one sprite collection loaded from an asset bundle and the sprites drawn from it. The
 * constructor starts the bundle load. Until OnLoadingComplete stores the instantiated collection,
 * draw requests are queued in mWaitingSprites; they are then replayed, and later sprites are drawn
 * at once and kept in mUsedSprites. CanBeDeleted decides whether an owner may unload the
 * collection, from the used-sprite count and a cache priority that can only be raised.
 * usageCounter gives a recency stamp and textureMemorySize a byte estimate, for choosing what to
 * drop.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionData : dlc.ILoadingBundleClient
{
    /// <summary>
    /// Values are ordered from weakest to strongest hold; CanBeDeleted and UpdateCachePriorityToMax
    /// compare them with &lt; and &lt;=, so the declaration order carries meaning.
    /// </summary>
    private enum ECachePriority
    {
        Normal,
        DontUnloadOnCurrentScene,
        DontUnloadOnTheNextScene,
        NeverUnload
    }

    private const int DEF_TEXTURE_MEMORY_SIZE = 1024 * 1024;

    /// <summary>
    /// Shared by all instances, so each draw gets a stamp larger than any earlier one, in any
    /// collection.
    /// </summary>
    private static int sUsageCounter;

    private HashSet<tk2dBaseSprite> mUsedSprites;
    private tk2dSpriteCollectionData mTK2DCollectionData;
    private ECachePriority mCachePriority;
    private Dictionary<tk2dBaseSprite, WaitingSprite> mWaitingSprites;

    /// <summary>
    /// Estimated bytes: 1 MB until loading finishes, then recomputed from the real textures.
    /// </summary>
    private int mTextureMemorySize;
    private int mUsageCounter;


    public CollectionData(string collName, bool neverUnload)
    {
        mUsedSprites = new HashSet<tk2dBaseSprite>();
        if (neverUnload)
            mCachePriority = ECachePriority.NeverUnload;

        // This object is the load client; mTK2DCollectionData stays null, which is what
        // isLoadingInProgress checks, until the callback arrives.
        Singleton<dlc.BundleManager>.instance.Load(collName, typeof(GameObject), this);
        mTextureMemorySize = DEF_TEXTURE_MEMORY_SIZE;
    }

    public void DrawImage(tk2dBaseSprite sprite, string spriteName, System.Action<tk2dBaseSprite, CollectionData> onDrawStart,
        System.Action<tk2dBaseSprite> onDrawEnd, bool dontUnload)
    {
        ++sUsageCounter;
        // Copying the global count makes usageCounter grow with recency: a collection drawn from
        // later gets a higher value.
        mUsageCounter = sUsageCounter;

        if (dontUnload)
            UpdateCachePriorityToMax(ECachePriority.DontUnloadOnCurrentScene);

        if (isLoadingInProgress)
        {
            if (mWaitingSprites == null)
                mWaitingSprites = new Dictionary<tk2dBaseSprite, WaitingSprite>();

            var data = new WaitingSprite();
            data.onDrawStart = onDrawStart;
            data.onDrawEnd = onDrawEnd;
            data.spriteName = spriteName;

            WaitingSprite oldData;
            // A second request for the same sprite while loading replaces the first; removing the
            // old entry keeps Add from throwing on the duplicate key.
            if (mWaitingSprites.TryGetValue(sprite, out oldData))
                ResetSprite(sprite);

            mWaitingSprites.Add(sprite, data);
        }
        else
            SetSpriteImage(sprite, spriteName, onDrawStart, onDrawEnd);
    }

    public bool CanBeDeleted(bool sceneUnloading)
    {
        // Any sprite still showing this collection pins it, whatever the priority.
        if (mUsedSprites.Count > 0)
            return false;

        // On a scene change both Normal and DontUnloadOnCurrentScene may go; only the next-scene
        // and never-unload levels survive.
        if (sceneUnloading)
            return mCachePriority <= ECachePriority.DontUnloadOnCurrentScene;

        // Outside scene changes, a collection still loading is kept so its queued sprites are not
        // lost.
        if (isLoadingInProgress)
            return false;

        return mCachePriority == ECachePriority.Normal;
    }

    public void CacheForTheNextScene()
    {
        UpdateCachePriorityToMax(ECachePriority.DontUnloadOnTheNextScene);
    }

    public void OnNextSceneLoaded()
    {
        // Demotes the next-scene hold to the current scene, so the collection survives this scene
        // but can go at the following change.
        if (mCachePriority == ECachePriority.DontUnloadOnTheNextScene)
            mCachePriority = ECachePriority.DontUnloadOnCurrentScene;
    }

    public void Unload()
    {
        if (mTK2DCollectionData != null)
        {
            mTK2DCollectionData.UnloadTextures();
            UnityEngine.Object.Destroy(mTK2DCollectionData.gameObject);
            mTK2DCollectionData = null;
        }

        if (mWaitingSprites != null)
        {
            mWaitingSprites.Clear();
            mWaitingSprites = null;
        }

        // Setting mUsedSprites to null marks the object as unloaded, so a bundle callback arriving
        // later is ignored.
        mUsedSprites.Clear();
        mUsedSprites = null;
    }

    public void ResetSprite(tk2dBaseSprite sprite)
    {
        if (isLoadingInProgress)
        {
            CancelSpriteLoading(sprite);
        }
        else
        {
            mUsedSprites.Remove(sprite);
        }
    }

    public bool CancelSpriteLoading(tk2dBaseSprite sprite)
    {
        // Returns false once loading has finished, because the queue is then null; callers use
        // this to tell a pending sprite from one already drawn.
        if (mWaitingSprites != null)
        {
            mWaitingSprites.Remove(sprite);
            return true;
        }

        return false;
    }

    public IEnumerable<tk2dBaseSprite> allLinkedSprites
    {
        get {
            // While loading, only queued sprites are linked; afterwards only drawn ones.
            if (mWaitingSprites != null)
            {
                foreach (var pair in mWaitingSprites)
                    yield return pair.Key;
            }
            else
            {
                foreach (var sprite in mUsedSprites)
                    yield return sprite;
            }
        }
    }

    public int usageCounter
    {
        get { return mUsageCounter; }
    }

    public int textureMemorySize
    {
        get { return mTextureMemorySize; }
    }


    // impements ILoadingBundleClient
    bool dlc.ILoadingBundleClient.needAssetsFromBundle { get { return true; } }

    void dlc.ILoadingBundleClient.OnLoadingComplete(string bundleName, UnityEngine.Object assetObj)
    {
        // The load can finish after Unload; the asset is then not instantiated at all.
        if (isUnloaded)
            return;

        var collObj = UnityEngine.Object.Instantiate(assetObj) as GameObject;
        collObj.name = "_loaded_collection__" + bundleName;
        // Kept across scene loads, since its lifetime is managed here through Unload.
        UnityEngine.Object.DontDestroyOnLoad(collObj);

        mTK2DCollectionData = collObj.GetComponent<tk2dSpriteCollectionData>();

        CalculateTextureMemorySize();

        // Assigning mTK2DCollectionData above ends the loading state, so SetSpriteImage can now
        // draw each queued sprite.
        if (mWaitingSprites != null)
        {
            foreach (var pair in mWaitingSprites)
                SetSpriteImage(pair.Key, pair.Value.spriteName, pair.Value.onDrawStart, pair.Value.onDrawEnd);

            mWaitingSprites.Clear();
            mWaitingSprites = null;
        }
    }
    // end impements ILoadingBundleClient


    private void CalculateTextureMemorySize()
    {
        var textures = mTK2DCollectionData.inst.textures;
        int pixelsCount = 0;
        for (int i = 0; i < textures.Length; ++i)
            pixelsCount += textures[i].width * textures[i].height;

        // Four bytes per pixel; for example, one 1024x1024 texture gives 4,194,304 bytes.
        mTextureMemorySize = pixelsCount * 4;
    }

    private void SetSpriteImage(tk2dBaseSprite sprite, string spriteName, System.Action<tk2dBaseSprite, CollectionData> onDrawStart,
        System.Action<tk2dBaseSprite> onDrawEnd)
    {
        // onDrawStart runs before the image changes, so the owner can move the sprite's
        // bookkeeping to this collection first; exceptions from onDrawEnd are caught.
        SaveCalls.Call(onDrawStart, sprite, this);
        sprite.SetSprite(mTK2DCollectionData, spriteName);
        mUsedSprites.Add(sprite);

        SaveCalls.CallAndCatch(onDrawEnd, sprite);
    }

    private bool isLoadingInProgress
    {
        get { return mTK2DCollectionData == null; }
    }

    private bool isUnloaded
    {
        get { return mUsedSprites == null; }
    }

    private void UpdateCachePriorityToMax(ECachePriority value)
    {
        // Only raises the priority; a request for a lower level keeps the current one.
        if (value <= mCachePriority)
            return;

        mCachePriority = value;
    }

    private struct WaitingSprite
    {
        public string spriteName;
        public System.Action<tk2dBaseSprite, CollectionData> onDrawStart;
        public System.Action<tk2dBaseSprite> onDrawEnd;
    }
}

/*
 * Routes sprite draw requests to per-collection CollectionData objects and releases collections
 * nobody needs. A config loaded by Init maps each sprite name to its collection name. DrawImage
 * records the sprite in sSpriteLoading, and when the collection calls back onDrawStart the sprite
 * moves to sSpriteUsing. A sprite can be in both maps at once, keeping its old image while the new
 * one loads. Resetting or destroying a sprite clears those links and schedules
 * DeleteUnusedCollections, which asks CollectionMemory which entries of sCollections to unload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectionManager
{
    private static dlc.TK2DCollectionInfoConfig sCollInfo;
    private static Dictionary<string, CollectionData> sCollections = new Dictionary<string,CollectionData>();

    /// <summary>
    /// Collection whose image each sprite currently shows.
    /// </summary>
    private static Dictionary<tk2dBaseSprite, CollectionData> sSpriteUsing = new Dictionary<tk2dBaseSprite,CollectionData>();
    /// <summary>
    /// Collection each sprite is waiting on; entries leave this map in onDrawStart.
    /// </summary>
    private static Dictionary<tk2dBaseSprite, CollectionData> sSpriteLoading = new Dictionary<tk2dBaseSprite,CollectionData>();

    private static CollectionMemory sCollMemory;

    public static void Init(System.Action onComplete)
    {
        sCollInfo = new dlc.TK2DCollectionInfoConfig();
        sCollInfo.LoadFromServer(onComplete);

        // sCollMemory doubles as a first-run flag, so the destroy handler is subscribed once even
        // if Init runs again.
        if (sCollMemory == null)
        {
            sCollMemory = new CollectionMemory();
            tk2dBaseSprite.OnSpriteDestroy += OnSpriteDestroy;
        }
    }

    private static void OnSpriteDestroy(tk2dBaseSprite sprite)
    {
        // Skipped outside play mode and while the app is quitting.
        if (!UnityEngine.Application.isPlaying || EventDispatcher.appQuitting)
            return;

        ResetSprite(sprite);
    }

    public static void CancelSprite(tk2dBaseSprite sprite)
    {
        CollectionData loadingColl;
        if (sprite != null &&
            sSpriteLoading.TryGetValue(sprite, out loadingColl))
        {
            // Acts only while the collection is still loading; a sprite already drawn is left
            // alone.
            if (loadingColl.CancelSpriteLoading(sprite))
            {
                sSpriteLoading.Remove(sprite);
                CollectionData usingColl;
                // The sprite may still show an image from another collection; that link is
                // released too, but not a second time when it is the same collection.
                if (sSpriteUsing.TryGetValue(sprite, out usingColl) && usingColl != loadingColl)
                    usingColl.ResetSprite(sprite);
                sSpriteUsing.Remove(sprite);

                SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(DeleteUnusedCollections, true);
            }
        }
    }

    public static void DrawImage(tk2dBaseSprite sprite, string name, System.Action<tk2dBaseSprite> onDrawEnd = null, bool dontUnload = false)
    {
        if (sprite == null)
        {
            UnityEngine.Debug.LogException(new System.Exception("[CollectionManager] null sprite"));
            SaveCalls.CallAndCatch(onDrawEnd, sprite);
            return;
        }

        if (string.IsNullOrEmpty(name))
        {
            UnityEngine.Debug.LogException(new System.Exception("[CollectionManager] empty sprite name"));
            SaveCalls.CallAndCatch(onDrawEnd, sprite);
            return;
        }

        // Needs sCollInfo, which Init sets and Reset clears to null.
        var collName = sCollInfo.GetCollectionName(name);
        if (string.IsNullOrEmpty(collName))
        {
            UnityEngine.Debug.LogException(new System.Exception("[CollectionManager] No info sprite: " + name));
            SaveCalls.CallAndCatch(onDrawEnd, sprite);
            return;
        }

        // Drops any earlier pending request for this sprite, which also keeps sSpriteLoading.Add
        // below from throwing on a duplicate key.
        ResetLoadingSprite(sprite);

        var collection = RequestCollection(collName);
        sSpriteLoading.Add(sprite, collection);

        collection.DrawImage(sprite, name, onDrawStart, onDrawEnd, dontUnload);
    }

    /// <summary>
    /// Called by CollectionData just before it sets the image: the sprite stops loading, its old
    /// collection is released through ResetSprite, and the new one is recorded.
    /// </summary>
    private static void onDrawStart(tk2dBaseSprite sprite, CollectionData collection)
    {
        sSpriteLoading.Remove(sprite);
        ResetSprite(sprite);
        sSpriteUsing.Add(sprite, collection);
    }

    public static void LoadCollection(string collName)
    {
        RequestCollection(collName);
    }

    public static void UnloadAll()
    {
        // Scene-unload rules drop more collections; survivors held for the next scene are then
        // demoted to the current one.
        DeleteCollections(true);
        foreach (var pair in sCollections)
        {
            pair.Value.OnNextSceneLoaded();
        }
    }

    public static bool SpriteExist(string spriteName)
    {
        return sCollInfo.SpriteExist(spriteName);
    }

    public static void Reset()
    {
        // Adds one subscription per call; OnLevelLoaded removes itself when it runs.
        SingletonBehaviour<EventDispatcher>.instance.OnLevelLoaded += OnLevelLoaded;
        sCollInfo = null;
    }

    public static void CachePlayerToTheNextScene(Player player)
    {
        var allItems = player.GetEquipedClothes();
        allItems.AddRange(player.GetEquipedOrgans());

        // A set, so that several parts in one collection request and mark it once.
        var collNames = new HashSet<string>();

        for (int itemIndex = 0; itemIndex < allItems.Count; ++itemIndex)
        {
            var item = allItems[itemIndex];
            // Items without parts add no collections.
            if (!item.resourse.HasParts())
                continue;

            var parts = item.resourse.parts;
            for (int i = 0; i < parts.Length; ++i)
            {
                if (string.IsNullOrEmpty(parts[i].clip))
                    continue;

                var collName = sCollInfo.GetCollectionName(parts[i].clip);
                if (string.IsNullOrEmpty(collName))
                {
                    UnityEngine.Debug.LogWarning("[CollectionManager] null coll name for clip: " + parts[i].clip);
                    continue;
                }

                collNames.Add(collName);
            }
        }

        foreach (var collection in collNames)
        {
            var coll = RequestCollection(collection);
            UnityEngine.Debug.Log("[CollectionManager] cache collection to the next scene: " + collection);
            coll.CacheForTheNextScene();
        }
    }

    private static void OnLevelLoaded()
    {
        SingletonBehaviour<EventDispatcher>.instance.OnLevelLoaded -= OnLevelLoaded;
        UnloadAll();
    }

    private static void ResetSprite(tk2dBaseSprite sprite)
    {
        CollectionData collection;
        // A pending load is cancelled first; the displayed image is released only if nothing was
        // pending.
        if (!ResetLoadingSprite(sprite) &&
            sSpriteUsing.TryGetValue(sprite, out collection))
        {
            collection.ResetSprite(sprite);
            sSpriteUsing.Remove(sprite);
            SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(DeleteUnusedCollections, true);
        }
    }

    private static bool ResetLoadingSprite(tk2dBaseSprite sprite)
    {
        CollectionData collection;
        if (sSpriteLoading.TryGetValue(sprite, out collection))
        {
            collection.ResetSprite(sprite);

            sSpriteLoading.Remove(sprite);
            CollectionData usingColl;
            if (sSpriteUsing.TryGetValue(sprite, out usingColl) && usingColl != collection)
                usingColl.ResetSprite(sprite);
            sSpriteUsing.Remove(sprite);
            SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(DeleteUnusedCollections, true);
            return true;
        }

        return false;
    }

    private static CollectionData RequestCollection(string collName)
    {
        CollectionData collection;
        if (!sCollections.TryGetValue(collName, out collection))
        {
            collection = new CollectionData(collName, false);
            sCollections.Add(collName, collection);
        }

        return collection;
    }

    private static void DeleteUnusedCollections()
    {
        DeleteCollections(false);
    }

    private static void DeleteCollections(bool sceneUnloading)
    {
        if (sCollMemory == null)
            return;

        var collForDelete = sCollMemory.GetCollectionsToDelete(sCollections, sceneUnloading);
        foreach (var entry in collForDelete)
        {
            // Each collection is unloaded before its key leaves sCollections.
            UnloadCollection(entry.Value);
            sCollections.Remove(entry.Key);
        }

        // Asset cleanup runs only when something was actually removed.
        if (collForDelete.Count > 0)
            ResourceUnloader.UnloadUnusedAssets(false);
    }

    private static void UnloadCollection(CollectionData collection)
    {
        // Links are dropped before Unload, because Unload sets to null the sprite set that
        // allLinkedSprites reads.
        foreach (var sprite in collection.allLinkedSprites)
        {
            sSpriteUsing.Remove(sprite);
            sSpriteLoading.Remove(sprite);
        }

        collection.Unload();
    }
}

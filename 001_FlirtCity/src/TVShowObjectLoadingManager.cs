/*
 * Relays scene-load completion as an event and exposes the base class's object registration
 * publicly.
 */
using System;

public class TVShowObjectLoadingManager: ObjectsLoadingManager {
    
    public event Action OnSceneLoadFinishEvent;

    protected override void OnSceneLoadFinish() {
        SaveCalls.Call(OnSceneLoadFinishEvent);
    }

    public void TryToRegisterLoadableObject(ILoadable obj) {
        RegisterLoadableObject(obj);
    }
}

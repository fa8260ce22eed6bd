/*
 * Base for components that refresh their look through editorUpdate, called from Awake;
 * ExecuteInEditMode makes that Awake run in the editor too.
 */
using UnityEngine;


[ExecuteInEditMode]
public abstract class EditorUpdatable : MonoBehaviour
{
    public bool UpdateNow;

    void Awake()
    {
        editorUpdate();
    }

    protected abstract void editorUpdate();
}

/*
 * Wraps either an NGUI grid or table, and uses the table whenever one is assigned. Reposition
 * hides inactive children before laying the container out.
 */
using UnityEngine;
using System;

[Serializable]
public class RepositionableContainer
{
    public UIGrid grid;
    public UITable table;

    public GameObject GetGameObject() {
        return table == null ? grid.gameObject : table.gameObject;
    }

    public void Reposition() {
        if (table == null) {
            grid.hideInactive = true;
            grid.Reposition();
        } else {
            table.hideInactive = true;
            table.Reposition();
        }
    }
}

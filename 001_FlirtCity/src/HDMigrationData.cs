/*
 * Moves a sprite from OldAtlas to NewAtlas, returning false and leaving the sprite untouched when
 * it uses any other atlas.
 */
using System;

using UnityEngine;

public class HDMigrationData : MonoBehaviour {
    public UIAtlas NewAtlas;
    public UIAtlas OldAtlas;

    public Boolean Process(UISprite sprite) {
        if (sprite.atlas != OldAtlas) { return false; }
        sprite.atlas = NewAtlas;
        return true;
    }
}

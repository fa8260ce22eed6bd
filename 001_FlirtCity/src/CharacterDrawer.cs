/*
 * Shows a character portrait either as a large sprite or as a small view with an optional name
 * label. The three-argument ShowCharacter chooses the size and passes a size suffix to the
 * four-argument overload. That overload hides the target sprite and loads its image asynchronously
 * through CollectionManager.DrawImage. When loading finishes, OnDrawFinish shows the sprite again
 * and records its sprite definition name in currentSpriteName.
 */
using UnityEngine;

public class CharacterDrawer : MonoBehaviour 
{
    public UILabel nameLabel;
    public tk2dSprite bigCharacterSprite;
    public tk2dSprite smallCharacterSprite;
    public GameObject smallView;
    public GameObject charName;
    public string currentSpriteName { get; private set; }
    
    public void ShowCharacter(string characterIconName, string tag, string characterName = "")
    {
        // The tag joins the name before the ending test, so a tag of "_big" forces the large
        // sprite and no further suffix is added.
        characterIconName = characterIconName + tag;
        bool bigChar = false;
        string suffix = string.Empty;
        if (characterIconName.EndsWith("_small"))
        {
            bigChar = false;
        }
        else if (characterIconName.EndsWith("_big"))
        {
            bigChar = true;
        }
        else 
        {
            // Without an explicit size ending, HD mode picks the size, and its suffix is appended
            // when the image name is built: "hero" becomes "hero_big".
            if(ScreenSettings.HDMode)
            {
                bigChar = true;
                suffix = "_big";
            }
            else
            {
                bigChar = false;
                suffix = "_small";
            }
        }

        if (bigChar)
        {
            ShowCharacter(characterIconName, suffix, characterName, true);
        }
        else
        {
            ShowCharacter(characterIconName, suffix, characterName, false); 
        }
    }

    public void ShowCharacter(string characterIconName, string tag, string characterName, bool bigChar)
    {
        // The name only shows on small portraits that have a non-empty name and an assigned
        // charName object.
        bool showName = !bigChar && !string.IsNullOrEmpty(characterName) && charName != null;
        bigCharacterSprite.gameObject.SetActive(bigChar);
        smallView.SetActive(!bigChar);
        if (charName != null)
        {
            charName.SetActive(showName);
        }

        if (bigChar)
        {
            bigCharacterSprite.gameObject.SetActive(false);
            CollectionManager.DrawImage(bigCharacterSprite, characterIconName + tag, OnDrawFinish);
        }
        else
        {
            if (showName)
            {
                nameLabel.text = characterName;
            }
            smallCharacterSprite.gameObject.SetActive(false);
            CollectionManager.DrawImage(smallCharacterSprite, characterIconName + tag, OnDrawFinish);
        }
    }

    private void OnDrawFinish(tk2dBaseSprite sprite)
    {
        sprite.gameObject.SetActive(true);
        currentSpriteName = sprite.GetCurrentSpriteDef().name;
    }

    public void Flip(bool flipX)
    {
        TransformUtils.Flip(transform, flipX, false);
        TransformUtils.Flip(nameLabel.transform, flipX, false);
    }
}

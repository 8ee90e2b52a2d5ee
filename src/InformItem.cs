/*
 * Sets a special-type icon and stores the text and banned character ids for later readers.
 */
using UnityEngine;

public class InformItem : MonoBehaviour
{
    public string title = null;

    public string inform = null;

    public int[] banCharacIds = null;

    public UISprite iconSprite;

    void OnDestroy()
    {
        DestroyLink.Play( this );
    }

    public void Set(int specialType, string title_, string inform_, int[] banCharacIds_)
    {
        // A negative type shows the "none" sprite and returns before the fields are set, so the
        // earlier title, inform and ids remain.
        if (specialType < 0)
        {
            iconSprite.spriteName = "none";
            iconSprite.MakePixelPerfect();
            return;
        }

        iconSprite.spriteName = "icon_Special" + specialType;
        iconSprite.MakePixelPerfect();
        title = title_;
        inform = inform_;
        banCharacIds = banCharacIds_;
    }
}

/*
 * A help category tab in a scroll list; Pressable switches its look between normal and selected.
 */
using UnityEngine;

public class HelpCategoryBtn : cUIScrollListBase
{
    [SerializeField]
    UILabel text;
    [SerializeField]
    UILocalize localize;
    [SerializeField]
    UISprite bg;

    [HideInInspector]
    public int index;

    bool pressable;

    [SerializeField]
    public UIEventTrigger eventTrigger;

    void OnDestroy()
    {
        base.OnDestroy();
        DestroyLink.Play( this );
    }

    /// <summary>
    /// Pressable true gives the unselected look: "_P" is removed from the sprite name and the text
    /// gets one flat colour. False appends "_P" once and gives the text a gold top-to-bottom
    /// gradient.
    /// </summary>
    public bool Pressable
    {
        get { return pressable; }
        set
        {
            pressable = value;

            if( pressable )
            {
                bg.spriteName = bg.spriteName.Replace( "_P", string.Empty );
                text.gradientTop = new Color( 120 / 255f, 106 / 255f, 79 / 255f );
                text.gradientBottom = new Color( 120 / 255f, 106 / 255f, 79 / 255f );
            }
            else
            {
                if( false == bg.spriteName.Contains( "_P" ) )
                {
                    bg.spriteName += "_P";
                }

                text.gradientTop = new Color( 233 / 255f, 196 / 255f, 78 / 255f );
                text.gradientBottom = new Color( 134 / 255f, 97 / 255f, 0 / 255f );
            }
        }
    }

    public void SetBtnKey( string key )
    {
        // Only the localization key is set here; no label text is written directly.
        localize.key = key;
    }
}

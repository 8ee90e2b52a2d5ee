/*
 * Sets up one entry of a selectable list in one of two modes: a life entry that shows a lives
 * count, or a difficulty entry with an icon and a localized name. Both modes build the number
 * sprite name from a zero-based index plus one, store idx and isCanClick, and fill SortIndex;
 * isLifeItem records which mode was applied last.
 */
using UnityEngine;

public class DifficultyItem : MonoBehaviour
{
    public UISprite numSprite;
    public UISprite iconSprite;
    public UISprite nameBgSprite;
    public UISprite bgSprite;
    public UILabel lifeLabel;
    public UILabel nameLabel;

    public int idx;
    public int SortIndex { get; set; }
    public bool isCanClick;
    public bool isLifeItem;

    private void OnDestroy()
    {
        DestroyLink.Play(this);
    }

    public void SetToLifeItem(int idx_, int life, bool isCanClick_)
    {
        isLifeItem = true;
        numSprite.spriteName = "num_" + (idx_ + 1);
        numSprite.MakePixelPerfect();
        iconSprite.enabled = false;
        nameBgSprite.enabled = false;
        // More life gives a smaller SortIndex: life 3 gives 97 and life 5 gives 95.
        SortIndex = 100 - life;
        lifeLabel.text = life + "\n" + Localization.Get("@Life");
        nameLabel.text = string.Empty;
        idx = idx_;
        isCanClick = isCanClick_;
        bgSprite.transform.localPosition = Vector3.zero;
    }

    public void SetToDifficultItem(int difficulty, bool isCanClick_)
    {
        isLifeItem = false;
        numSprite.spriteName = "num_" + (difficulty + 1);
        numSprite.MakePixelPerfect();
        iconSprite.spriteName = "dif" + (difficulty + 1);
        iconSprite.enabled = true;
        nameBgSprite.enabled = true;
        SortIndex = difficulty;
        lifeLabel.text = string.Empty;
        // A missing key falls back to the @Difficulty10 text, so difficulty 12 shows that text
        // when @Difficulty12 is absent.
        if (Localization.Exists("@Difficulty" + difficulty))
        {
            nameLabel.text = Localization.Get("@Difficulty" + difficulty);
        }
        else
        {
            nameLabel.text = Localization.Get("@Difficulty" + 10);
        }
        
        idx = difficulty;
        isCanClick = isCanClick_;
        // Life entries keep the background at the origin and difficulty entries raise it 22 units,
        // so switching modes also moves it.
        bgSprite.transform.localPosition = Vector3.up * 22f;
    }
}

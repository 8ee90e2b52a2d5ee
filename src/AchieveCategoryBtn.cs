/*
 * Category tab button for the achievement screen. Pressable switches between the normal sprite
 * with brown text and the pressed _P sprite with a gold gradient. SetBtnKey sets the localization
 * key, and AddCompleteCount shows a badge with the count only when the count is above zero.
 */
using UnityEngine;


public class AchieveCategoryBtn : MonoBehaviour {
    [SerializeField] UILabel text;
    [SerializeField] UILocalize localize;
    [SerializeField] UISprite bg;
    [HideInInspector]
    public string btnName;

    bool pressable;
    [SerializeField] public UIEventTrigger eventTrigger;

    public GameObject completeObj;
    public UILabel completeCountLabel;
    public int count;

    void OnDestroy() {
        DestroyLink.Play(this);
    }

    /// <summary>
    /// Setting false gives the pressed look. The suffix is added only when it is missing, so
    /// setting false repeatedly never stacks it; setting true removes it again.
    /// </summary>
    public bool Pressable {
        set {
            this.pressable = value;
            if (pressable) {
                bg.spriteName = bg.spriteName.Replace("_P", string.Empty);
                text.gradientTop = new Color(120f / 255, 106f / 255, 79f / 255);
                text.gradientBottom = new Color(120f / 255, 106f / 255, 79f / 255);
            } else {
                if (!bg.spriteName.Contains("_P")) {
                    bg.spriteName += "_P";
                }
                text.gradientTop = new Color(233f / 255, 196f / 255, 78f / 255);
                text.gradientBottom = new Color(134f / 255, 97f / 255, 0f / 255);
            }

        }
        get {
            return pressable;
        }
    }

    public void SetBtnKey(string key) {
        this.localize.key = key;

    }

    public void AddCompleteCount(int count) {
        this.count = count;

        if (count > 0) {
            completeObj.gameObject.SetActive(true);
            completeCountLabel.text = count.ToString();
        } else {
            completeObj.gameObject.SetActive(false);
        }
    }


}

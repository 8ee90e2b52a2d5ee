/*
 * Holds the widgets and flags for one weapon slot on the result screen; ResultManager creates one
 * per slot and animates its bar and labels.
 */
using UnityEngine;

public class ResultWeaponItem : MonoBehaviour {
  /// <summary>
  /// True for slots 8 and above, whose exp text shows 30% of the weapon exp.
  /// </summary>
  public bool isSubGroup;


  public GameObject levelUpIcon;
  public UISprite icon;
  public UISprite bg;
  public UISprite gradeSprite;
  public UILabel levelLabel;
  public UISlider expSlider;
  public UILabel expLabel;

  public int level;
  void OnDestroy() {
    DestroyLink.Play(this);
  }
}

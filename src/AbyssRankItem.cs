/*
 * Holds the labels, sprites and values for one abyss ranking row, and passes itself to
 * DestroyLink.Play when destroyed.
 */
using UnityEngine;

public class AbyssRankItem : MonoBehaviour{
    public UILabel rankLabel;
    public UILabel nameLabel;
    public UILabel scoreLabel;
    public UISprite rankIcon;
    public UISprite tierIcon;
    public UISprite rankBg;
    public int myRank;
    public int myData;
    public int myExp;
    public ClimbSpecData climbInform;

    void OnDestroy() {
        DestroyLink.Play(this);
    }
}

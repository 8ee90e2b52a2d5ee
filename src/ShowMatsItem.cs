/*
 * Shows a popup above a button that lists the materials in matIds, one slot per material, with a
 * background sized to the count and an arrow at the button. An amount entry after 497 or 498 is
 * folded into that material's label instead of taking its own slot.
 */
using UnityEngine;

public class ShowMatsItem : MonoBehaviour
{
    public ComposeMat[] composeMats;

    public SlicedSprite bgSprite;
    public Transform arrowTf;

    private float _intervalX;

    private void Awake()
    {
        // Each slot takes 6 units of width, which is used to keep the popup on screen.
        _intervalX = 1.5f * 4f;
    }

    public void Show(Vector3 buttonPos, int[] matIds)
    {
        //일단 보이는지 판단하자.
        if (matIds == null) return;
        Vector3 arrowTfPos = buttonPos + Vector3.up * 3.2f;



        //보일만 하면 정렬도 하자. 2015-08-13 본인아이템 추가해서 4재료까지 가능해졌음.
        int chk = matIds.Length;
        // A list with one entry or fewer returns before anything is activated, so the popup keeps
        // its current state.
        if (chk <= 1) return;

        this.gameObject.SetActive(true);
        int slot = 0;
        for (int i = 0; i < matIds.Length; i++, slot++)
        {
            composeMats[slot].gameObject.SetActive(true);
            //일단 받는 것을 아이디 또는 이름으로 출력조절이 가능하도록 바꾼다.
            int id = matIds[i];
            ComposeMat composeMat = composeMats[slot];
            if (id == 497 || id == 498)
            {
                // The pre-increment consumes the amount after 497 or 498, and chk drops by one so
                // it ends as the number of filled slots: [a, 497, 30] gives the labels a and "name
                // x30" with chk 2.
                composeMat.firstName.Text = GameManager.Instance.GetCharacName(id) + " x" + matIds[++i];
                chk--;
            }
            else
            {
                composeMat.firstName.Text = GameManager.Instance.GetCharacName(id);
            }
            composeMat.firstName.TextColor = GameManager.Instance.GetCharacGradeOneColor(id);
            composeMat.characSprite.atlas = GameManager.Instance.GetCharacIconAtlas(id);
            composeMat.characSprite.RemakeSprite(false, 0, GameManager.Instance.s_CharacNames[id]);
        }
        for (int i = chk; i < composeMats.Length; i++)
        {
            composeMats[i].gameObject.SetActive(false);
        }

        // Keeps the popup's right edge at or below 1041.5: with chk 3 and x 1030, 1030 + 18
        // exceeds that, so x becomes 1023.5. The arrow keeps the position taken before this clamp,
        // so it still marks the button.
        if (buttonPos.x + chk * _intervalX > 10415f / 10)
        {
            buttonPos.x = 10415f / 10 - chk * _intervalX;
        }
        this.gameObject.transform.position = buttonPos + Vector3.up * 7f;

        // The background width grows by 3 per slot from 3.5, for example 9.5 for three slots.
        bgSprite.Scale = new Vector2(3.5f + 3f * (chk - 1), 3f);
        arrowTf.position = arrowTfPos;
    }

    public void ShutDown()
    {
        this.gameObject.SetActive(false);
    }
}

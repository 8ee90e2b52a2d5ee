/*
 * A row in the climb top ranking that holds display labels, rank data and a link to the player's
 * climb data. The IsShowing property sets the shared isShowing flag on that data and greys or
 * restores this row's widgets to match.
 */
using UnityEngine;


public class TopRankItem : MonoBehaviour
{
	// *.prefab
	public UILabel rankLabel;
	public UILabel nameLabel;
	public UILabel waveLabel;
	public UILabel timePlusBonusScoreLabel;
	public UISprite rankIcon;
	public UISprite tierIcon;
	public UISprite rankBg;
	public UIWidget[] bgWidgets;
	public UIWidget buttonWigget;

	// 추가 data
	public int myRank;
	public int myResultScore;
    public int myLevel;
    public ClimbSpecData climbInform;

	public bool IsShowing
	{
		set
		{
			// Without climb data the setter does nothing and the getter returns false.
			if (climbInform == null) return;
			climbInform.isShowing = value;

			// The lookup only decides whether recoloring happens. The flag is already stored by
			// this point, and the widgets changed are always this row's own.
			TopRankItem tri = ClimbTopLobby.Instance.Findtri(climbInform);
			if (tri == null) return;	// 랭킹 반영에 실패해서 등록된 아이템이 없을 경우가 있다.

			if (value)
			{

				foreach (UIWidget w in bgWidgets)
					w.color = new Color(0.5f, 0.5f, 0.5f, 1);
				buttonWigget.color = new Color(0.5f, 0.5f, 0.5f, 1);
			}
			else
			{
				foreach (UIWidget w in bgWidgets)
					w.color = Color.white;
				buttonWigget.color = Color.white;
			}
		}
		get
		{
			if (climbInform == null) return false;
			return climbInform.isShowing;
		}
	}



	/***********************************************************************************************
	 * local
	 ***********************************************************************************************/
	#region <<< local functions >>>
	void OnDestroy()
	{
		DestroyLink.Play(this);
	}
	#endregion <<< local functions >>>

}

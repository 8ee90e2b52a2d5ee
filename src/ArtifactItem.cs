/*
 * A scroll-list cell for one magic item. The Check and EquipCheck setters show or hide a
 * "selected" marker and an "equipped" marker. Markers are taken from the WeaponLobby stacks when
 * those stacks hold any, and loaded from a prefab otherwise. When a marker is hidden, or the item
 * is destroyed, it is pushed back onto its stack.
 */
using UnityEngine;

/// <summary>
/// 아티팩트 아이템 클래스.
/// </summary>
public class ArtifactItem : cUIScrollListBase
{
	/// <summary>
	/// When false, Check only stores its value and never shows or hides the selected marker.
	/// </summary>
	public bool isShowCheck;
	public int grade;
	public UILabel levelLabel;
	public MagicData myMagicData;
	public UISprite iconSprite;
	public UISprite bg;
    public UISprite bg_Icon;
    public UISprite gradeSprite;
	
    public int tempPId;

	/// <summary>
	/// Before the item is destroyed, returns any held markers to their stacks and parents them
	/// under the weapon window, so they survive for reuse.
	/// </summary>
	void OnDestroy () { base.OnDestroy(); DestroyLink.Play(this); if (_selectedIcon != null && WeaponLobby.Instance != null && WeaponLobby.Instance.selectedStack != null) { WeaponLobby.Instance.selectedStack.Push(_selectedIcon); if (WeaponLobby.Instance != null && WeaponLobby.Instance.weaponWindow != null) { _selectedIcon.transform.parent = WeaponLobby.Instance.weaponWindow.transform; _selectedIcon.SetActive(false); _selectedIcon = null; } } if (_equipedIcon != null && WeaponLobby.Instance != null && WeaponLobby.Instance.selectedStack != null) { WeaponLobby.Instance.equipedStack.Push(_equipedIcon); _equipedIcon.transform.parent = WeaponLobby.Instance.weaponWindow.transform; _equipedIcon.SetActive(false); _equipedIcon = null; } }
	public bool Check
	{
		get
		{
			return _isCheck;
		}
		set
		{
			_isCheck = value;
			if(value)
			{
				// A marker that is already shown is not fetched again.
				if(_selectedIcon != null || isShowCheck == false)
					return;
				// Loads a new marker only when the pool is empty. Otherwise it reuses a pooled one
				// and parents it under this item.
				if(WeaponLobby.Instance.selectedStack.Count <= 0)
					_selectedIcon = GameManager.Instance.LoadPrefab("Lobby/Prefabs/selected", this.transform, Vector3.zero, Vector3.one);
				else
				{
					_selectedIcon = WeaponLobby.Instance.selectedStack.Pop();
					_selectedIcon.transform.parent = this.transform;
				}
				// Scale and position are reset because a pooled marker keeps its transform from
				// its previous parent.
				_selectedIcon.transform.localScale = Vector3.one;
				_selectedIcon.transform.localPosition = Vector3.zero;
				_selectedIcon.SetActive(true);
			}
			else
			{
				if(_selectedIcon == null || isShowCheck == false)
					return;
				// Parks the marker under the weapon window, hidden, and drops this item's
				// reference to it.
				WeaponLobby.Instance.selectedStack.Push(_selectedIcon);
				_selectedIcon.transform.parent = WeaponLobby.Instance.weaponWindow.transform;
				_selectedIcon.SetActive(false);
				_selectedIcon = null;
			}
		}
	}

	/// <summary>
	/// Works like Check, but for the equipped marker and its own stack, without the isShowCheck
	/// gate.
	/// </summary>
	public bool EquipCheck
	{
		get
		{
			return _isEquipCheck;
		}
		set
		{
			_isEquipCheck = value;
			if(value)
			{
				if(_equipedIcon != null)
					return;
				
				if(WeaponLobby.Instance.equipedStack.Count <= 0)
					_equipedIcon = GameManager.Instance.LoadPrefab("Lobby/Prefabs/equipped", this.transform, Vector3.zero, Vector3.one);
				else
				{
					_equipedIcon = WeaponLobby.Instance.equipedStack.Pop();
					_equipedIcon.transform.parent = this.transform;
				}
				_equipedIcon.transform.localScale = Vector3.one;
				_equipedIcon.transform.localPosition = Vector3.zero;
				_equipedIcon.SetActive(true);
				
			}
			else
			{
				if(_equipedIcon == null)
					return;
				WeaponLobby.Instance.equipedStack.Push(_equipedIcon);
				_equipedIcon.transform.parent = WeaponLobby.Instance.weaponWindow.transform;
				_equipedIcon.SetActive(false);
				_equipedIcon = null;
			}
		}
	}

	private GameObject _selectedIcon;
	private GameObject _equipedIcon;
	private bool _isCheck;
	private bool _isEquipCheck;
}

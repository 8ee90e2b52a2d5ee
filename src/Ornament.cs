/*
 * Attaches a named ornament prefab to a character in play scenes. Set stores the buff position and
 * prefab name, and runs Start if it has not run yet. Start registers the component on the
 * Character, replaces any earlier ornament object, places the new one through BuffManager and
 * aligns its mesh sorting. PreSave clears the started flag so a later Set loads the ornament
 * again, and OnDestroy unregisters the component and destroys the object.
 */
using UnityEngine;

public sealed class Ornament : MonoBehaviour
{
	private BuffPosType _buffPosType;
	private string _ornamentName;
	private GameObject _ornamentObj;
	private bool _isStarted = false;

	private void Start()
	{
		// Returns without setting _isStarted when the name is empty. Unity's own Start call before
		// Set therefore does nothing, and Set can run Start later.
		if(TaldaNix.TaldaNixManager.IsNotPlayScene || _isStarted || string.IsNullOrEmpty(_ornamentName))
			return;

		_isStarted = true;

		Character charac = GetComponent<Character>();

		if(charac == null)
			return;

		charac.AddComp<Ornament>("Ornament", this);

		if(_ornamentObj != null)
			DestroyImmediate(_ornamentObj);
		// The prefab is loaded under charac.myShape at a far offset and then moved by SetBuffPos.
		// SetBuffPos also returns the sorting order used below.
		_ornamentObj = GameManager.Instance.LoadPrefab("Play/Particles/SkillParticles/Prefabs/Ornaments/" + _ornamentName, charac.myShape, Vector3.up * 1000, Vector3.one);

		int buffSortingOrder = BuffManager.SetBuffPos(_ornamentObj.transform, _buffPosType, charac);
		// Every MeshRenderer under the ornament gets the buff sorting order and joins the
		// animation's renderer list.
		foreach(var v in _ornamentObj.GetComponentsInChildren<MeshRenderer>(true))
		{
			v.sortingOrder = buffSortingOrder;
			charac.myAnimation.AddChildRenderer(v);
		}

		// Removing the handler before adding it keeps a single PreSave subscription even when
		// Start runs again after a save.
		SaveAndLoad.Instance.preSaveAction -= PreSave;
		SaveAndLoad.Instance.preSaveAction += PreSave;
	}

	private void PreSave()
	{
		_isStarted = false;
	}

	private void OnDestroy()
	{
		Character charac = GetComponent<Character>();

		if(charac != null)
		{
			charac.DelComp("Ornament");
			
			DestroyImmediate(_ornamentObj);
			_ornamentObj = null;
		}
	}

	public void Set(BuffPosType bufPosType, string ornamentName)
	{
		_buffPosType = bufPosType;
		_ornamentName = ornamentName;

		if(_isStarted == false)
			Start();
	}
}

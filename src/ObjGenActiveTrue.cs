/*
 * Creates one pooled copy of the assigned prefab in Awake. Each time this object is enabled
 * outside a non-play scene, it re-shows that copy at this object's position pushed plusZ along
 * world Z.
 */
using UnityEngine;

public sealed class ObjGenActiveTrue : MonoBehaviour
{
  public float plusZ;
  public GameObject obj;
  Transform _tf;
  ObjBase _ob;

  void Awake()
  {
    _ob = BaseObjPoolManager.MakeObjFromLoadedObj(null, obj, 9999);
    _tf = GetComponent<Transform>();
  }

  void OnEnable()
  {
    if (_ob && !TaldaNix.TaldaNixManager.IsNotPlayScene) {
      // Deactivating before moving means the following SetActive(true) restarts the copy even when
      // it is already active.
      _ob.go.SetActive(false);
      _ob.tf.position = _tf.position + Vector3.forward * plusZ;
      _ob.go.SetActive(true);
    }
  }

  void OnDestroy()
  {
    if (_ob != null) {
      BaseObjPoolManager.DeleteLoadedObj(obj.name);

      Destroy(_ob.go);
      _ob = null;
    }

    obj = null;
  }
}

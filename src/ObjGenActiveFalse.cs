/*
 * Creates one pooled copy of the assigned prefab in Awake and re-shows that copy at this object's
 * position each time this object is disabled. On destroy it releases the loaded prefab by name and
 * destroys the copy.
 */
using UnityEngine;

public class ObjGenActiveFalse : MonoBehaviour
{
  public GameObject obj;
  Transform _tf;
  ObjBase _ob;

  void Awake()
  {
    _tf = GetComponent<Transform>();
    _ob = BaseObjPoolManager.MakeObjFromLoadedObj(null, obj, 9999);
  }

  void OnDisable()
  {
    if (PlayManager.Instance == null || _ob == null) {
      return;
    }

    // Turning the copy off first makes the later SetActive(true) run its enable logic again, even
    // if it was still showing.
    if (_ob.go.activeSelf) {
      _ob.go.SetActive(false);
    }

    _ob.tf.position = _tf.position;
    _ob.go.SetActive(true);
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

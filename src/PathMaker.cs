/*
 * Builds a MAX_PATH by MAX_PATH grid of path prefab copies under a new root at the origin. Each
 * row parent steps down-right, and its children step up-right, with z changing by one per step; it
 * runs in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PathMaker : MonoBehaviour
{
	public GameObject path;
	public int MAX_PATH = 10;
	Vector2 _pathSize;

	void Awake ()
	{
		_pathSize = new Vector2 (5.656852f, 2.828426f);
	}

	void Start ()
	{
		GameObject zeroPoint = new GameObject ();
		zeroPoint.transform.position = Vector3.zero;

		GameObject[] parentObject = new GameObject[MAX_PATH];
		Vector3 temp = new Vector3 (-_pathSize.x * MAX_PATH * 0.5f + _pathSize.x * 0.5f, _pathSize.y * MAX_PATH * 0.5f - _pathSize.y * 0.5f, MAX_PATH * 0.5f);
		for (int i = 0; i < MAX_PATH; i ++) {

			parentObject [i] = new GameObject ();
			parentObject [i].transform.parent = zeroPoint.transform;
			parentObject [i].transform.position = temp;
			Vector3 a = new Vector3 (-_pathSize.x * MAX_PATH * 0.5f + _pathSize.x * 0.5f, -_pathSize.y * MAX_PATH * 0.5f + _pathSize.y * 0.5f, -MAX_PATH * 0.5f);
			for (int j = 0; j < MAX_PATH; j ++) {

				GameObject _path = (GameObject)GameObject.Instantiate (path);
				_path.transform.parent = parentObject [i].transform;
				// Resolves to ((i + j - MAX_PATH + 1) * x, (j - i) * y, j - i), where x and y come
				// from _pathSize; example: MAX_PATH 10, i 0, j 9 gives (0, 9y, 9).
				_path.transform.position = new Vector3 (_pathSize.x * j, _pathSize.y * j, j) + a + temp;

			}
			temp += new Vector3 (_pathSize.x, -_pathSize.y, -1);
		}
	}
	
}

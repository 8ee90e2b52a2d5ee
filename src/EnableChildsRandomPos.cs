/*
 * On every enable, moves each direct child to a random local position within ±x and ±y, with z set
 * to 0.
 */
using UnityEngine;

public class EnableChildsRandomPos : MonoBehaviour {
    public float x;
    public float y;


    private Transform _tf;


    void Awake()
    {
        _tf = GetComponent<Transform>();
    }


    void OnEnable()
    {
        for (int a = 0; a < _tf.childCount; a++)
        {
            _tf.GetChild(a).localPosition = new Vector3(Random.Range(-x, x), Random.Range(-y, y), 0);
        }
    }

}

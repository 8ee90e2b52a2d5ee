/*
 * Gives the object a random z rotation between min and max degrees each time it is enabled.
 */
using UnityEngine;

public class EnableRandomRotation : MonoBehaviour
{
    public float min;
    public float max = 360;

    private Transform _tf;

	
	void Awake ()
    {
        _tf = GetComponent<Transform>();
	}
	

	void OnEnable ()
    {
        _tf.localEulerAngles = Vector3.forward * Random.Range(min, max);
	}
	
}

/*
 * Rocks the object around its local z axis in a sine wave. Each enable picks a random amplitude
 * within ±angle, Update advances the phase by speed radians per frame, and disabling resets the
 * rotation to zero.
 */
using UnityEngine;

public class Ddokddak : MonoBehaviour
{
    public float angle;
    public float speed;

    private Transform _tf;
    private bool stop;

    private float moveUnit;
    private float cAngle;
    private float _angle;
    private Vector3 oriRotation;


    void Awake()
    {
        _tf = GetComponent<Transform>();
    }


    void OnEnable()
    {
        moveUnit = 0f;
        _angle = Random.Range(-angle, angle);


    }


    void Update()
    {
        moveUnit += speed;

        cAngle = Mathf.Sin(moveUnit) * _angle;

        _tf.localEulerAngles = Vector3.forward * cAngle;
    }


    void OnDisable()
    {
        if(_tf != null)
            _tf.localEulerAngles = Vector3.zero;
    }

}

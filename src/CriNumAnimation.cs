/*
 * Moves the object up 0.075 units each physics tick and parks it at (0, 1000, 0) when disabled.
 */
using UnityEngine;

public class CriNumAnimation : MonoBehaviour
{
    private Transform _tf;




    void Awake()
    {
        _tf = GetComponent<Transform>();
    }


    void OnDisable()
    {
        _tf.position = Vector3.up * 1000;
    }


    void FixedUpdate()
    {
        _tf.position += Vector3.up * 0.075f;
    }
}

/*
 * Keeps the object's world rotation at eulerAngle by reapplying it on enable and every frame.
 */
using UnityEngine;

public class FixAngle : MonoBehaviour {
    public Vector3 eulerAngle;


    void OnEnable()
    {
        transform.eulerAngles = eulerAngle;
    }


    void Update()
    {
        transform.eulerAngles = eulerAngle;
    }
}

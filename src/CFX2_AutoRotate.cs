/*
 * Spins its object every frame at speed degrees per second, by default 40 about the Y axis.
 */
using UnityEngine;

public class CFX2_AutoRotate : MonoBehaviour
{
    public Vector3 speed = new Vector3(0, 40, 0);
    
    // Update is called once per frame
    void Update()
    {
        transform.Rotate(speed * Time.deltaTime);
    }
}

using UnityEngine;

/// <summary>
/// Empty component with no behaviour.
/// </summary>
public class FireFly : MonoBehaviour
{
    // Use this for initialization
    void OnEnable()
    {

    }

    // Update is called once per frame
    void Update()
    {
        

    }
}

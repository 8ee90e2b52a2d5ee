/*
 * Destroys its game object on the first frame in which it has no child transforms.
 */
using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour
{
    // Update is called once per frame
	void Update()
    {
        if (transform.childCount == 0)
        {
            Destroy(gameObject);
        }
	}
}

/*
 * Both Unity callbacks are empty, so this component has no runtime effect.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{

	void Start ()
  {
	
	}

	void Update ()
  {
	
	}
}

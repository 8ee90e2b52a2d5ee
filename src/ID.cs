/*
 * Tags a game object with one integer id for other components to read.
 */
using UnityEngine;

public class ID : MonoBehaviour
{
	public int id;
}

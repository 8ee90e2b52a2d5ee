/*
 * Moves a chain of transforms. Move sets x and y to 1.1 times the given point and hands the result
 * to childMM, so 10 becomes 11 and then 12.1; MoveInverse copies x and y down the chain unchanged.
 */
using UnityEngine;

public class MoveMore : MonoBehaviour
{
	public MoveMore childMM;

	private Transform _tf;

	public MoveMore()
	{
	}

	private void Awake()
	{
		this._tf = base.GetComponent<Transform>();
	}

	public void Move(Vector2 pos)
	{
		Vector3 vector3 = this._tf.position;
		vector3.x = pos.x + pos.x * 0.1f;
		vector3.y = pos.y + pos.y * 0.1f;
		this._tf.position = vector3;
		if (this.childMM != null)
		{
			this.childMM.Move(vector3);
		}
	}

	public void MoveInverse(Vector2 pos)
	{
		Vector3 vector3 = this._tf.position;
		vector3.x = pos.x;
		vector3.y = pos.y;
		this._tf.position = vector3;
		if (this.childMM != null)
		{
			this.childMM.MoveInverse(vector3);
		}
	}
}

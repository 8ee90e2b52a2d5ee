/*
 * Holds one bonus slot's grade, condition and stat labels.
 */
using UnityEngine;

public class WeaponStatItem : MonoBehaviour
{
	public UILabel gradeLabel;
	public UILabel conditionLabel;
	public UILabel statLabel;
}

/*
 * Unity component holding UI labels for a climb rank and three scores.
 */
using UnityEngine;

public class Inform_Climb : MonoBehaviour
{
    public UILabel rankLabel;
    public UILabel baseScoreLabel;
    public UILabel bonusScoreLabel;
    public UILabel totalScoreLabel;
}

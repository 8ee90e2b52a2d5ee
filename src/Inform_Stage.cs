/*
 * Unity component holding UI labels for best result, last wave and seconds.
 */
using UnityEngine;

public class Inform_Stage : MonoBehaviour
{
    public UILabel bestInformLabel;
    public UILabel lastWaveLabel;
    public UILabel secondsLabel;
}

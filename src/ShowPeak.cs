/*
 * On enable, sizes a pulsing marker to the parent character's shadow, raises its arrow to the
 * character's height, and sorts the marker behind and the arrow in front.
 */
using UnityEngine;

public class ShowPeak : MonoBehaviour
{
    public LScaleAnimation scaleAni;
    public Transform arrowTf;

    private Transform _tf;

    private void Awake()
    {
        _tf = this.GetComponent<Transform>();
    }

    private void OnEnable()
    {
        Transform par = _tf.parent;
        if (par != null)
        {
            _tf.localScale = Vector3.one;
            Character tempC = par.GetComponent<Character>();
            // The parent must carry a Character; the arrow sits at that character's height, at z
            // -200.
            arrowTf.localPosition = new Vector3(0f, tempC.height, -200f);

            Vector3 parentScale = tempC.myShadow.localScale;

            // The three scale keys run 0.65, 1 and 0.65 times the shadow scale, so the marker
            // swells and shrinks back.
            scaleAni.localScale[0] = parentScale * 0.65f;
            scaleAni.localScale[1] = parentScale;
            scaleAni.localScale[2] = parentScale * 0.65f;
        }

        this.scaleAni.GetComponent<MeshRenderer>().sortingOrder = -500;
        arrowTf.GetChild(0).GetComponent<MeshRenderer>().sortingOrder = 500;
    }
}

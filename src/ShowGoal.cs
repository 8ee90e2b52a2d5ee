/*
 * While enabled, stretches and rotates an arrow anchored at the focused character according to
 * that character's offset from this object, updating once per frame in a coroutine. It hides
 * itself when the character gets too far away. OnEnable resets the arrow to zero scale and starts
 * the coroutine with whichever character is focused at that moment.
 */
using UnityEngine;
using System.Collections;

public class ShowGoal : MonoBehaviour
{
    public GameObject moveArrow;
    private SlicedSprite moveArrowSS;

    private Transform _tf;
    private Transform _moveArrowTf;

    private void Awake()
    {
        moveArrowSS = moveArrow.GetComponent<SlicedSprite>();
        _moveArrowTf = moveArrow.GetComponent<Transform>();
        _moveArrowTf.localPosition = Vector3.back * 100f;
        _tf = this.GetComponent<Transform>();
    }

    private void OnEnable()
    {
        moveArrowSS.Scale = Vector2.zero;
        StartCoroutine(_ShowArrow(PlayManager.Instance.focusingCharac));
    }

    private IEnumerator _ShowArrow(Character focusingCharac)
    {
        // With no focused character the coroutine ends at once, and the arrow stays at zero scale.
        if (focusingCharac == null) yield break;

        float radius = 18.25f * 0.2f;
        while (true)
        {
            yield return null;//한프레임 넘기고 진행.

            Vector2 dis = focusingCharac.myPos - (Vector2)_tf.position;
            float dis1 = Mathf.Sqrt(dis.x * dis.x + dis.y * dis.y);
            float temp = dis1 * 0.25f;

            // temp is a quarter of the distance; above 75, which means a distance over 300, the
            // object deactivates and the loop ends, so a distance of 400 hides it.
            if (temp > 75f)
            {
                this.gameObject.SetActive(false);
                break;
            }
            float radAngle = Mathf.Atan2(dis.y, dis.x);
            float degAngle = radAngle * Mathf.Rad2Deg;
            float intervalX = radius * MyMathManager.Cos(radAngle) * 58f * 0.01f;
            float intervalY = radius * MyMathManager.Sin(radAngle);
            // The arrow's length is the quarter distance minus a quarter of an ellipse radius of
            // 3.65, narrowed to 0.58 along x, and its rotation is the angle of the vector from
            // this object to the character.
            moveArrowSS.Scale = new Vector2(temp - Mathf.Sqrt(intervalX * intervalX + intervalY * intervalY) * 0.25f, 1f);
            _moveArrowTf.position = focusingCharac.myPos;
            _moveArrowTf.localEulerAngles = Vector3.forward * degAngle;
        }
    }
}

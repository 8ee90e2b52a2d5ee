/*
 * Cycles the assigned label's text through "..", "..." and "." every quarter second for as long as
 * the object stays active.
 */
using UnityEngine;
using System.Collections;

public class NGUI_Dotdotdot : MonoBehaviour
{
  private void OnEnable()
  {
    // Unity stops a coroutine when its object is deactivated, so each enable starts the loop
    // afresh from "..".
    StartCoroutine(_Ani());
  }

  private IEnumerator _Ani()
  {
    while (true) {
      label.text = "..";
      yield return new WaitForSeconds(0.25f);
      label.text = "...";
      yield return new WaitForSeconds(0.25f);
      label.text = ".";
      yield return new WaitForSeconds(0.25f);
    }
  }

  public UILabel label;
}

/*
 * Shows up to six grade pips centred on the object, hiding unused pips.
 */
using UnityEngine;

public sealed class ShowCharacGrade : MonoBehaviour
{
    public GameObject[] gradeUnits;

    public void SetGrade(int grade)
    {
        switch (grade)
        {
            // Odd grades use a centre pip plus pairs at ±(0.55 + 0.55i): for grade 5, 0, ±1.1 and
            // ±2.2.
            case 1:
            case 3:
            case 5:
                gradeUnits[0].transform.localPosition = Vector3.zero;
                gradeUnits[0].SetActive(true);
                for (int i = 1; i < grade; i += 2)
                {
                    gradeUnits[i].transform.localPosition = Vector3.left * (0.55f + 0.55f * i);
                    gradeUnits[i].SetActive(true);
                    gradeUnits[i + 1].transform.localPosition = Vector3.right * (0.55f + 0.55f * i);
                    gradeUnits[i + 1].SetActive(true);
                }
                break;
            case 2:
            case 4:
            case 6:
                // Even grades use pairs only: i = 0, 2, 4 give ±0.55, ±1.65 and ±2.75.
                for (int i = 0; i < grade; i += 2)
                {
                    gradeUnits[i].transform.localPosition = Vector3.left * (0.55f + 0.55f * i);
                    gradeUnits[i].SetActive(true);
                    gradeUnits[i + 1].transform.localPosition = Vector3.right * (0.55f + 0.55f * i);
                    gradeUnits[i + 1].SetActive(true);
                }
                break;
        }
        // Grades outside 1–6 only hide pips from index grade onward.
        for (int i = grade; i < gradeUnits.Length; i++)
        {
            gradeUnits[i].SetActive(false);
        }
    }
}

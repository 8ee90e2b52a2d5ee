/*
 * Debug overlay: Start records Profiler's total allocated memory, and OnGUI, refreshing the
 * reading on every tenth call, draws the growth since Start in whole kilobytes in large red text;
 * DontDestroyOnLoad keeps it across scene loads.
 */
using UnityEngine;
/// <summary>
/// 메모리 누수 테스트..
/// </summary>

public class PrintMemUse : MonoBehaviour
{
    int tempCount = 0;
    int memuseVal, startUseVal;

    GUIStyle gs;
    void Start()
    {
        startUseVal = (int)Profiler.GetTotalAllocatedMemory();

        gs = new GUIStyle();
        gs.fontSize = 50;
        gs.normal.textColor = Color.red;

        DontDestroyOnLoad(this);
    }

    void OnGUI()
    {
        tempCount++;
        if( tempCount >= 10 ) {
            tempCount = 0;
            memuseVal = (int)Profiler.GetTotalAllocatedMemory();
        }
        GUI.Label(new Rect(10, 10, Screen.width - 10, 100), ((memuseVal - startUseVal) / 1024) + "KB", gs);
    }
}

/*
 * A serializable record of a timed stage window: when it starts, how many hours it lasts, and
 * which stage id it applies to.
 */
using System;

[Serializable]
public class DescendTimeTable
{
    public DateTime startTime;
    public int continueHour;
    public int stageId;

    public DescendTimeTable(DateTime startTime_, int continueHour_, int stageId_)
    {
        startTime = startTime_;
        continueHour = continueHour_;
        stageId = stageId_;
    }
}

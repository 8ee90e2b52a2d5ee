/// <summary>
/// Picks a grade-1 character id from 0 to 7 by a weighted random draw over percents, which starts
/// at 100 for each id; GetCharacId can first rebuild the weights to favour ids with fewer grade-1
/// characters, and PercentUp moves weight toward one id.
/// </summary>
public class Grade1Generator
{
    public float[] percents;
    MyRan myRan;
    public Grade1Generator()
    {
        percents = new float[8];
        for (int i = 0; i < 8; i++)
            percents[i] = 100f;
        myRan = RandomManager.GetRan();
    }

    public int GetCharacId(bool isFixGrade1GenPercent,MySecurityFloat item_genLackOfUnitPercent)
    {
        // Rebuilding overwrites all eight weights, including anything PercentUp added. Example:
        // counts 3 and 1 give deficits 0 and 2; an item value of 100 makes fixValue 0.85, so the
        // weights become 1.5 and 3.2.
        if(!isFixGrade1GenPercent&&item_genLackOfUnitPercent!=0)
        {
            int length = 8;
            int[] unitNum = new int[length];
            for (int i = 0; i < length; i++)
                unitNum[i] = 0;
            var cList = CharacManager.Instance.characList;
            for(int i=0;i<cList.Count;i++)
            {
                if (cList[i].grade == 1 && cList[i].id < 10)//id 10 이상은 제외
                    unitNum[cList[i].id]++;
            }
            int maxValue = 0;
            for (int i = 0; i < length; i++)
                if (maxValue < unitNum[i])
                    maxValue = unitNum[i];
            for (int i = 0; i < length; i++)
                unitNum[i] = maxValue - unitNum[i];
            float fixValue = item_genLackOfUnitPercent.Value * 0.0085f;
            for (int i = 0; i < length; i++)
                percents[i] = 1.5f + unitNum[i] * fixValue;
        }

        float maxClassValue = 0f;
        for (int i = 0; i < 8; i++)
            maxClassValue += percents[i];
        int randomValue = myRan.Ran(0,10000);
        // With all weights at 100 the total is 800; a draw of 2500 gives 200, which reaches zero
        // after subtracting ids 0 and 1, so 1 is returned.
        float fixClassValue = maxClassValue * randomValue *0.0001f;
        for (int i = 0; i < 8; i++)
        {
            fixClassValue -= percents[i];
            if (fixClassValue <= 0f)
                return i;
        }
        // Reached only if float rounding leaves a positive remainder after all eight weights.
        return 7;

    }
    /// <summary>
    /// The chosen id gains percent and each other id loses percent / 7, so the total is kept;
    /// percent 7 on one id takes 1 from each of the rest, with no lower bound applied.
    /// </summary>
    public void PercentUp(int classType,float percent)
    {
        for (int i = 0; i < percents.Length; i++)
        {
            if (i == classType)
                percents[i] += percent;
            else
                percents[i] -= percent / (percents.Length-1);
        }
    }

}

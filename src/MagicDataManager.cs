/*
 * Holds the pure formulas for magic items and mana. These include grade from id, prices, exp
 * thresholds, level-up chance, sell value, and mana capacity and regeneration. MagicData is a
 * plain record of a magic table id, item id, level and exp. The manager persists across scenes and
 * reads PlayerData for mana level. When PlayManager reports a fair game, the mana level is forced
 * to 30.
 */
using UnityEngine;

public class MagicData
{
    // 테이블 아이디.
    public int magicTableId;
    // 아이템 아이디.
    public int itemId;

    // 레벨.
    public int itemLevel;

    public int itemExp;

    public MagicData(int magicTableId_, int itemId_, int itemLevel_, int itemExp_)
        
    {
        magicTableId = magicTableId_;
        itemId = itemId_;
        itemLevel = itemLevel_;
        itemExp = itemExp_;
    }
}

public class MagicDataManager : Singleton<MagicDataManager>
{
    public const int MAX_SLOT_COUNT = 3;

    public MySecurityInt powderPercent;

    public int[] gradeMinIdx;
    public int[] gradeMaxIdx;

    public int[] powderValue;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);        
    }

    public int GetMaxGrade()
    {
        return 5;
    }

    public int GetGrade(int itemId)
    {        
        // Ids 600 and above are shifted down by 100 before the hundreds are taken. For example,
        // 250 gives 3, both 550 and 650 give 6, and 750 gives 7.
        if (itemId >= 600)
        {
            itemId -= 100;
        }
        return (itemId / 100) + 1;
    }

    public int GetMagicMaxLevel()
    {
        return 5;
    }

    // 부적 레벨을 증가 시킬 수 있는가. 돈체크만함.
    public int GetGradeUpPrice(int grade)
    {
        switch (grade)
        {
            case 1:
                return 1000; // 에메랄드:등급업가격.
            case 2:
                return 2000; // 사파이어 : 등급업가격
            case 3:
                return 5000; // 루비 : 등급업가격
            case 4:
                return 27000; // 다이아 : 등급업가격
            case 5:
                return 120000; // 레어: 등급업가격
            default:
                return 120000;
        }
    }

    // 부적 레벨을  증가 시킬 수 있는가. 돈체크만함.
    public int GetLevelUpPrice(int grade, int level)
    {
        int beginPrice = 0;
        int levelUpPrice = 0;

        switch (grade)
        {
            case 1:
                beginPrice = 300;
                levelUpPrice = 100;
                break;
            case 2:
                beginPrice = 500;
                levelUpPrice = 200;
                break;
            case 3:
                beginPrice = 1000;
                levelUpPrice = 500;
                break;
            case 4:
                beginPrice = 2000;
                levelUpPrice = 1000;
                break;
            case 5:
                beginPrice = 4000;
                levelUpPrice = 2000;
                break;
            default:
                beginPrice = 4000;
                levelUpPrice = 2000;
                break;
        }

        // For example, grade 3 at level 2 costs 1000 + 2*500 = 2000. Unknown grades are priced
        // like grade 5.
        return beginPrice + (level * levelUpPrice);
    }

    // 증가할 수치 / 최대 수치. % 확률로 나옴.
    public int GetLevelUpPercent(int targetGrade, int matExp)
    {
        // Integer percent of the target grade's requirement. An active ability adds value/100000
        // of that percent, rounded. Example: 200 exp toward grade 2 (need 400) gives 50, and an
        // ability value of 10000 adds 5, for 55.
        int result = (matExp * 100) / GetNeedExp(targetGrade);
        AbillityTypeClass atc;
        if (Singleton<AbillityManager>.Instance.IsUsing(AbillityType.Increase_Per_MagicLvUp)
            && Singleton<AbillityManager>.Instance.effectEtcLinkDic.TryGetValue(
            (int)AbillityType.Increase_Per_MagicLvUp, out atc))
        {
            result += Mathf.RoundToInt(result * atc.value / 100000.0f);
        }
        return result;
    }
    
    // 최대 저장가능한 경험치.
    public int GetHavingExp(int grade)
    {
        // Uses the same doubling table as GetNeedExp, 100 at grade 0 up to 3200.
        switch(grade)
        {
            case 0:
                return 100;
            case 1:
                return 200;
            case 2:
                return 400;
            case 3:
                return 800;
            case 4:
                return 1600;
            case 5:
                return 3200;
            default:
                return 3200;
        }
    }

    // 레벨업 하기 위한 가루수.
    public int GetNeedExp(int grade)
    {
        switch (grade)
        {
            case 0:
                return 100;
            case 1:
                return 200;
            case 2:
                return 400;
            case 3:
                return 800;
            case 4:
                return 1600;
            case 5:
                return 3200;
            default:
                return 3200;                    
        }
    }

    // 판매가격.
    public int GetSellPrice(int deskGrade, int deskLevel)
    {
        int amount = 0;
        // Base amount plus a per-level term summed over levels 1 to deskLevel. Example: grade 1,
        // level 2 gives 75 + 150 + 200 = 425. Unknown grades return 0.
        switch (deskGrade)
        {
            case 1:
                amount = 75;
                for (int i = 1; i <= deskLevel; i++)
                {
                    amount += (100 + (50 * i));
                }
                break;
            case 2:
                amount = 125;
                for (int i = 1; i <= deskLevel; i++)
                {
                    amount += (150 + (100 * i));
                }
                break;
            case 3:
                amount = 250;
                for (int i = 1; i <= deskLevel; i++)
                {
                    amount += (250 + (250 * i));
                }
                break;
            case 4:
                amount = 500;
                for (int i = 1; i <= deskLevel; i++)
                {
                    amount += (500 + (500 * i));
                }
                break;
            case 5:
                amount = 1000;
                for (int i = 1; i <= deskLevel; i++)
                {
                    amount += (1000 + (1000 * i));
                }
                break;
            default:
                break;
        }
        return amount;
    }

    public void GetGradeMinMaxIdx(int grade, out int min, out int max)
    {
        // Reads the arrays directly at index grade, so both must have more than grade entries.
        min = gradeMinIdx[grade];
        max = gradeMaxIdx[grade];
    }

    public int GetManaLevelUpPrice()
    {
        int addPrice = 0;
        int mLv = PlayerData.Instance.manaLevel.Value;
        // Base cost of 200 per level plus 200. The loop then adds 100*(remainder+1) each time ten
        // levels are taken off while the value stays at or above 0. Example: level 25 gives 5200 +
        // 1600 + 600 = 7400.
        addPrice += 200 + (mLv * 200);

        while (mLv > 0)
        {
            mLv -= 10;

            if (mLv >= 0)
            {
                addPrice += (100 * (mLv + 1));
            }
        }

        return addPrice;
    }

    public int GetMaxMana()
    {
        int manaLevel = PlayerData.Instance.manaLevel.Value;
        if (PlayManager.Instance.IsFairGame == true)
        {
            manaLevel = 30;
        }

        int addValue = 0;
        int lv1AddValue = 0;
        // Up to level 57, each two levels add 100. Each level after that adds 50. Example: level
        // 30 gives 300 + 14*100 = 1700, and level 60 gives 300 + 2800 + 150 = 3250.
        if (manaLevel < 58)
        {
            addValue = manaLevel;
        }
        else
        {
            addValue = 57;
            lv1AddValue = manaLevel - 57;
        }


        return 300 + (((addValue - 1) / 2) * 100) + (lv1AddValue * 50);
    }

    public float GetManaGenForSeconds()
    {
        int manaLevel = PlayerData.Instance.manaLevel.Value;
        if (PlayManager.Instance.IsFairGame == true)
        {
            manaLevel = 30;
        }

        int addValue = 0;
        int lv1AddValue = 0;
        if (manaLevel < 56)
        {
            addValue = manaLevel;
        }
        else
        {
            addValue = 55;
            lv1AddValue = manaLevel - 55 - 1;
        }

        // All divisions are integer. Example: level 30 gives 0.3 + 0.1*15 = 1.8. Level 60 has
        // lv1AddValue 4, and 4/5 is 0, so it gives 3.0; level 61 gives 3.1.
        return 0.3f + (0.1f * (addValue / 2)) + ((lv1AddValue / 5) * 0.1f);
    }

    public string GetMagicName(int magicId)
    {
        if (Localization.Exists("@MagicName" + magicId))
            return Localization.Get("@MagicName" + magicId);
        else
            return Localization.Get("@MagicNameDefault");
    }

    public string GetMagicInformString(int magicId)
    {
        if (Localization.Exists("@MagicDesc" + magicId))
            return Localization.Get("@MagicDesc" + magicId);
        else
            return Localization.Get("@MagicDescDefault");
    }

    public Color32 GetGradeColor(int magicId)
    {
        // Colour bands follow the hundreds of the id. Below 200 is white, and each later band up
        // to 499 has its own colour. Anything 500 and above is the last colour.
        if (magicId < 200)
        {
            return new Color32(255, 255, 255, 255);
        }
        else if (magicId < 300)
        {
            return new Color32(89, 185, 93, 255); // 청
        }
        else if (magicId < 400)
        {
            return new Color32(55, 160, 215, 255); // 파랑.
        }
        else if (magicId < 500)
        {
            return new Color32(230, 95, 238, 255); // 보라.
        }
        else
        {
            return new Color32(240, 155, 70, 255); // 주황.
        }
    }
}

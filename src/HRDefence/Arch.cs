namespace HRDefence
{
    /// <summary>
    /// C# copies const strings into every assembly that uses them, so a changed value takes effect
    /// there only after those assemblies are rebuilt.
    /// </summary>
    public static class Arch
    {
        /// <summary>
        /// The field number does not follow the order of the ids; each name is tied only to the
        /// string it holds. Changing a string points that name at a different achievement.
        /// </summary>
        public const string achievement_3   = "CggI_8Wmu20QAhAc"; // "천 명을 처단하라"
        public const string achievement_4   = "CggI_8Wmu20QAhAd"; // "만 명을 처단하라"
        public const string achievement_5   = "CggI_8Wmu20QAhAe"; // "십만 명 처단의 전율"
        public const string achievement_6   = "CggI_8Wmu20QAhAf"; // "절대 학살자" - 일백만 명을 처단한 자네를 특별히 치하하네.
        public const string achievement_7   = "CggI_8Wmu20QAhAR"; // "오늘부터 백만장자"
        public const string achievement_8   = "CggI_8Wmu20QAhAS"; // "이게 무슨 냄새지?" - 현찰 31,622,400원의 무게감은 일상과는 확실히 다르네.
        public const string achievement_9   = "CggI_8Wmu20QAhAT"; // "이게 무슨 냄새지?2" - 현찰 2백억 원의 무게감은 일상과는 확실히 다르네.
        public const string achievement_16  = "CggI_8Wmu20QAhAZ"; // "마나 폭주" - 여보게 여보게 어여 이거 잡아 봐. 악마 동전.
        public const string achievement_17  = "CggI_8Wmu20QAhAP"; // "아끼다 똥 된다" - 강화에 8백5십3만 골드까지 골드를 투자하다니.
        public const string achievement_18  = "CggI_8Wmu20QAhAQ"; // "꿀꺽!" - 무려 4천50억 골드나 아이템에 투자하다니, 쯧쯧.
        public const string achievement_19  = "CggI_8Wmu20QAhAL"; // "위조 화폐" - 그건 골드가 아닐세!
        public const string achievement_4_2 = "CggI_8Wmu20QAhAE"; // "이보게 비밀동굴로 가자"
        /// <summary>
        /// Gold-earning series, ordered from the smallest to the largest target.
        /// </summary>
        public const string achievement_10  = "CggI_8Wmu20QAhAU"; // "2천 골드 벌이"
        public const string achievement_11  = "CggI_8Wmu20QAhAV"; // "4천만 골드 벌이"
        public const string achievement_12  = "CggI_8Wmu20QAhAW"; // "8천억 골드 벌이"
        public const string achievement_13  = "CggI_8Wmu20QAhAX"; // "1.6십조 골드 벌이"
        public const string achievement_14  = "CggI_8Wmu20QAhAO"; // "3해 골드 벌이"
        public const string achievement_15  = "CggI_8Wmu20QAhAY"; // "6경 골드 벌이"
        public const string achievement_1_2 = "CggI_8Wmu20QAhAC"; // "그게 뭐죠?"
        public const string achievement_1   = "CggI_8Wmu20QAhAN"; // "이런 게임 처음이죠?"
        public const string achievement_2_2 = "CggI_8Wmu20QAhAD"; // "나무 막대"
        public const string achievement_5_2 = "CggI_8Wmu20QAhAF"; // "이게 다 전설이네"
        public const string achievement_20  = "CggI_8Wmu20QAhAM"; // "단 하나의 귀중한 생명..."
        public const string achievement_21  = "CggI_8Wmu20QAhAB"; // "권태로운 직장 생활에 지쳐 있던 나"
        public const string achievement     = "CggI_8Wmu20QAhAa"; // "Defence Hero"
        public const string achievement_2   = "CggI_8Wmu20QAhAb"; // "Defence Hero 2"
    }
}

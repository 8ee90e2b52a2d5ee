namespace MySecurity
{
    public enum MySecurityType
    {
        none = 0,
        /// <summary>
        /// none and soul are both 0, so they compare equal. Counting resumes at darkSoul = 1 and
        /// ends at floatVal = 7.
        /// </summary>
        soul = 0,
        darkSoul,  // 암흑 영혼석
        flowTime,  // 경과 시간
        wave,      // 웨이브
        maxCharacCount, // 최대 캐릭 생산수
        characSkill, // 캐릭 스킬
        monCount,  // 몬스터 처치량
        floatVal,  // float형 변수
    }

}

/// <summary>
/// Seven achievement kinds; values count from 0 in declared order, so Start is 6.
/// </summary>
public enum AchievementType {
    GameCount,    
    DeathCount,    
    DeathBetween,    
    CollectAtoms,    
    CollectSpecialAtoms,    
    Score,
    Start
}

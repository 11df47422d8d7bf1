/// <summary>
/// Reward kinds numbered from zero, with None last at four.
/// </summary>
public enum E_RewardType
{
    Energy = 0,
    BoostStep,
    BoostTime,
    BoostColor,
    None,
}

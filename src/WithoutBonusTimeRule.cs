/// <summary>
/// Stateless quest rule tagged WithoutBonusTime; Reset has nothing to clear.
/// </summary>
public class WithoutBonusTimeRule : QuestRule
{
    public WithoutBonusTimeRule()
    {
        Rule = E_QuestRule.WithoutBonusTime;
    }

    public override void Reset()
    {

    }
}

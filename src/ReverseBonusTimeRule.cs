/// <summary>
/// Stateless quest rule tagged ReverseBonusTime; Reset has nothing to clear.
/// </summary>
public class ReverseBonusTimeRule : QuestRule
{
    public ReverseBonusTimeRule()
    {
        Rule = E_QuestRule.ReverseBonusTime;
    }

    public override void Reset()
    {
        
    }
}

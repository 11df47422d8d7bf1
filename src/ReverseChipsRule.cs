/// <summary>
/// Quest rule tagged ReverseChips whose isReverse flag Reset clears to false.
/// </summary>
public class ReverseChipsRule : QuestRule
{
    public bool isReverse;

    public ReverseChipsRule()
    {
        Rule = E_QuestRule.ReverseChips;
    }

    public override void Reset()
    {
        isReverse = false;
    }
}

/// <summary>
/// Stateless quest rule tagged AddChipMine; Reset has nothing to clear.
/// </summary>
public class AddChipMineRule : QuestRule
{
    public AddChipMineRule()
    {
        Rule = E_QuestRule.AddChipMine;
    }

    public override void Reset()
    {
        
    }
}

/// <summary>
/// Stateless quest rule tagged EndStageLessSteps; Reset has nothing to clear.
/// </summary>
public class EndStageLessStepsRule : QuestRule
{
    public EndStageLessStepsRule()
    {
        Rule = E_QuestRule.EndStageLessSteps;
    }

    public override void Reset()
    {
        
    }
}

/// <summary>
/// Stateless quest rule tagged EndStageLastColor that carries a fixed colorType; Reset has nothing
/// to clear.
/// </summary>
public class EndStageLastColorRule : QuestRule
{
    public readonly E_ColorType colorType;

    public EndStageLastColorRule(E_ColorType colorType)
    {
        Rule = E_QuestRule.EndStageLastColor;
        this.colorType = colorType;
    }

    public override void Reset()
    {
        
    }
}

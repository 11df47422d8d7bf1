/// <summary>
/// Quest rule tagged PressOneColorPerStage with a fixed colorType and a pressCount counter that
/// Reset sets back to zero.
/// </summary>
public class PressOneColorPerStageRule : QuestRule
{
    public int pressCount;
    public readonly E_ColorType colorType;

    public PressOneColorPerStageRule(E_ColorType colorType)
    {
        Rule = E_QuestRule.PressOneColorPerStage;
        this.colorType = colorType;
    }

    public override void Reset()
    {
        pressCount = 0;
    }
}

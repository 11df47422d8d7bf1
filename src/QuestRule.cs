/// <summary>
/// Base for quest rules: subclasses set the Rule tag and implement Reset.
/// </summary>
public abstract class QuestRule
{
    public E_QuestRule Rule {get; protected set;}
    public abstract void Reset();
}

/// <summary>
/// Base for quest tasks: subclasses set the Task tag and implement Reset.
/// </summary>
public abstract class QuestTask
{
    public E_QuestTask Task { get; protected set; }
    public abstract void Reset();
}

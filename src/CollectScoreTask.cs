/// <summary>
/// Quest task tagged CollectScore with a fixed scoreLimit and no counter, so Reset does nothing.
/// </summary>
public class CollectScoreTask : QuestTask
{
    public readonly int scoreLimit;

    public CollectScoreTask (int scoreLimit)
    {
        Task = E_QuestTask.CollectScore;
        this.scoreLimit = scoreLimit;
    }

    public override void Reset()
    {
        
    }
}

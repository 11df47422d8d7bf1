/// <summary>
/// Quest task tagged CloseStages whose stage counter is zeroed by Reset; stageLimit is fixed at
/// construction.
/// </summary>
public class CloseStagesTask : QuestTask
{
    public int stage;
    public readonly int stageLimit;

    public CloseStagesTask(int stageLimit)
    {
        Task = E_QuestTask.CloseStages;
        this.stageLimit = stageLimit;
    }

    public override void Reset()
    {
        stage = 0;
    }
}

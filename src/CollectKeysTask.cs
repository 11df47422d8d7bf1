/// <summary>
/// Quest task tagged CollectKeys: Reset zeroes the keys counter, and the stageIndexs array is kept
/// as passed in.
/// </summary>
public class CollectKeysTask : QuestTask
{
    public int keys;
    public readonly int[] stageIndexs;

    public CollectKeysTask(int[] stageIndexs)
    {
        Task = E_QuestTask.CollectKeys;
        this.stageIndexs = stageIndexs;
    }

    public override void Reset()
    {
        keys = 0;
    }
}

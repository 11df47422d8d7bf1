/// <summary>
/// Quest task tagged CloseChipsChain: chain is a progress counter that Reset zeroes, while chipMin
/// and chainLimit stay fixed after construction.
/// </summary>
public class CloseChipsChainTask : QuestTask
{
    public int chain;
    public readonly int chipMin;
    public readonly int chainLimit;

    public CloseChipsChainTask(int chipMin, int chainLimit)
    {
        Task = E_QuestTask.CloseChipsChain;
        this.chipMin = chipMin;
        this.chainLimit = chainLimit;
    }

    public override void Reset()
    {
        chain = 0;
    }
}

/// <summary>
/// Quest task tagged CloseChipsColor: chip counts progress and is zeroed by Reset, while chipLimit
/// and colorType stay fixed from construction.
/// </summary>
public class CloseChipsColorTask : QuestTask
{
    public int chip;
    public readonly int chipLimit;
    public readonly E_ColorType colorType;

    public CloseChipsColorTask(int chipLimit, E_ColorType colorType)
    {
        Task = E_QuestTask.CloseChipsColor;
        this.chipLimit = chipLimit;
        this.colorType = colorType;
    }

    public override void Reset()
    {
        chip = 0;
    }
}

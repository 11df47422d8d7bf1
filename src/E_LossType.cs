/// <summary>
/// Loss kinds numbered from zero: TimeOver is 0, ChipMine is 4.
/// </summary>
public enum E_LossType
{
	TimeOver = 0,
	EndStageLastColor,
	PressOneColorPerStage,
	EndStageLessSteps,
	ChipMine
}

/// <summary>
/// Quest task kinds, numbered from zero.
/// </summary>
public enum E_QuestTask
{
	CloseStages = 0,
	CloseChipsChain,
	CloseChipsColor,
	CollectKeys,
	CollectScore,
}

public enum E_QuestRule
{
	/// <summary>
	/// EndStageLastColor is 0 here but 1 in E_LossType.
	/// </summary>
	EndStageLastColor = 0,
	PressOneColorPerStage,
	EndStageLessSteps,
	ReverseBonusTime,
	WithoutBonusTime,
	ReverseChips,
	AddChipMine
}

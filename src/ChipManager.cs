using UnityEngine;

/// <summary>
/// Builds the 64 board chips in Awake and opens or closes them as a group. Index i is the cell
/// Pos2.Pars(i, 8), row by row.
/// </summary>
public class ChipManager : MonoBehaviour
{
	[SerializeField] private ChipObject chipPrefab;
	[SerializeField] private GameObject chipContainer;
	public ChipObject[] Chips { get; private set; }

	void Awake()
	{
		Chips = new ChipObject[Grid.CELL_COUNT];
		for (int i = 0; i < Chips.Length; i++)
		{
			Chips[i] = Instantiate(chipPrefab);
			Chips[i].name = "Chip_" + i;
			Chips[i].transform.parent = chipContainer.transform;
		}
	}

	/// <summary>
	/// Flips every open chip closed; chips already closed are left as they are.
	/// </summary>
	public void CloseChips()
	{
		for (int i = 0; i < Chips.Length; i++)
		{
			Chips[i].Close();
		}
	}

	/// <summary>
	/// Flips every closed chip open.
	/// </summary>
	public void OpenChips()
	{
		for (int i = 0; i < Chips.Length; i++)
		{
			Chips[i].Open();
		}
	}
}

/*
 * Builds the row of color buttons and sends group commands to them. Awake creates one button per
 * color, places it from a fixed position table and starts it open with no boost. Later calls fan
 * out over the array. The stored boost type decides whether Open and Close skip the last button.
 */
using UnityEngine;

public class ColorButtonManager : MonoBehaviour
{
	[SerializeField] private ColorButton colorButtonPrefab;
	[SerializeField] private GameObject colorButtonContainer;
	public ColorButton[] ColorButtons { get; private set; }
	private E_BoostType boostType = E_BoostType.None;
	/// <summary>
	/// Indexed by button number in Awake, so the color count must not exceed these eight entries.
	/// </summary>
	private Vector3[] colorButtonPositions = new Vector3[]
	{
		new Vector3(-50.8f, -222f, 0f),
		new Vector3(-153.2f, -325.3f, 0f),
		new Vector3(154f, -222f, 0f),
		new Vector3(-153.2f, -222f, 0f),
		new Vector3(51.5f, -325.3f, 0f),
		new Vector3(-50.8f, -325.3f, 0f),
		new Vector3(51.5f, -222f, 0f),
		new Vector3(154f, -325.3f, 0f)
	};

	void Awake()
	{
		ColorButtons = new ColorButton[Settings.COLOR_MAX];
		for (int i = 0; i < ColorButtons.Length; i++)
		{
			ColorButtons[i] = Instantiate(colorButtonPrefab);
			ColorButtons[i].name = "ColorButton_" + i;
			ColorButtons[i].transform.parent = colorButtonContainer.transform;
			ColorButtons[i].transform.localPosition = colorButtonPositions[i];
			// Button i gets color i, which lets CloseColorButton find a button by casting its
			// color to an index.
			ColorButtons[i].ColorType = (E_ColorType)i;
			ColorButtons[i].BoostType = E_BoostType.None;
			ColorButtons[i].IsClose = false;
			
		}
		colorButtonContainer.transform.localScale = new Vector3(1.25f, 1.25f, 0f);
	}
	
	/// <summary>
	/// Adds the handler with +=, so calling this twice with the same handler makes each click call
	/// it twice.
	/// </summary>
	public void SetClickButtonEvent(ColorButton.ColorButtonDelegate onClickButtonEvent)
	{
		for (int i = 0; i < ColorButtons.Length; i++)
		{
			ColorButtons[i].onClickButtonEvent += onClickButtonEvent;
		}
	}

	public void SetBoostType(E_BoostType boostType)
	{
		this.boostType = boostType;
		for (int i = 0; i < ColorButtons.Length; i++)
		{
			ColorButtons[i].BoostType = boostType;
		}
	}

	public void OpenColorButtons()
	{
		// With BoostColor, the loop stops one short, leaving the last button in its current state.
		if (boostType == E_BoostType.BoostColor)
		{
			for (int i = 0; i < ColorButtons.Length - 1; i++)
			{
				ColorButtons[i].Open();
			}
		}
		else
		{
			for (int i = 0; i < ColorButtons.Length; i++)
			{
				ColorButtons[i].Open();
			}
		}
	}

	public void CloseColorButtons()
	{
		if (boostType == E_BoostType.BoostColor)
		{
			for (int i = 0; i < ColorButtons.Length - 1; i++)
			{
				ColorButtons[i].Close();
			}
		}
		else
		{
			for (int i = 0; i < ColorButtons.Length; i++)
			{
				ColorButtons[i].Close();
			}
		}
	}

	public void CloseColorButton(E_ColorType colorType)
	{
		ColorButtons[(int)colorType].Close();
	}
}

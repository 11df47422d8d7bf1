/*
 * A clickable color tile with the same flip and skin logic as a chip, but with its own fields and
 * no delays. Open and Close animate the flip, while the IsClose setter snaps straight to a static
 * sprite. A click raises onClickButtonEvent with the tile's color, only while the tile is open.
 */
using UnityEngine;

public class ColorButton : MonoBehaviour
{
	public delegate void ColorButtonDelegate(E_ColorType colorType);
	public event ColorButtonDelegate onClickButtonEvent;
	[SerializeField] private RuntimeAnimatorController[] animatorControllers;
	[SerializeField] private Sprite[] openSkinSprites;
	[SerializeField] private Sprite closeSkinSprite;
	[SerializeField] private Sprite[] boostSkinSprites;
	[SerializeField] private Animator animator;
	[SerializeField] private SpriteRenderer spriteRenderer;
	private int flipHash = Animator.StringToHash("Flip");
	private int unflipBoost0Hash = Animator.StringToHash("UnflipBoost0");
	private int unflipBoost1Hash = Animator.StringToHash("UnflipBoost1");
	private int unflipBoost2Hash = Animator.StringToHash("UnflipBoost2");
	private int unflipBoostNoneHash = Animator.StringToHash("UnflipBoostNone");
	private int unflipHash;
	private E_ColorType colorType;
	public E_ColorType ColorType
	{
		get { return colorType; }
		set
		{
			colorType = value;
			// The color enum indexes animatorControllers, and later openSkinSprites, so each array
			// needs an entry per color.
			animator.runtimeAnimatorController = animatorControllers[(int)value];
		}
	}

	private E_BoostType boostType;
	public E_BoostType BoostType
	{
		get { return boostType; }
		set
		{
			boostType = value;

			// Picks the unflip state that Open plays, and passes the boost number to the animator
			// as a parameter.
			switch (value)
			{
				case E_BoostType.BoostStep:
					unflipHash = unflipBoost0Hash;
					break;
				case E_BoostType.BoostTime:
					unflipHash = unflipBoost1Hash;
					break;
				case E_BoostType.BoostColor:
					unflipHash = unflipBoost2Hash;
					break;
				default:
					unflipHash = unflipBoostNoneHash;
					break;
			}
			animator.SetInteger("boost", (int)value);
		}
	}

	private bool isClose = false;
	public bool IsClose
	{
		get { return isClose; }
		set
		{
			isClose = value;

			if (value)
			{
				OnCloseChip();
			}
			else
			{
				OnOpenChip();
			}
		}
	}

	public void Open()
	{
		// The guard skips the flip when the tile is already open. The animator is enabled because
		// OnOpenChip and OnCloseChip leave it off.
		if (isClose == true)
		{
			isClose = false;
			animator.enabled = true;
			animator.Play(unflipHash);
		}
	}

	public void Close()
	{
		if (isClose == false)
		{
			isClose = true;
			animator.enabled = true;
			animator.Play(flipHash);
		}
	}

	public void OnClick()
	{
		// Clicks on a closed tile, or with no subscribers, are ignored.
		if (isClose == false && onClickButtonEvent != null)
		{
			onClickButtonEvent(colorType);
		}
	}

	public void OnOpenChip()
	{
		animator.enabled = false;
		spriteRenderer.sprite = openSkinSprites[(int)ColorType];
	}

	public void OnCloseChip()
	{
		animator.enabled = false;

		// A boosted closed tile shows the boost skin indexed by the boost value; otherwise it
		// shows the plain closed sprite.
		if (boostType != E_BoostType.None)
		{
			spriteRenderer.sprite = boostSkinSprites[(int)boostType];
		}
		else
		{
			spriteRenderer.sprite = closeSkinSprite;
		}
	}
}

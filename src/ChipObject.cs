/*
 * Mirrors one Chip record onto a tile's sprite, its color animator, a bonus-effect animator and a
 * Mine display. Each property setter writes the record field first and then updates the visuals at
 * once. Open, Close and the Activate methods flip isClose immediately and start coroutines that
 * play animations after a delay. Each flip coroutine checks isClose again after its wait, so if an
 * opposite call comes first, the stale flip is skipped. Static skins are shown with the color
 * animator disabled, and only flips turn it back on.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ChipObject : MonoBehaviour
{
	[SerializeField] private RuntimeAnimatorController[] colorAnimatorControllers;
	[SerializeField] private Sprite[] openSkinSprites;
	[SerializeField] private Sprite closeSkinSprite;
	[SerializeField] private Sprite keySkinSprite;
	[SerializeField] private Sprite[] boostSkinSprites;
	[SerializeField] private Sprite[] bonusSkinSprites;
	[SerializeField] private Animator colorAnimator;
	/// <summary>
	/// Animator state hashes are computed once per instance, so the Play calls below avoid hashing
	/// a string each time.
	/// </summary>
	private int flipHash = Animator.StringToHash("Flip");
	private int unflipBoost0Hash = Animator.StringToHash("UnflipBoost0");
	private int unflipBoost1Hash = Animator.StringToHash("UnflipBoost1");
	private int unflipBoost2Hash = Animator.StringToHash("UnflipBoost2");
	private int unflipBoostNoneHash = Animator.StringToHash("UnflipBoostNone");
	/// <summary>
	/// Set only by the BoostType setter; it picks the unflip state that OpenAnimation plays.
	/// </summary>
	private int unflipHash;
	[SerializeField] private Animator bonusAnimator;
	private int bonusSkinHash = Animator.StringToHash("BonusSkin");
	private int bonusBombHash = Animator.StringToHash("BonusBomb");
	private int dustHash = Animator.StringToHash("Dust");
	private int findKeyHash = Animator.StringToHash("FindKey");
	private int mineOverHash = Animator.StringToHash("MineOver");
	private int overflowHash = Animator.StringToHash("Overflow");
	[SerializeField] private GameObject bonusGameObject;
	[SerializeField] private Mine mine;
	[SerializeField] private SpriteRenderer colorSpriteRenderer;

	private Chip chip;
	public Pos2 Pos
	{
		get { return chip.pos; }
		set { chip.pos = value; }
	}

	public bool IsOverflow
	{
		get { return chip.isOverflow; }
		set
		{
			chip.isOverflow = value;

			// Only a true value touches the visuals; setting false leaves the bonus object as it
			// is.
			if (chip.isOverflow)
			{
				bonusGameObject.SetActive(true);
				bonusAnimator.Play(overflowHash);
			}
		}
	}

	public E_ColorType ColorType
	{
		get { return chip.colorType; }
		set
		{
			chip.colorType = value;
			// The enum value indexes the controller array, so the array needs one entry per color
			// value.
			colorAnimator.runtimeAnimatorController = colorAnimatorControllers[(int)value];
		}
	}

	public E_BonusType BonusType
	{
		get { return chip.bonusType; }
		set
		{
			chip.bonusType = value;

			// None hides the bonus object; any other value shows it and plays the bonus skin
			// state.
			if (value == E_BonusType.None)
			{
				bonusGameObject.SetActive(false);
			}
			else
			{
				bonusGameObject.SetActive(true);
				bonusAnimator.Play(bonusSkinHash);
			}
		}
	}

	public E_BoostType BoostType
	{
		get { return chip.boostType; }
		set
		{
			chip.boostType = value;

			// Maps each boost to its own unflip state, so opening a boosted chip plays a matching
			// reveal. Any other value falls back to UnflipBoostNone.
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
			colorAnimator.SetInteger("boost", (int)value);
		}
	}

	public bool IsClose
	{
		get { return chip.isClose; }
		set
		{
			chip.isClose = value;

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

	public bool IsKey
	{
		get { return chip.isKey; }
		set
		{
			chip.isKey = value;
			colorAnimator.SetBool("isKey", value);
		}
	}

	public bool IsMine
	{
		get { return chip.isMine; }
		set
		{
			chip.isMine = value;
			mine.Show(chip.isMine);
		}
	}

	public int MineTimer
	{
		get { return chip.mineTimer; }
		set
		{
			chip.mineTimer = value;
			mine.Set(chip.mineTimer);
		}
	}

	public Chip Chip
	{
		get { return chip; }
		set
		{
			// The record is stored before the setters run, so OnOpenChip and OnCloseChip, called
			// from IsClose, read the new fields.
			chip = value;
			ColorType = value.colorType;
			
			// On a closed chip the bonus object is not touched; OnCloseChip shows the bonus
			// through the closed skin instead.
			if (!value.isClose)
			{
				BonusType = value.bonusType;
			}
			
			BoostType = value.boostType;
			// Runs last: it disables the color animator and sets the static sprite after the
			// setters above have changed animator settings.
			IsClose = value.isClose;
		}
	}

	/// <summary>
	/// The record's color changes at once, and the bomb effect plays after wait. The visual color
	/// swap follows 0.3s later, only if the chip is still open then. Example: wait 0.2 gives the
	/// bomb at 0.2s and the swap at 0.5s.
	/// </summary>
	public void ReplaceColorType(E_ColorType colorType, float wait = 0)
	{
		chip.colorType = colorType;
		StartCoroutine(BonusBombAnimation(wait));
		StartCoroutine(ReplaceColorAnimation(wait + 0.3f));
	}

	public void Open(float wait = 0)
	{
		// Does nothing when the chip is already open, so a repeated call does not replay the flip.
		if (chip.isClose)
		{
			chip.isClose = false;
			StartCoroutine(OpenAnimation(wait));
		}
	}

	public void Close(float wait = 0)
	{
		if (!chip.isClose)
		{
			chip.isClose = true;
			StartCoroutine(CloseAnimation(wait));
			StartCoroutine(DustAnimation(wait));
		}
	}

	/// <summary>
	/// The chip shows a bonus-bomb effect while closing, instead of the dust effect that Close
	/// plays.
	/// </summary>
	public void CloseWithBonus(float wait = 0)
	{
		if (!chip.isClose)
		{
			chip.isClose = true;
			StartCoroutine(CloseAnimation(wait));
			StartCoroutine(BonusBombAnimation(wait));
		}
	}

	public void ActivateBonus(float wait = 0)
	{
		if (!chip.isClose)
		{
			chip.isClose = true;
			StartCoroutine(CloseAnimation(wait));
			StartCoroutine(BonusBombAnimation(wait));
		}
	}

	/// <summary>
	/// The mine-over effect plays even if the chip is already closed. The close flip starts 0.5s
	/// after that effect.
	/// </summary>
	public void ActivateMine(float wait = 0)
	{
		if (!chip.isClose)
		{
			chip.isClose = true;
			StartCoroutine(CloseAnimation(wait + 0.5f));
		}
		StartCoroutine(MineOverAnimation(wait));
	}

	private IEnumerator ReplaceColorAnimation(float wait)
	{
		yield return new WaitForSeconds(wait);
		if (chip.isClose == false)
		{
			// Loads the controller for the new color, then sets the boost and key parameters again
			// on it. The animator is disabled because OnOpenChip shows the static open sprite
			// right after.
			colorAnimator.runtimeAnimatorController = colorAnimatorControllers[(int)ColorType];
			colorAnimator.enabled = false;
			BoostType = chip.boostType;
			IsKey = chip.isKey;
			OnOpenChip();
		}
	}

	private IEnumerator OpenAnimation(float wait)
	{
		yield return new WaitForSeconds(wait);
		if (chip.isClose == false)
		{
			colorAnimator.enabled = true;
			colorAnimator.Play(unflipHash);
		}
	}

	private IEnumerator CloseAnimation(float wait)
	{
		yield return new WaitForSeconds(wait);
		if (chip.isClose == true)
		{
			colorAnimator.enabled = true;
			colorAnimator.Play(flipHash);
		}
	}

	private IEnumerator DustAnimation(float wait)
	{
		yield return new WaitForSeconds(wait);
		bonusGameObject.SetActive(true);
		bonusAnimator.Play(dustHash);
	}

	private IEnumerator BonusBombAnimation(float wait)
	{
		yield return new WaitForSeconds(wait);
		bonusGameObject.SetActive(true);
		bonusAnimator.Play(bonusBombHash);
	}

	private IEnumerator MineOverAnimation(float wait)
	{
		yield return new WaitForSeconds(wait);
		bonusGameObject.SetActive(true);
		// Layer -1 with time 0 restarts the state from its start, even if it is already playing.
		bonusAnimator.PlayInFixedTime(mineOverHash, -1, 0f);
	}

	public void OnOpenChip()
	{
		colorAnimator.enabled = false;
		colorSpriteRenderer.sprite = openSkinSprites[(int)ColorType];
	}

	/// <summary>
	/// Skin priority is key, then bonus, then boost, then the plain closed sprite. Only the key
	/// skin also plays an effect. The bonus and boost arrays are indexed by enum value.
	/// </summary>
	public void OnCloseChip()
	{
		colorAnimator.enabled = false;

		if (chip.isKey == true)
		{
			colorSpriteRenderer.sprite = keySkinSprite;
			bonusGameObject.SetActive(true);
			bonusAnimator.Play(findKeyHash);
		}
		else if (chip.bonusType != E_BonusType.None)
		{
			colorSpriteRenderer.sprite = bonusSkinSprites[(int)BonusType];
		}
		else if (chip.boostType != E_BoostType.None)
		{
			colorSpriteRenderer.sprite = boostSkinSprites[(int)BoostType];
		}
		else
		{
			colorSpriteRenderer.sprite = closeSkinSprite;
		}
	}
}

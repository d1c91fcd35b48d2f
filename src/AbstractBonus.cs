/*
 * Base bonus behaviour with overridable hooks: the setters store a bonus denominator and a
 * resource tag, the type defaults to PREDEFINED, and starting and setup do nothing unless a
 * subclass overrides them.
 */
using System;
using UnityEngine;

public class AbstractBonus : MonoBehaviour, IBonus
{
	public int LOWEST_BONUS_DENOMINATOR;
	public string resourceRequestTag;

	public bool ShouldShowInstructions { get; set; }

	public virtual void SetBonusDenominator(int bonusDenominator)
	{
		LOWEST_BONUS_DENOMINATOR = bonusDenominator;
	}

	public virtual void SetResourceRequestTag (string resourceRequestTag) 
	{
		this.resourceRequestTag = resourceRequestTag;
	}

	public virtual void StartBonus(int scoreAmount, Action<int> onBonusEnd)
	{
	}

	public virtual BonusType getBonusType ()
    {
        return BonusType.PREDEFINED;

    }
	public virtual void SetupBonus(IBonusResultData bonusResultData)
	{

	}



}

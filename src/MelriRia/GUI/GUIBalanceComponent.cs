/*
 * Shows a currency balance in a text component, either set at once or counted up with a Go tween.
 * Every write goes through the balance property, which stores the value and reformats the label.
 * setBalance picks between the two paths, and riseTarget remembers where a running count-up will
 * end so that addToDisplayedBalance can build on it.
 */
using UnityEngine;

namespace MelriRia.GUI
{
    public class GUIBalanceComponent : MonoBehaviour 
    {
        long displayedBalance;
        /// <summary>
        /// Final value of the count-up in progress, or null when none runs; it is cleared when the
        /// tween completes and at the start of each setBalance call.
        /// </summary>
        long? riseTarget;
        public tk2dTextMesh balanceLabel;

		ITextComponent balanceTextComponent;

        public long balance 
		{
			get 
			{ 
				return displayedBalance;
			}
			set 
			{
				displayedBalance = value;

				if(balanceTextComponent != null)
				{
					balanceTextComponent.text = Tools.getNumericFormatString(value);
				}
			}
        }

		/// <summary>
		/// Builds the component on a new child object of parent and binds it to the given label;
		/// the ITextComponent overload of Construct is the one called here.
		/// </summary>
		public static GUIBalanceComponent Create(ITextComponent balanceLabel, GameObject parent)
		{
			GameObject obj = new GameObject("GUIBalanceComponent");
			
			obj.transform.parent = parent.transform;
			GUIBalanceComponent comp = obj.AddComponent<GUIBalanceComponent>();
			comp.Construct(balanceLabel);
			
			return comp;
		}

        void Construct(tk2dTextMesh balanceLabel)
        {
			balanceTextComponent = balanceLabel;
        }

		void Construct(ITextComponent balanceTextComponent)
		{
			this.balanceTextComponent = balanceTextComponent;
		}

        /// <summary>
        /// Sets balance without any animation.
        /// </summary>
        /// <param name="balance"></param>
        public void setImmediate(long balance)
        {
            this.balance = balance;
        }

        /// <summary>
        /// Adds currency to the balance display without making a huge deal out of it.
        /// </summary>
        /// <param name="change"></param>
        public void addToDisplayedBalance(long change)
        {
            // Adds to the pending target if a count-up is running, so additions stack: if 100 is
            // shown while rising to 150, adding 20 aims for 170.
            setBalance((riseTarget ?? displayedBalance) + change, 1f);
        }

        /// <summary>
        /// Animates the displayed balance up to the given value; lower values are set immediately.
        /// </summary>
        /// <param name="balance"></param>
        /// <param name="riseAnimationDuration"></param>
        public void setBalance(long balance, float riseAnimationDuration = 1f)
        {
			// Stops any earlier count-up so two tweens never write balance at once.
			Go.killAllTweensWithTarget(this);
			riseTarget = null;
			
			// Drops and equal values are applied without animation.
			if(balance <= displayedBalance)
			{
				this.balance = balance;
			}
			else
			{
				riseTarget = balance;
				GoTweenConfig cfg = new GoTweenConfig();
			    // The tween writes the balance property named here, so each step passes through
			    // the setter and refreshes the label.
			    LongTweenProperty prop = new LongTweenProperty("balance", balance, false);
			    cfg.addTweenProperty(prop);
			    
			    cfg.setEaseType(GoEaseType.QuadOut);
			    
			    GoTween tween = new GoTween(this, riseAnimationDuration, cfg, 
			                                (AbstractGoTween tween2) => 
			                                {
			                                    riseTarget = null;
			                                    // Sets the exact final value and clears the target
			                                    // once the tween ends.
			                                    this.balance = balance;
			                                }
			                                );
			    
			    Go.addTween(tween);
		    }
        }
    }
}

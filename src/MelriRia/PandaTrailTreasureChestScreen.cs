/*
 * Plays a treasure chest win. runTreasureWinSequence pops the chest, then opens it while the
 * winAmount property is tweened toward the win and shown as formatted text. A collect button then
 * scales in, and clicking it closes the attached Screen with a callback that fires onCollect.
 * Awake resolves the text component and Start wires the button and Screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia {
  public class PandaTrailTreasureChestScreen : MonoBehaviour {

    private Screen screen;

    [SerializeField] private tk2dUIItem collectButton;

    [SerializeField] private GameObject chestObject;
    [SerializeField] private tk2dSpriteAnimator chestAnimator;

    [SerializeField] private ParticleSystem[] particleSystemsArray;

    [SerializeField] private GameObject coinsBackground;
    [SerializeField] private GameObject diamondsBackground;

    [SerializeField] private GameObject textObject;

    private long winAmountValue;
    private ITextComponent winAmountText;

    [SerializeField] AudioClip treasureWinSound;

    public System.Action onCollect; // make external callback

    void Awake()
    {
      // Looked up by interface type, so any component implementing ITextComponent works here; the
      // winAmount setter writes through it.
      winAmountText = textObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
    }

    // Use this for initialization
    void Start () 
    {
      // add a listener for the collect button
      collectButton.OnClick += onCollectClick;
      screen = GetComponent<Screen>();
    }

    public IEnumerator runTreasureWinSequence(long winAmount)
    {
      // pop the chest
      yield return StartCoroutine(popChestAnimation());

      // play chest opening animation and get value up
      yield return StartCoroutine(chestOpenAnimation(winAmount));
    }

    // no need for onChange, only number presentation
    public long winAmount 
    {
      set 
      {
        winAmountValue = value;
        // This also runs on every tween update, because the count tween in chestOpenAnimation
        // drives this property by its name.
        winAmountText.text = Tools.getNumericFormatString(winAmountValue);
      }

      get 
      {
        return winAmountValue;
      }
    }

    private IEnumerator popChestAnimation() 
    {
      SoundManager.sharedManager().playEffect(treasureWinSound, null);

      var scaleUp = chestObject.transform.scaleTo(0.6f, new Vector3(1.1f,1.1f,1f), false);
      var scaleDown = chestObject.transform.scaleTo(0.2f, Vector3.one, false);

      // tween chain to run gp tweens sequentially
      var chain = new GoTweenChain();
      chain.append(scaleUp);
      chain.append(scaleDown);

      chain.play();

      // The 0.8 s wait matches the 0.6 s scale-up plus the 0.2 s scale-down in the chain.
      yield return new WaitForSeconds(0.8f);    
    }

    private IEnumerator chestOpenAnimation(long winAmount) 
    {
      var goTweenConfig = new GoTweenConfig();
      var targetProp = new LongTweenProperty("winAmount", winAmount, false);
      goTweenConfig.addTweenProperty(targetProp);
      // The tween is built here but only started at the Go.addTween call below, 2 s after the
      // chest animation begins, and it then counts for 2 s.
      var coinsTween = new GoTween(this, 2f, goTweenConfig, tween => {});

      chestAnimator.Play();

      yield return new WaitForSeconds(1f);    

      // back pop
      Go.addTween(coinsBackground.transform.scaleTo(2f, Vector3.one, false));
      Go.addTween(diamondsBackground.transform.scaleTo(2f, Vector3.one, false));

      yield return new WaitForSeconds(0.6f);    

      foreach(ParticleSystem system in particleSystemsArray)
      {
        system.Play();
      }

      // animate win amount
      yield return new WaitForSeconds(0.4f);    

      Go.addTween(coinsTween);

      // The collect button starts scaling in at 3.6 s, which is 0.4 s before the count tween ends
      // at 4.0 s.
      yield return new WaitForSeconds(1.6f);    

      // show collect button
      Go.addTween(collectButton.gameObject.transform.scaleTo(0.5f, Vector3.one, false));
    }

    private void onCollectClick() 
    {
      // remove handle
      collectButton.OnClick -= onCollectClick;

      // The handler is removed first so that repeat clicks cannot call Close again.
      screen.Close(() => {
        if (onCollect != null) 
        {
          onCollect();
        }
      });
    }
  }
}

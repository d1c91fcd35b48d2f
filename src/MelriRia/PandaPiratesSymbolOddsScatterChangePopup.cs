/*
 * Runs a pop-up sequence for a symbol side experience. Construct stores the win and the chosen
 * symbol and hands that symbol to the wheel, and Start wires the component events into one chain.
 * After the pop-up scales in, an intro coroutine slides in the cannon, the symbol backdrop and a
 * free-spins header, plays the opening title, starts the wheel spinning and then arms the fire
 * button. Firing stops the wheel with the chosen symbol under the cannon, and the wheel's
 * completion starts the ending coroutine. The ending's cannon slide-out reveals the close button,
 * and closing runs the stored callback and destroys the pop-up. Construct has to run before the
 * scale-in tween ends, because the intro reads the stored win.
 */
namespace MelriRia
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class PandaPiratesSymbolOddsScatterChangePopup : MonoBehaviour, IScatterWinScreen
    {
        //TWEEN SYSTEM WORKAROUND SHINNINESS
        public float shinniness
        {
            get
            {
                return this._shinniness;
            }
            set
            {
                this._shinniness = value;
            }
        }
        float _shinniness;

        public tk2dUIItem closeButton;
        public tk2dUIItem fireButton;
        GameObject background;
        public CannonController cannon;
        public SymbolWheelController symbolWheel;

        GameObject headersContainer;
        public GameObject openningTitle;
        public GameObject closingTitle;
        public GameObject freeSpinsHeaderStartPosition;
        public GameObject freeSpinsHeaderPosition;

        public SpriteRenderer spins15;
        public SpriteRenderer spins10;
        public SpriteRenderer spins5;

        public GameObject symbolsBackgroundStartPosition;
        public GameObject symbolsBackground;

        [SerializeField] Material highlightMat;

        AudioSource backMusic;
        public AudioClip pirateLoop;
        public AudioClip explotionSound;
        public AudioClip winSound;
        public AudioClip lifeOnTheOpenSeas;

        public GameObject center;
        Action onComplete;

        int selectedSymbolIndex;

        /// <summary>
        /// Holds the 1-based numbers of the symbols that were not chosen; Construct fills it.
        /// </summary>
        List<int> availableItems;

        SymbolOddsScatterChangeSideExperienceResultData data;
        IWin win;

        void Awake()
        {
            this.availableItems = new List<int>();
            // Starting at zero scale lets Start grow the pop-up from nothing to full size.
            this.transform.localScale = new Vector3(0f, 0f, 1f);
        }

        void Start()
        {
            this.openningTitle.transform.localScale = new Vector3(0f, 0f, 1f);
            // These handlers form a chain. A fire click makes the cannon raise finishedFire, which
            // stops the wheel. The wheel's onComplete starts the end animation, the cannon's
            // finishedSlideOut then shows the close button, and clicking close calls finish.
            this.closeButton.OnClick += this.finish;
            this.cannon.finishedFire += () => this.symbolWheel.StopSpin();
            this.symbolWheel.onComplete += this.StartEndAnimation;
            this.cannon.finishedSlideOut += this.showCloseButton;

            SoundManager.sharedManager().crossInBackgroundMusic(this.pirateLoop);

            GoTween scaleTween = this.transform.scaleTo(0.5f, Vector3.one, false);
            Go.addTween(scaleTween);

            // The intro only begins once the 0.5 second scale-in has completed.
            scaleTween.setOnCompleteHandler(delegate (AbstractGoTween tween) {
                this.StartCoroutine(this.startBeginningAnimation());
            });
        }

        private void fire()
        {
            // Unsubscribing first makes later clicks do nothing, so the cannon fires once per
            // arming.
            this.fireButton.OnClick -= this.fire;
            SoundManager.sharedManager().playEffectFromClip(this.explotionSound);
            this.cannon.Fire();
            this.transform.shake(1f, new Vector3(4f, 4f, 0f), GoShakeType.Position, 1, false);
        }

        IEnumerator startBeginningAnimation()
        {
            var animTime = 1f;
            this.transform.shake(animTime, new Vector3(2f, 2f, 0f), GoShakeType.Position, 1, false);
            this.fireButton.gameObject.SetActive(true);
            var showFire = this.fireButton.transform.scaleTo(0.5f, Vector3.one);
            showFire.easeType = GoEaseType.BounceOut;

            this.cannon.SlideIn(animTime);
            this.symbolsBackground.gameObject.SetActive(true);
            this.symbolsBackground.transform.localPositionTo(animTime, this.symbolsBackgroundStartPosition.transform.localPosition, false);

            // Only win amounts of 5, 10 or 15 show a header; any other amount slides none in.
            switch (win.getWinAmount())
            {
                case 5:
                    this.spins5.gameObject.SetActive(true);
                    this.spins5.gameObject.transform.localPositionTo(animTime, this.freeSpinsHeaderPosition.transform.localPosition, false);
                    break;
                case 10:
                    this.spins10.gameObject.SetActive(true);
                    this.spins10.gameObject.transform.localPositionTo(animTime, this.freeSpinsHeaderPosition.transform.localPosition, false);
                    break;
                case 15:
                    this.spins15.gameObject.SetActive(true);
                    this.spins15.gameObject.transform.localPositionTo(animTime, this.freeSpinsHeaderPosition.transform.localPosition, false);
                    break;
            }

            // The cannon, backdrop and header all use the same one-second duration, so waiting
            // animTime lets all of them finish.
            yield return new WaitForSeconds(animTime);

            var showOpenTitle = this.openningTitle.transform.scaleTo(1f, Vector3.one);
            showOpenTitle.easeType = GoEaseType.BounceOut;
            yield return new WaitForSeconds(1f);
            // complete() snaps the tween to its end state in case it is still running after the
            // wait.
            showOpenTitle.complete();
            var breatheAimTime = 0.3f;
            // The loop runs once: one breath of 0.3 s down to 0.97 scale and 0.3 s back to full
            // size.
            for (int i = 0; i < 1; i++)
            {
                var openningTitleBreath = this.openningTitle.transform.scaleTo(breatheAimTime, new Vector3(0.97f, 0.97f, 1f), false);
                openningTitleBreath.easeType = GoEaseType.QuadInOut;
                yield return new WaitForSeconds(breatheAimTime);
                openningTitleBreath.complete();

                openningTitleBreath = this.openningTitle.transform.scaleTo(breatheAimTime, Vector3.one, false);
                openningTitleBreath.easeType = GoEaseType.QuadInOut;
                yield return new WaitForSeconds(breatheAimTime);
                openningTitleBreath.complete();
            }
            var openningTitleBreath2 = this.openningTitle.transform.scaleTo(1f, Vector3.zero, false);
            openningTitleBreath2.easeType = GoEaseType.QuadInOut;
            yield return new WaitForSeconds(1f);
            openningTitleBreath2.complete();
            // The wheel starts spinning as the title vanishes, and the fire button accepts clicks
            // only a second later, so firing always comes after the spin has started.
            this.startAnimation();
            yield return new WaitForSeconds(1f);
            fireButton.OnClick += this.fire;
        }

        void startAnimation()
        {
            this.symbolWheel.Spin();
        }

        void StartEndAnimation()
        {
            this.StartCoroutine(this.playEndAnimation());
        }

        IEnumerator playEndAnimation()
        {
            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
            SoundManager.sharedManager().playEffectFromClip(winSound);
            SoundManager.sharedManager().playEffectFromClip(lifeOnTheOpenSeas);

            // StopSpin has already moved the chosen symbol to the cannon's x position, so this
            // index points at it.
            var cannonSymbolIndex = this.symbolWheel.GetCannonSymbolIndex();

            var rend = this.symbolWheel.symbols[cannonSymbolIndex].gameObject.GetComponent<MeshRenderer>();
            rend.material = this.highlightMat;
            // With shinniness starting at 0, this tints each colour channel up to 1.0 (0.5 + 0.5)
            // over 0.3 s; the call below brings it back to 0.5.
            this.shineSymbol(0.5f, rend, 0.3f);

            var squeezeSymbol = this.symbolWheel.symbols[cannonSymbolIndex].gameObject.transform.scaleTo(0.3f, new Vector3(0.9f, 0.9f, 1f), false);

            yield return new WaitForSeconds(0.5f);

            this.shineSymbol(0f, rend, 0.3f);
            squeezeSymbol.complete();

            squeezeSymbol = this.symbolWheel.symbols[cannonSymbolIndex].gameObject.transform.scaleTo(0.3f, new Vector3(1f, 1f, 1f), false);
            yield return new WaitForSeconds(1f);
            squeezeSymbol.complete();
            // The other symbols are destroyed one every 0.1 s, so with six symbols five are
            // removed over 0.5 s. The chosen symbol is destroyed a second after that.
            for (int i = 0; i < this.symbolWheel.symbols.Count; i++)
            {
                if (i != cannonSymbolIndex)
                {
                    yield return new WaitForSeconds(0.1f);
                    Destroy(this.symbolWheel.symbols[i].gameObject);
                }
            }
            yield return new WaitForSeconds(1f);
            Destroy(this.symbolWheel.symbols[cannonSymbolIndex].gameObject);

            var showCloseTitle = this.closingTitle.transform.scaleTo(1f, Vector3.one);
            showCloseTitle.easeType = GoEaseType.BounceOut;
            yield return new WaitForSeconds(1f);
            showCloseTitle.complete();
            var breatheAimTime = 0.3f;
            for (int i = 0; i < 1; i++)
            {
                var closingTitleBreath = this.closingTitle.transform.scaleTo(breatheAimTime, new Vector3(0.97f, 0.97f, 1f), false);
                closingTitleBreath.easeType = GoEaseType.QuadInOut;
                yield return new WaitForSeconds(breatheAimTime);
                closingTitleBreath.complete();

                closingTitleBreath = this.closingTitle.transform.scaleTo(breatheAimTime, Vector3.one, false);
                closingTitleBreath.easeType = GoEaseType.QuadInOut;
                yield return new WaitForSeconds(breatheAimTime);
                closingTitleBreath.complete();
            }

            // The fire button shrinks and is deactivated when the tween completes. The cannon's
            // slide-out then raises finishedSlideOut, which shows the close button.
            var hideFireButton = this.fireButton.transform.scaleTo(0.5f, Vector3.zero);
            hideFireButton.easeType = GoEaseType.BackIn;

            hideFireButton.setOnCompleteHandler(delegate (AbstractGoTween tween)
            {
                this.fireButton.gameObject.SetActive(false);
            });

            this.cannon.SlideOut(0.5f);
        }

        /// <summary>
        /// Tweens the shared shinniness to shineAmount. On each update it writes shinniness + 0.5
        /// into the RGB of the material's _TintColor, so a target of 0.5 ends at (1, 1, 1, 1).
        /// </summary>
        void shineSymbol(float shineAmount, MeshRenderer rend, float duration)
        {
            var config = new GoTweenConfig()
          .setEaseType(GoEaseType.Linear)
          .addTweenProperty(new FloatTweenProperty("shinniness", shineAmount));
            var tween = new GoTween(this, duration, config);

            tween.setOnUpdateHandler(delegate (AbstractGoTween t)
            {
                rend.material.SetVector("_TintColor", new Vector4(this.shinniness + 0.5f, this.shinniness + 0.5f, this.shinniness + 0.5f, 1f));
            })
          ;

            Go.addTween(tween);
        }

        void showCloseButton()
        {
            this.closeButton.gameObject.SetActive(true);
            var showCloseButton = this.closeButton.transform.scaleTo(0.5f, Vector3.one);
            showCloseButton.easeType = GoEaseType.BounceOut;
        }

        /// <summary>
        /// When no onComplete was supplied, the close click does nothing. Otherwise the callback
        /// runs first and the pop-up then destroys itself.
        /// </summary>
        void finish()
        {
            if (this.onComplete != null)
            {
                this.onComplete();
                SoundManager.sharedManager().crossInSpinSound();
                GameObject.Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Picks out the SYMBOL_ODDS_SCATTER_CHANGE entries from the win's side-experience data. If
        /// several match, the wheel keeps the chosen symbol of the last one.
        /// </summary>
        public void Construct(MachineSettings machineSettings, IWin win, Action onComplete)
        {
            this.win = win;

            foreach (var item in win.SideExperienceResultData)
            {
                if (item.type == SideExperienceDataType.SYMBOL_ODDS_SCATTER_CHANGE)
                {
                    this.data = (SymbolOddsScatterChangeSideExperienceResultData)item;

                    // Symbol numbers are 1-based. With 6 wheel symbols the list becomes 1 to 6,
                    // and a chosen symbol of 3 leaves 1, 2, 4, 5, 6.
                    for (int i = 1; i <= this.symbolWheel.symbols.Count; i++)
                    {
                        availableItems.Add(i);
                    }
                    this.selectedSymbolIndex = data.ChosenSymbol;

                    // The wheel only stores this number until StopSpin puts the symbol named
                    // symbol_<number> under the cannon.
                    this.symbolWheel.Setup(selectedSymbolIndex);

                    availableItems.Remove(data.ChosenSymbol);
                }
            }

            this.onComplete = onComplete;
        }

    }
}

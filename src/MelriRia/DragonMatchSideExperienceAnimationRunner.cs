/*
 * Plays the reel animations for match-any wild results, and a longer dragon sequence for special
 * wilds. runSideExperienceAnimation picks the path. The plain wild reveal swaps each changed
 * symbol's sprite for its item effect. mainDragonAnimationCoroutine chains a shout, four fire
 * emitters and fire balls shot in groups of up to three. Awake must run first, because both paths
 * use the dragon, spawn point, skeleton animation and emitters it looks up. Each fire ball's tween
 * id doubles as its index into the target array, and each hit calls runFireHitAnimation to swap
 * the sprite for the matching item effect.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using SeventyOneSquared;

namespace MelriRia
{
    public class DragonMatchSideExperienceAnimationRunner : MonoBehaviour, ISideExperienceAnimationRunner
    {
        /// <summary>
        /// 6 separate animations, each will have wild side and a special collkection side.
        /// </summary>
        [Tooltip("Effects on item 1 (jade)")]
        public GameObject m_item01Animation;
        [Tooltip("Effects on item 2 (ruby)")]
        public GameObject m_item02Animation;
        [Tooltip("Effects on item 3 (topaz)")]
        public GameObject m_item03Animation;
        [Tooltip("Effects on item 4 (aquamarine)")]
        public GameObject m_item04Animation;
        [Tooltip("Effects on item 5 (amethyst)")]
        public GameObject m_item05Animation;
        [Tooltip("Effects on item 6 (emerald)")]
        public GameObject m_item06Animation;
        
        [Tooltip("This animation spawn for 1/2 seconds on all fire ball hit positions")]
        public GameObject m_fireBallHitAnimation;
        
        [Tooltip("Prefab for the fire ball, this is the particle effect owhich comes out of dragon's breath")]
        public GameObject fireBallShot;
        
        [SerializeField]
        [Tooltip("dragon shout sound")]
        public AudioClip dragonShout;
        
        [SerializeField] 
        [Tooltip("Special experience background music to cross in after the dragon booms to signify it's underground time")]
        public AudioClip dragonExperienceBackgroundMusic;

        [Tooltip("Dragon breath build up sound, plays when the dragon builds up the charge fo the fire shots")]
        public AudioClip dragonBreathBuildUp;

        [Tooltip("Fire ball shooting sound")]
        public AudioClip fireBallShootSound;

        [Tooltip("Fire ball hit sound when recieving fire on the item")]
        public AudioClip fireBallHitSound;

        [Tooltip("Sound to play for dragon spawning fire item animations")]
        public AudioClip dragonSpawnAnimationSound;

        //specific particle objects
        private GameObject bottomFire;
        private GameObject topFire;
        private GameObject leftFire;
        private GameObject rightFire;

        //dragon gameobject to use
        private GameObject dragon;

        /// <summary>
        /// Child of the dragon found in Awake; every fire ball starts at its position.
        /// </summary>
        private GameObject fireSpawnPosition;

        /// <summary>
        /// Drives the dragon's skeleton animations; shoutCoroutine and each shot group's begin
        /// handler switch tracks through it.
        /// </summary>
        private SkeletonAnimation dragonAnimationScript;


        /// <summary>
        /// Fixed timing values exposed through ISideExperienceAnimationRunner; nothing in this
        /// class reads them.
        /// </summary>
        public float animationDuration
        {
            get 
            {
                return 1f;
            }
        }

        public float animationStartDelay
        {
            get
            {
                return 0.03f;
            }
        }

        public float wildAnimationDuration 
        {
            get 
            {
                return 0.5f;
            }
        }

        /// <summary>
        /// Standard find the objects and assign the objects to the specific gameobjects.
        /// </summary>
        void Awake()
        {
            // GameObject.Find returns null when no active object has this name, and the next line
            // would then throw, so the dragon must be present and active when this runner wakes.
            dragon = GameObject.Find("Dragon");
            fireSpawnPosition = dragon.gameObject.transform.Find("FireSpawnPosition").gameObject;
            dragonAnimationScript = dragon.GetComponent<SkeletonAnimation>();
            // All four emitters come from one DragonReferenceHolder on the dragon; fireCoroutine
            // starts them as a set and animationSequenceRoutine stops them as a set.
            bottomFire = dragon.GetComponent<DragonReferenceHolder>().bottomFire;
            topFire = dragon.GetComponent<DragonReferenceHolder>().topFire;
            leftFire = dragon.GetComponent<DragonReferenceHolder>().leftFire;
            rightFire = dragon.GetComponent<DragonReferenceHolder>().rightFire;
        }

        public IEnumerator runSideExperienceAnimation(List<MatchAnySideExperienceSymbolData> symbolList)
        {
            // A single WILD entry selects this path even if SPECIAL_WILD entries are also present;
            // the dragon sequence runs only when no entry is WILD.
            if (isRegularWildAnimation(symbolList))
            {
                foreach (MatchAnySideExperienceSymbolData symbolData in symbolList)
                {
                    // In this path only identifierWasChanged decides which symbols get the effect,
                    // whatever each entry's experienceType is.
                    if(symbolData.identifierWasChanged)
                    {
                        SoundManager.sharedManager().playEffectAndBlockForInterval(dragonSpawnAnimationSound, "wildReveal", 0.2f);
                        GameObject wildGameObject = null;
                        GameObject animationToUse = null;
                        animationToUse = getCorrectWildAnimation(symbolData.symbol);

                        wildGameObject = GameObject.Instantiate(animationToUse) as GameObject;
                        // The effect sits 4 units further along z than the symbol and is parented
                        // to it, so it moves with the symbol; hiding the sprite leaves only the
                        // effect visible.
                        wildGameObject.transform.position = symbolData.symbol.transform.position + new Vector3(0, 0, 4.0f);
                        wildGameObject.transform.parent = symbolData.symbol.transform;
                        symbolData.symbol.sprite.gameObject.SetActive(false);
                    }
                }
                // Waits one frame and does not wait for the reveals themselves. If no entry is
                // WILD or SPECIAL_WILD, the coroutine ends without doing anything.
                yield return null;
            }
            else if (isSpecialWildAnimation(symbolList))
            {
                Symbol[] symbolDataArray = getSymbolsToWildArray(symbolList);
                yield return StartCoroutine(mainDragonAnimationCoroutine(symbolDataArray));        
            }
        }

        /// <summary>
        /// Maps spriteName item_01 to item_06 onto the six effect prefabs; any other name logs an
        /// error and returns null.
        /// </summary>
        private GameObject getCorrectWildAnimation(Symbol symbol)
        {
            switch(symbol.spriteName)
            {
                case "item_01":   
                    return m_item01Animation;
                case "item_02":
                    return m_item02Animation;
                case "item_03":
                    return m_item03Animation;
                case "item_04":
                    return m_item04Animation;
                case "item_05":
                    return m_item05Animation;
                case "item_06":
                    return m_item06Animation;
                default:
                    LogManager.sharedManager.LogError("match any side experience, unknown sprite for WILD symbol");
                    return null;
            }
        }

        //main animation flow
        //1. Dragon shout
        //2. Set fire to the items
        //3. Shoot the 3 fire shots after 
        private IEnumerator mainDragonAnimationCoroutine(Symbol[] symbolDataArray)
        {
            // Each stage is awaited before the next: with the fixed waits the shout takes 6
            // seconds and the fires burn 5 more before the first shot group begins.
            yield return StartCoroutine(shoutCoroutine());
            yield return StartCoroutine(fireCoroutine());
            yield return StartCoroutine(dragonShootingCoroutine(symbolDataArray));
        }

        //Shout part :
        //
        //Dragons always start looking up after reveal effect of scatters, looks up for 2 sec 
        //Dragon does a boom and plays its shout animation
        private IEnumerator shoutCoroutine()
        {
            // The spin sound stops here and is crossed back in only at the end of
            // dragonShootingCoroutine.
            SoundManager.sharedManager().stopSpinSound();
            yield return new WaitForSeconds(2);
            
            dragonAnimationScript.loop = false;
            // head_node_up plays once on track 0 with Idle queued to loop after it; loop and
            // AnimationName are then reset so the component keeps looping Idle.
            dragonAnimationScript.state.SetAnimation(0, "head_node_up", false);
            dragonAnimationScript.state.AddAnimation(0, "Idle", true, 0f);
            
            SoundManager.sharedManager().playEffectFromClip(dragonShout);
            yield return new WaitForSeconds(2);
            
            //back to idle animation looping
            dragonAnimationScript.loop = true;
            dragonAnimationScript.AnimationName = "Idle";

            // The music change comes after the shout, and the last 2-second wait lets it cross in
            // before the fires start.
            SoundManager.sharedManager().crossInBackgroundMusic(dragonExperienceBackgroundMusic);
            yield return new WaitForSeconds(2);
        }

        //starts the fire on top, left, right and bottom part of the dragon
        private IEnumerator fireCoroutine()
        {
            // The emitters keep running until the chain completion handler in
            // animationSequenceRoutine stops them.
            topFire.GetComponent<PDUnity>().Play();
            bottomFire.GetComponent<PDUnity>().Play();
            leftFire.GetComponent<PDUnity>().Play();
            rightFire.GetComponent<PDUnity>().Play();
            yield return new WaitForSeconds(5);
        }
        
        /// <summary>
        /// Builds one GoTweenChain from groups of up to three fire balls, then plays it. Example
        /// with 7 symbols: groups of 3, 3 and 1. id and symbolsCounter advance together, so tween
        /// id n always targets symbolDataArray[n] and fireBallsForSetting[n]. Each group is a
        /// GoTweenFlow whose moves start 1.5 seconds in and fly for 0.3 seconds, and a 2-second
        /// delay follows before the next group.
        /// </summary>
        IEnumerator dragonShootingCoroutine(Symbol[] symbolDataArray) 
        {     
            //counter to decide which three item stars should be hit per fire shot
            int symbolsCounter = 0;
            
            //number of wilds to hit
            int numOfWilds = symbolDataArray.Length;
            
            //will be shot in group of three
            int threeCounter = 0;

            List<GameObject> fireBalls = new List<GameObject>();
            List<GameObject> fireBallsForSetting = new List<GameObject>();

            GoTweenChain tweenChain = new GoTweenChain();

            int id = 0;

            //will always spawn 3 no more forst three then rest, always 3 balls
            while(numOfWilds > 0)
            {
                //spawn single projectile at a time, later identified by a unique id
                GameObject fireBall = GameObject.Instantiate(fireBallShot) as GameObject;
                fireBall.transform.position = fireSpawnPosition.transform.position;
                fireBall.SetActive(false);               
                fireBalls.Add(fireBall);
                
                threeCounter++;
                numOfWilds--;
                
                //time to move three wilds and shoot
                if(threeCounter == 3 || numOfWilds == 0)
                {
                    GoTweenFlow flow = new GoTweenFlow();

                    // fireBalls holds only the current group and is cleared after each flush, so i
                    // indexes within the group while symbolsCounter indexes the whole array.
                    for(int i = 0; i < threeCounter; i++)
                    {
                        //rotate to look at its target
                        Vector3 directionVector = symbolDataArray[symbolsCounter].gameObject.transform.position - fireBalls[i].gameObject.transform.position;
                        directionVector.Normalize();

                        // Atan2 gives the direction's angle in degrees. Adding 90 turns the ball's
                        // local downward axis onto the target; e.g. a target straight to the right
                        // gives 0 + 90 = 90 degrees.
                        var rotationZAxis = Mathf.Atan2(directionVector.y, directionVector.x) * Mathf.Rad2Deg;

                        fireBalls[i].gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotationZAxis + 90));

                        GoTween fireMove = fireBalls[i].transform.positionTo(0.3f, symbolDataArray[symbolsCounter].transform.position, false);
                        
                        //need to chaon tween with id to store which the animation at hand is
                        //these are unique ids separate from items themselves
                        fireMove.id = id;
                        
                        fireBallsForSetting.Add(fireBalls[i]);
                        
                        fireMove.setOnBeginHandler((tween) => 
                                                   {      
                                                       SoundManager.sharedManager().playEffectAndBlockForInterval(fireBallShootSound, "shootSound", 0.2f);
                                                       fireBallsForSetting[tween.id].gameObject.SetActive(true);
                                                   });
                        
                        
                        fireMove.setOnCompleteHandler((tween) => {
                            SoundManager.sharedManager().playEffectAndBlockForInterval(dragonSpawnAnimationSound, "wildReveal", 0.2f);

                            runFireHitAnimation(symbolDataArray[tween.id], fireBallsForSetting[tween.id]); 
                        }    
                        );

                        id++;
                        // Every move in a group is inserted at the same offset, so the balls of
                        // one group launch together.
                        flow.insert(1.5f, fireMove);
                        symbolsCounter++;
                        
                    }
                    
                    // Runs once per group, as its flow starts: the dragon plays its build-up
                    // animation, queues Idle, and the build-up sound plays.
                    flow.setOnBeginHandler((tween) => 
                                           {
                        dragonAnimationScript.state.SetAnimation(0, "fire_ball_build_up", false);
                        dragonAnimationScript.state.AddAnimation(0, "Idle", true, 0f);
                        SoundManager.sharedManager().playEffectFromClip(dragonBreathBuildUp);
                    }
                    );
                    tweenChain.append(flow);
                    tweenChain.appendDelay(2.0f);
                    
                    //reset 
                    threeCounter = 0;
                    fireBalls.Clear();
                }
            }

            // The chain is played before animationSequenceRoutine registers its completion
            // handler, but StartCoroutine runs that routine synchronously up to its first yield,
            // so the handler is set within this same call.
            tweenChain.play();
            yield return StartCoroutine(animationSequenceRoutine(tweenChain));
            // Restores the spin sound that shoutCoroutine stopped.
            SoundManager.sharedManager().crossInSpinSound();
        }

        /// <summary>
        /// Called from each fire move's completion handler with that move's target symbol and ball.
        /// </summary>
        private void runFireHitAnimation(Symbol symbolHit, GameObject fireBall)
        {
            SoundManager.sharedManager().playEffectFromClip(fireBallHitSound);
            // The ball is destroyed on impact, and the hit effect takes its place for half a
            // second.
            UnityEngine.Object.Destroy(fireBall);
            GameObject wildGameObject = null;
            GameObject animationToUse = null;
            animationToUse = getCorrectWildAnimation(symbolHit);

            GameObject vfxGameObject = null;
            
            vfxGameObject = GameObject.Instantiate(m_fireBallHitAnimation) as GameObject;
            // The hit effect at z+3 and the wild effect at z+4 are both parented to the symbol, as
            // in the plain wild path.
            vfxGameObject.transform.position = symbolHit.transform.position + new Vector3(0, 0, 3.0f);
            vfxGameObject.transform.parent = symbolHit.transform;
            StartCoroutine(destroyFireBallRoutine(vfxGameObject));

            wildGameObject = GameObject.Instantiate(animationToUse) as GameObject;
            wildGameObject.transform.position = symbolHit.transform.position + new Vector3(0, 0, 4.0f);
            wildGameObject.transform.parent = symbolHit.transform;
            symbolHit.sprite.gameObject.SetActive(false);
        }

        private IEnumerator destroyFireBallRoutine(GameObject blowUpObject)
        {
            yield return new WaitForSeconds(0.5f);
            UnityEngine.Object.Destroy(blowUpObject);
        }

        /// <summary>
        /// stop the fires after all the animations are complete
        /// </summary>
        /// <param name="chain">Chain.</param>
        private IEnumerator animationSequenceRoutine(GoTweenChain chain)
        {
            // Set only by the chain's completion handler; the loop below checks it once per frame.
            bool shouldAnimationEnd = false;
            chain.setOnCompleteHandler((tween) => 
                                         {
                topFire.GetComponent<PDUnity>().Stop();
                bottomFire.GetComponent<PDUnity>().Stop();
                leftFire.GetComponent<PDUnity>().Stop();
                rightFire.GetComponent<PDUnity>().Stop();
                shouldAnimationEnd = true; 
            }
            );

            while (!shouldAnimationEnd)
            {
                yield return new WaitForEndOfFrame();
            }
            
            // An extra 2 seconds after the last hit, before the caller restores the spin sound.
            yield return new WaitForSeconds(2);
        }

        /// <summary>
        /// True as soon as one entry is WILD; an empty list gives false.
        /// </summary>
        private bool isRegularWildAnimation(List<MatchAnySideExperienceSymbolData> symbolList)
        {
            foreach (var data in symbolList)
            {
                if (data.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.WILD)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True as soon as one entry is SPECIAL_WILD; an empty list gives false.
        /// </summary>
        private bool isSpecialWildAnimation(List<MatchAnySideExperienceSymbolData> symbolList)
        {
            foreach (var data in symbolList)
            {
                if (data.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD)
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Counts the SPECIAL_WILD entries, then fills the array from its end, which reverses their
        /// order: special wilds A, B, C in the list become [C, B, A], and the fire balls hit them
        /// in that order.
        /// </summary>
        private Symbol[] getSymbolsToWildArray(List<MatchAnySideExperienceSymbolData> symbolList)
        {
            int specialWildCount = 0;
            
            foreach (var data in symbolList)
            {
                if (data.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD)
                {
                    specialWildCount++;
                }
            }

            Symbol[] symbolDataArray = new Symbol [specialWildCount];
            
            foreach (var data in symbolList)
            {
                if (data.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD)
                {
                    symbolDataArray[specialWildCount - 1] = data.symbol;
                    specialWildCount--;
                }
            }

            return symbolDataArray;

        }
    }
}

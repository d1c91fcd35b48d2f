/*
 * Animates jumping wild sprites across three spin events that must arrive in order. SpinStartEvent
 * spawns one wild per winning symbol and sets it hovering, SpinEndEvent flies every wild onto its
 * symbol, and PostSymbolsTransformedEvent destroys the wild objects and plays a landing effect on
 * each symbol. The holder list persists between spins, so a wild that landed last spin reappears
 * at its stored start_loc instead of flying in from off screen. Each holder keeps its current
 * tween, which SpinEndEvent destroys before replacing it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{

	public class RedRidingHoodJumpingWildAnimationController : MonoBehaviour, IJumpingWildsSideExperienceAnimationController
	{
		#region serialized fields
		/// <summary>
		/// Points where newly created wilds arrive; each is handed out at most once per
		/// SpinStartEvent call.
		/// </summary>
		[SerializeField] private Vector3[] m_EntryNodes;
		[SerializeField] private SpritesHolder m_JumpingWildPrefab;
		[SerializeField] private GameObject m_LandingParticlePrefab;
		[SerializeField] private AudioClip m_LandingSound;
		[SerializeField] private AudioClip m_RiseSound;
		[SerializeField] private AudioClip m_FlySound;
		/// <summary>
		/// Spawn point for a new wild before its fly-in tween moves it to an entry node.
		/// </summary>
		[SerializeField] private Vector3 m_OffScreenLoc;
		#endregion

		#region members&methods
		/// <summary>
		/// One holder per wild, indexed in step with win.symbols; it outlives the wild objects so
		/// landing spots carry over to the next spin.
		/// </summary>
		private List<JumpingWildDataHolder> m_JumpingWildsGroup;

		private void Awake()
		{
			m_JumpingWildsGroup = new List<JumpingWildDataHolder>();
		}

		// Use this for initialization
		void Start()
		{
			
		}
	
		// Update is called once per frame
		void Update()
		{
		
		}

		public IEnumerator SpinStartEvent(JumpingWildsSideExperienceWin win)
		{
			// Working copy, so removals during this call leave the serialized array intact.
			// Because each pick removes its node, two new wilds never share a node, and one call
			// can create no more new holders than there are entry nodes.
			List<Vector3> entry_nodes = new List<Vector3>(m_EntryNodes);
			for(int i = 0; i < win.symbols.Count; ++i)
			{
				GoTweenChain tween_chain = new GoTweenChain();

				JumpingWildDataHolder jumpingwild_holder;
				// Index i has no holder yet, so this wild is new and flies in from the off-screen
				// point over 0.5 s before hovering.
				if(m_JumpingWildsGroup.Count <= i)
				{
					jumpingwild_holder = new JumpingWildDataHolder();
					m_JumpingWildsGroup.Add(jumpingwild_holder);

					jumpingwild_holder.jumpingwild_object = Instantiate(m_JumpingWildPrefab);
					jumpingwild_holder.jumpingwild_object.transform.position = m_OffScreenLoc;

					int random_entry_index = UnityEngine.Random.Range(0, entry_nodes.Count);
					GoTween flyin_tween = jumpingwild_holder.jumpingwild_object.transform.positionTo(0.5f, entry_nodes[random_entry_index]);
					entry_nodes.RemoveAt(random_entry_index);
					flyin_tween.easeType = GoEaseType.CircInOut;
                    tween_chain.append(flyin_tween);
				}
				else
				{
					// Reused holder: a fresh object is spawned at the spot where this wild landed
					// last spin, and it rises in place with no fly-in.
					jumpingwild_holder = m_JumpingWildsGroup[i];
					jumpingwild_holder.jumpingwild_object = Instantiate(m_JumpingWildPrefab);
					jumpingwild_holder.jumpingwild_object.transform.position = jumpingwild_holder.start_loc;
					SoundManager.sharedManager().playEffect(m_RiseSound);
				}

				jumpingwild_holder.phase = JumpingWildPhase.START_IN;
			
				// Hover bob of 75 units up, relative to the current position, ping-ponging for 10
				// iterations of 0.75 s, 7.5 s in total. It is appended to the chain, so a new wild
				// starts hovering only after its fly-in ends.
				GoTweenConfig config = new GoTweenConfig();
                config.iterations = 10;
				config.loopType = GoLoopType.PingPong;
				config.position(new Vector3(0,75,0), true);
				GoTween hover_tween = Go.to(jumpingwild_holder.jumpingwild_object.transform, 0.75f, config);
				hover_tween.easeType = GoEaseType.SineInOut;
				tween_chain.append(hover_tween);

				jumpingwild_holder.current_tween = tween_chain;
				tween_chain.play();
				SoundManager.sharedManager().playEffect(m_FlySound);
			}

			// Holders beyond this spin's symbol count are dropped, so the list length matches
			// win.symbols for SpinEndEvent.
			if(win.symbols.Count < m_JumpingWildsGroup.Count)
			{
				m_JumpingWildsGroup.RemoveRange(win.symbols.Count, m_JumpingWildsGroup.Count - win.symbols.Count);
			}

            yield return null;
		}

		public IEnumerator SpinEndEvent(JumpingWildsSideExperienceWin win)
		{
			if(win.symbols.Count > 0)
			{
				GoTweenFlow tweens = new GoTweenFlow();
                // Indexes m_JumpingWildsGroup by symbol position, so SpinStartEvent must have run
                // for the same win first.
                for(int i = 0; i < win.symbols.Count; ++i)
                {
                    JumpingWildDataHolder jw_holder = m_JumpingWildsGroup[i];
                    // Stops the hover chain so it no longer drives the position that the landing
                    // tweens are about to set.
                    if (jw_holder.current_tween != null)
                    {
                        jw_holder.current_tween.destroy();
                    }
                    jw_holder.phase = JumpingWildPhase.AT_TARGET;
				
                    Vector3 target_loc = win.symbols[i].symbol.transform.position;
                    // Stored so the next SpinStartEvent respawns this wild here.
                    jw_holder.start_loc = target_loc;

					// Per-wild timeline: a 0.5 s flight to 75 units above the symbol, then at 0.5
					// s a 0.2 s drop onto it while the shadow sprite shrinks to half scale, ending
					// at 0.7 s.
					GoTweenFlow tween_group = new GoTweenFlow();
                    GoTween goto_tween = jw_holder.jumpingwild_object.transform.positionTo(0.5f, target_loc + new Vector3(0, 75, 0));
                    GoTween land_tween = jw_holder.jumpingwild_object.transform.positionTo(0.2f, target_loc);
                    GoTween shadow_scale_tween = jw_holder.jumpingwild_object.sprites[1].transform.scaleTo(0.2f, 0.5f);

					land_tween.easeType = GoEaseType.BackIn;
					shadow_scale_tween.easeType = GoEaseType.BackIn;

					goto_tween.easeType = GoEaseType.CircInOut;
                    tween_group.insert(0, goto_tween).insert(0.5f, land_tween).insert(0.5f, shadow_scale_tween);
					// Every wild's group starts at time 0 of one shared flow, so all wilds land
					// together and the coroutine waits once for all of them.
					tweens.insert(0, tween_group);

                    jw_holder.current_tween = tweens;
                }

                tweens.play();
                yield return StartCoroutine(tweens.waitForCompletion());
			}
			yield return null;
		}

		public IEnumerator PostSymbolsTransformedEvent(JumpingWildsSideExperienceWin win)
		{
			// Only the visual objects are destroyed; holders and their start_loc remain for the
			// next spin.
			foreach(JumpingWildDataHolder jw_holder in m_JumpingWildsGroup)
			{
                if(jw_holder.jumpingwild_object != null)
                {
                    Destroy( jw_holder.jumpingwild_object.gameObject );
                }
			}
			
			foreach(JumpingWildsSideExperienceSymbolData symbol_data in win.symbols)
			{
				GameObject smoke_particle = Instantiate(m_LandingParticlePrefab);
				smoke_particle.transform.position = symbol_data.symbol.sprite.transform.position;
				// Moves the smoke one unit along its own forward axis after placing it on the
				// symbol sprite.
				smoke_particle.transform.Translate(Vector3.forward);
                SoundManager.sharedManager().playEffect(m_LandingSound);
			}
			yield return null;
		}
		#endregion

		#region JumpingWildDataHolder
		private enum JumpingWildPhase
		{
			NONE,
			START_OUT,
			START_IN,
			FLY_IN,
			HOVER,
			AT_TARGET
		}

		/// <summary>
		/// Per-wild state that survives between spins: the spawned object, its last landing spot,
		/// its phase and its running tween.
		/// </summary>
		private class JumpingWildDataHolder
		{
			public SpritesHolder jumpingwild_object;
			public Vector3 start_loc;
			private AbstractGoTween _current_tween;
            public JumpingWildPhase phase;
            public System.Action<JumpingWildDataHolder> OnTweenEnd;

			public JumpingWildDataHolder()
			{
			}

            public AbstractGoTween current_tween
            {
                get { return _current_tween;}
                // Each assignment also hooks the tween's completion to onTweenEnd, which passes
                // the holder to OnTweenEnd when a listener is attached.
                set { _current_tween = value; _current_tween.setOnCompleteHandler(onTweenEnd); }
            }

            void onTweenEnd(AbstractGoTween t)
            {
                if (OnTweenEnd != null)
                {
                    OnTweenEnd(this);
                }
            }
		}
		#endregion

	}
}

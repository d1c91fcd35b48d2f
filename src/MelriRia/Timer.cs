/*
 * Counts timers down in whole seconds through one coroutine per GameObject: Create finds or adds a
 * TimerComponent, which makes Timer objects, and StartTimer registers a timer there and sets its
 * remaining time. Each second the component lowers leftTime, raises elapsedTime and fires
 * OnSecondUpdate; at zero it fires OnFinish and drops the timer, and it disables itself once no
 * timers remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MelriRia
{

	public class Timer {
		
		public string timerTag { get; private set; }
		public Action<Timer> OnFinish;
		public Action<Timer> OnSecondUpdate;
		public Action<Timer> OnMinuteUpdate;
		public float elapsedTime;
		public float leftTime;
		public bool finished;
		public bool started;
		public bool shouldDestroyTimerOnFinish = true;
		TimerComponent mHolder;

		public Timer (TimerComponent holder, string tag) {
			mHolder = holder;
			timerTag = tag;
		}

		void Start()
		{
		}

		public void StartTimer(float target)
		{
			mHolder.StartTimer(this, target);
		}

		public void SetTime(float time)
		{
			leftTime = time;
		}

		public static Timer Create(GameObject context, string tag = null) {
			TimerComponent holder = context.GetComponent<TimerComponent>();
			if(holder == null)
				holder = context.AddComponent<TimerComponent>();
			Timer timer = holder.CreateTimer(tag);
			return timer;
		}

		public static Timer Create(MonoBehaviour context, string tag = null) {
			return Create(context.gameObject, tag);
		}

		public string ToString()
		{
			int h = (int)(leftTime / 3600);
			int m = (int)((leftTime / 60) % 60);
			int s = (int)(leftTime % 60);

			// For example, leftTime 3725 gives h = 1, m = 2 and s = 5, shown as "1:02:05"; minutes
			// and seconds get a leading zero, hours do not.
			return string.Format("{0}:{1}:{2}", h.ToString(), (m<10?"0" + m.ToString():m.ToString()), (s<10?"0" + s.ToString():s.ToString()));
		}
	}


	public class TimerComponent : MonoBehaviour
	{
		public List<Timer> timers;

		IEnumerator counter;

		void Awake()
		{
			timers = new List<Timer>();
		}

		void Start()
		{
		}

		/// <summary>
		/// The same iterator is kept and restarted, so re-enabling resumes the existing loop rather
		/// than creating a second one.
		/// </summary>
		void OnEnable()
		{
			if(counter == null)
				counter = count();

			StartCoroutine(counter);
		}

		void OnDisable()
		{
			StopAllCoroutines();
		}

		IEnumerator count()
		{
			while(true) {
				yield return new WaitForSeconds(1);

				for(int i = 0; i < timers.Count; ++i) {
					Timer timer = timers[i];
					if(timer.started == true && timer.finished == false) {
						timer.leftTime = timer.leftTime - 1;
						timer.elapsedTime = timer.elapsedTime + 1;

						if(timer.OnSecondUpdate != null)
							timer.OnSecondUpdate(timer);
						if(timer.leftTime <= 0) {
							timer.finished = true;
							
							if(timer.OnFinish != null)
								timer.OnFinish(timer);

							// An OnFinish handler that calls StartTimer again clears finished, so
							// that timer stays in the list; otherwise it is removed and i steps
							// back so the next timer isn't skipped.
							if(timer.finished) {
								timers.RemoveAt(i);
								i--;
								if(timers.Count <= 0)
								{
									enabled = false;
								}
							}
						}
					}
				}
			}

		}

		void OnDestroy()
		{
			timers.Clear();
		}

		public Timer CreateTimer(string tag = null)
		{
			Timer timer = new Timer(this, tag);
			return timer;
		}

		public void StartTimer(Timer timer, float target)
		{
			// A timer already in the list is not added twice; starting it again only resets its
			// time. Re-enabling the component restarts counting through OnEnable.
			if(!timers.Contains(timer)) {
				timers.Add(timer);
				if(!enabled)
					enabled = true;
			}
			timer.leftTime = target;
			timer.finished = false;
			timer.started = true;
		}
	}
}

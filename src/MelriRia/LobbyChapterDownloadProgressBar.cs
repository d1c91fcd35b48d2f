/*
 * Overlay for download progress. FadeIn scales the dimmed bar and the downloading text up from
 * zero with a bounce, then loops a slight pulse on the bar group and on the text. SetProgress
 * fills the clipped bar through its clip height. FinishDownloadSequence stops the pulse loops,
 * scales both objects to zero, then after one second closes the Screen and fires OnClose.
 * OnDestroy destroys any created flows and kills tweens on both targets.
 */
using MelriRia;
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class LobbyChapterDownloadProgressBar : MonoBehaviour
	{
		public GameObject _barsGroup;
		public tk2dSprite _dimmedProgressBar;
		public tk2dClippedSprite _progressBar;
		public TMPro.TextMeshPro _downloadingText;
		public Action OnClose;

		Screen _screen;
		GoTweenFlow _scaleOutTweenFlow;
		GoTweenFlow _barsGroupsScaleTweenFlow;
		GoTweenFlow _downloadingTextScaleTweenFlow;

		void Start()
		{
			_screen = GetComponent<Screen>();
		}

		// Update is called once per frame
		void Update()
		{

		}

		public void SetProgress(float progress)
		{
			var clipRegion = _progressBar.ClipRect;
			// The clip height is a 0 to 1 fraction. For example, 1.3 becomes 1 and -0.2 becomes 0.
			clipRegion.height = Mathf.Clamp(progress, 0, 1);
			_progressBar.ClipRect = clipRegion;
		}

		void OnDestroy()
		{
			if (_barsGroupsScaleTweenFlow != null)
				_barsGroupsScaleTweenFlow.destroy();
			if (_downloadingTextScaleTweenFlow != null)
				_downloadingTextScaleTweenFlow.destroy();
			if (_scaleOutTweenFlow != null)
				_scaleOutTweenFlow.destroy();

			Go.killAllTweensWithTarget(_dimmedProgressBar.gameObject);
			Go.killAllTweensWithTarget(_downloadingText.gameObject);
		}

		public void StartDownloadSequence()
		{
			FadeIn();
		}

		public void FinishDownloadSequence()
		{
			FadeOut(() =>
			{
				// The screen closes first, and OnClose fires afterwards only if it is set.
				_screen.Close();
				if (OnClose != null)
					OnClose();
			});
		}

		//Tween
		void FadeIn()
		{
			SetProgress(0);
            
			// Each call snaps its object to zero scale, then grows it to full size over 1 s.
			GoTween barsGroupTween = GetScaleTween(_dimmedProgressBar.gameObject, Vector3.zero, Vector3.one, 1.0f, GoEaseType.BounceOut);
			GoTween downloadingTextTween = GetScaleTween(_downloadingText.gameObject, Vector3.zero, Vector3.one, 1.0f, GoEaseType.BounceOut);
            
			_scaleOutTweenFlow = new GoTweenFlow();
			_scaleOutTweenFlow.insert(0, barsGroupTween);
			// The text starts 0.5 s after the bar, so the intro flow ends at 1.5 s, when the pulse
			// loops are built.
			_scaleOutTweenFlow.insert(0.5f, downloadingTextTween);
            
			_scaleOutTweenFlow.play();
			_scaleOutTweenFlow.setOnCompleteHandler((t) =>
			{
				// Iterations of -1 repeat the flow without end. Each cycle scales to 1.05 over 1.5
				// s, and a tween back to full scale starts at 1.0 s.
				_barsGroupsScaleTweenFlow = new GoTweenFlow(new GoTweenCollectionConfig().setIterations(-1));
				_barsGroupsScaleTweenFlow.insert(0, _barsGroup.transform.scaleTo(1.5f, new Vector3(1.05f, 1.05f, 1.0f)));
				_barsGroupsScaleTweenFlow.insert(1.0f, _barsGroup.transform.scaleTo(1.5f, Vector3.one));
				_barsGroupsScaleTweenFlow.play();
                
				_downloadingTextScaleTweenFlow = new GoTweenFlow(new GoTweenCollectionConfig().setIterations(-1));
				// The text pulse uses 1-second tweens, giving a 2-second cycle.
				_downloadingTextScaleTweenFlow.insert(0, _downloadingText.transform.scaleTo(1.0f, new Vector3(1.05f, 1.05f, 1.0f)));
				_downloadingTextScaleTweenFlow.insert(1.0f, _downloadingText.transform.scaleTo(1.0f, Vector3.one));
				_downloadingTextScaleTweenFlow.play();
			});
		}
        
		GoTween GetScaleTween(GameObject obj, Vector3 scaleFrom, Vector3 scaleTo, float duration, GoEaseType easeType)
		{
			// The start scale is applied immediately when the tween is created, not when it begins
			// playing.
			obj.transform.localScale = scaleFrom;
            
			var scaleTweenProperty = new ScaleTweenProperty(scaleTo, false);
			var tweenConfig = new GoTweenConfig();
			tweenConfig.addTweenProperty(scaleTweenProperty);
			scaleTweenProperty.setEaseType(easeType);
            
			var tween = new GoTween(obj.transform, duration, tweenConfig, (t) =>
			{
			});
            
			return tween;
		}

		void FadeOut(Action onCompletion)
		{
			StartCoroutine(FadeOutCoroutine(onCompletion));
		}

		IEnumerator FadeOutCoroutine(Action onCompletion)
		{
			// These flows exist only once FadeIn's intro flow has completed, about 1.5 s after
			// StartDownloadSequence.
			_barsGroupsScaleTweenFlow.destroy();
			_downloadingTextScaleTweenFlow.destroy();
            
			// Scaling starts from the current scale, so a finish in mid-pulse shrinks smoothly
			// from wherever the pulse stopped.
			var dimmedProgressBarScaleTween = GetScaleTween(_dimmedProgressBar.gameObject, _dimmedProgressBar.transform.localScale, Vector3.zero, 1.0f, GoEaseType.SineIn);
			var downloadingTextScaleTween = GetScaleTween(_downloadingText.gameObject, _downloadingText.transform.localScale, Vector3.zero, 1.0f, GoEaseType.SineIn);
            
			Go.addTween(dimmedProgressBarScaleTween);
			Go.addTween(downloadingTextScaleTween);
            
			// The one-second wait matches the one-second shrink tweens, so onCompletion runs once
			// both have ended.
			yield return new WaitForSeconds(1.0f);
			if (onCompletion != null)
				onCompletion();
		}
	}
}

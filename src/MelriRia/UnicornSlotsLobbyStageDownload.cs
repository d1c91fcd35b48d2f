/*
 * Shows a download indicator: StartDownloadSequence fades the mask in and resets progress,
 * SetProgress reveals the progress sprite by clipping, and FinishDownloadSequence scales and fades
 * it out before hiding the group. All animation goes through GoKit tweens.
 */
using UnityEngine;

namespace MelriRia
{
	public class UnicornSlotsLobbyStageDownload : MonoBehaviour
	{		
		public GameObject			_stageDownloadGroup; 
		public GameObject 			_downloadingTextObject;
		public tk2dClippedSprite 	_downloadProgressSprite;
		public tk2dSprite 			_downloadMask;
		
		private float startAndEndTweenDuration = .3f;

		private void Awake(){}
		
		/// <summary>
		/// Dims the downloading text to mid grey, then back to white, taking 1 s for each step.
		/// </summary>
		private void RunTextFadeAnimation()
		{
			Color from = new Color(.5f,.5f,.5f,1f);
			
			GoTweenConfig fadeToDimFast = new GoTweenConfig();
			ColorTweenProperty downColor = new ColorTweenProperty("color", from, false);
			fadeToDimFast.addTweenProperty(downColor);
			fadeToDimFast.setEaseType(GoEaseType.SineInOut);				
			
			GoTween downTween = new GoTween(_downloadingTextObject,1f,fadeToDimFast,(AbstractGoTween tween) =>
			{
				
			});
			
			GoTweenConfig fadeToDim = new GoTweenConfig();
			ColorTweenProperty upColor = new ColorTweenProperty("color", new Vector4(1f,1f,1f,1f), false);
			fadeToDim.addTweenProperty(upColor);
			fadeToDim.setEaseType(GoEaseType.SineInOut);

			GoTween upTween = new GoTween(_downloadingTextObject,1f,fadeToDim,(AbstractGoTween tween) =>
			{

			});
			
			// With iterations set to -1 the chain repeats without end.
			GoTweenChain tweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
			tweenChain.append(downTween);
			tweenChain.append(upTween);
			tweenChain.play();
		}
		
		/// <summary>
		/// All three tweens are inserted at time 0, so they run together over 0.3 s; the group is
		/// hidden only once the whole flow completes.
		/// </summary>
		private void runExitAnimation()
		{
			Color from = new Color(1f,1f,1f,0f);

			GoTweenFlow tweenFlow = new GoTweenFlow();
			
			// This config is shared by both fade tweens, each taking alpha to 0.
			GoTweenConfig fadeOutConfig = new GoTweenConfig();
			ColorTweenProperty fadeColor = new ColorTweenProperty("color", from, false);
			fadeOutConfig.addTweenProperty(fadeColor);
			fadeOutConfig.setEaseType(GoEaseType.ExpoOut);
			
			GoTween textClipFade = new GoTween(_downloadProgressSprite, startAndEndTweenDuration, fadeOutConfig, (AbstractGoTween tween) =>
			{
				
			});
			
			GoTween maskClipFade = new GoTween(_downloadMask, startAndEndTweenDuration, fadeOutConfig, (AbstractGoTween tween) =>
			{
				
			});

			tweenFlow.insert(0.0f,_downloadProgressSprite.gameObject.transform.scaleTo(startAndEndTweenDuration, 2.0f));
			tweenFlow.insert(0.0f,textClipFade);
			tweenFlow.insert(0.0f,maskClipFade);

			tweenFlow.setOnCompleteHandler((AbstractGoTween tween) => 
			{
				SetVisibility(false);
			});

			tweenFlow.play();
		}
		
		private void SetVisibility(bool show)
		{
			if (_stageDownloadGroup != null)
			{
				_stageDownloadGroup.SetActive(show);
			}
		}
		
		////////////// INTERFACE /////////////////////////////////////////////////////////////
		public void StartDownloadSequence()
		{
			// Resets the colours and the scale that the exit animation left faded and doubled, so
			// the sequence can run again.
			Color to = new Color(1f,1f,1f,1f);
			
			// The mask starts transparent so the tween below can fade it up to opaque.
			_downloadMask.color = new Color(1f,1f,1f,0f);
			_downloadProgressSprite.color = new Color(1f,1f,1f,1f);
			_downloadProgressSprite.gameObject.transform.localScale = Vector3.one;
			
			GoTweenConfig fadeInConfig = new GoTweenConfig();
			ColorTweenProperty colorFade = new ColorTweenProperty("color", to, false);
			fadeInConfig.addTweenProperty(colorFade);
			fadeInConfig.setEaseType(GoEaseType.ExpoOut);
			
			GoTween fadeInTween = new GoTween(_downloadMask,startAndEndTweenDuration, fadeInConfig,
			                                      (AbstractGoTween tween) =>
			                                      {
				
			});
			
			Go.addTween(fadeInTween);
			
			SetVisibility(true);
			
			SetProgress(0.0f);
		}
		
		public void FinishDownloadSequence()
		{
			runExitAnimation();
		}
		
		/// <summary>
		/// Clamps to 0..1, e.g. 1.4 gives 1 and -0.2 gives 0; the width is the fraction of the
		/// sprite revealed, while x and y of the existing rect are kept.
		/// </summary>
		public void SetProgress(float progress)
		{
			float progressClamped = Mathf.Clamp(progress, 0.0f, 1.0f);

			Rect progressRect = _downloadProgressSprite.ClipRect;
			
			progressRect.width = progressClamped;
			progressRect.height = 1.0f;
			
			_downloadProgressSprite.ClipRect = progressRect;
		}
		
	} //class UnicornSlotsLobbyStageDownload : MonoBehaviour
} //namespace MelriRia

/*
 * Animates the respins-left indication from its result data, then calls back.
 */
using System;

namespace MelriRia
{
	public interface IRespinsLeftIndicationAnimator
	{
		void RunRespinIndicationAnimation(RespinsLeftResultData resultData, System.Action onComplete);
	}
}

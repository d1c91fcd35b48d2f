/*
 * Reel-weight modifier that passes the variable weight array to onModifiyReelWeights when it is
 * set; the callback may edit the array in place.
 */
using System;

namespace MelriRia
{
	public class DebugReelWeightsModifier : IConstantReelWeightsModifier
	{
		public System.Action<int[]> onModifiyReelWeights;

		#region IConstantReelWeightsModifier implementation
		public void modifyVariableReelWeights (int[] variableReelWeights)
		{
			if( onModifiyReelWeights != null ) {
				onModifiyReelWeights( variableReelWeights );
			}
		}
		#endregion
		
	}
}

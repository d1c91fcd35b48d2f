/*
 * Defines stage data that reports its data type.
 */
namespace MelriRia
{
	public interface IStageData {
		eStageDataType getStageDataType ();
	}
}

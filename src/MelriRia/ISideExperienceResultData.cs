/*
 * Tags side-experience result data with its data type.
 */
namespace MelriRia
{
	public interface ISideExperienceResultData
	{
		SideExperienceDataType type { get; }
	}
}

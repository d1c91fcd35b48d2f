/*
 * Tags side-experience symbol data with its data type.
 */
namespace MelriRia
{
	public interface ISideExperienceSymbolData
	{
		SideExperienceDataType type { get; }
	}
}

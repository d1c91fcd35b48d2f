/*
 * Tag value kinds valued 0, 1, 2 and 4, each nonzero value a separate bit.
 */
namespace TMPro
{
	public enum TagType
	{
		None = 0,
		NumericalValue = 1,
		StringValue = 2,
		ColorValue = 4
	}
}

/*
 * Builds a fixed set of lines and a 100-entry color palette for the machine table type given to
 * the constructor. The constructor first allocates the color array. It then switches on the table
 * type to exactly one private builder, which sizes lines and fills it through setLine. Next it
 * writes all 100 colors through setColor, and logs an error if there are more lines than colors.
 * Each line is stored as an array of Vector2 whose x is an entry's position in the given list and
 * whose y is the value at that position. The builders are private and run only from the
 * constructor, so callers read the public lines and m_LineColors fields once construction returns.
 */
using UnityEngine;

/// <summary>
/// Keeps no reference to the table type after construction; its only state is the two arrays, so
/// two instances built for the same table type hold equal but separately allocated arrays.
/// </summary>
public class LineDefinitions
{
	/// <summary>
	/// Jagged array indexed by line number; lines[n][i] is the point for position i of line n, with
	/// x equal to i and y equal to the value listed for that position. The outer length is set by
	/// whichever builder ran, for example 100 for buildLinesFor3x5Machine and 27 for
	/// buildLinesFor3x3Machine. The inner length equals the count of the list passed to setLine,
	/// which is three, five or six in these builders.
	/// </summary>
	public Vector2[][] lines;

	/// <summary>
	/// Paired with lines by index, as the constructor's length check shows: with 100 colors and at
	/// most 100 lines from any builder here, every line number from 0 up has a color slot.
	/// </summary>
	public Color[] m_LineColors;

	/// <summary>
	/// Sets the length of m_LineColors. The constructor writes indexes 0 through 99 explicitly, so
	/// a value below 100 makes those writes throw IndexOutOfRangeException. A value above 100
	/// leaves the extra entries at the default Color, whose four components, alpha included, are
	/// all zero.
	/// </summary>
	public static readonly int MAX_NUMBER_OF_COLORS = 100;

	/// <summary>
	/// Runs in a fixed order: allocate colors, build lines, fill colors, then compare lengths. The
	/// comparison reads lines.Length, so it relies on the switch having assigned lines; every
	/// branch, the default included, calls a builder that does.
	/// </summary>
	public LineDefinitions(MelriRia.MachineTableType tableType)
	{
		// Its length comes from MAX_NUMBER_OF_COLORS rather than from lines.Length, so it is 100
		// whichever builder runs below, even for the single-line TABLE_1X3 case.
		m_LineColors = new Color[MAX_NUMBER_OF_COLORS];
		// Exactly one builder runs per construction, and each builder assigns a new array to
		// lines, so the resulting table depends only on tableType.
		switch (tableType)
		{
		// TABLE_3X5 gets 100 lines of five entries each, with values 0 to 2; the same builder also
		// serves the default branch.
		case MelriRia.MachineTableType.TABLE_3X5:
			buildLinesFor3x5Machine();
			break;
		case MelriRia.MachineTableType.TABLE_4X5:
			buildLinesFor4x5Machine();
			break;
		// Two enum values share one builder, so TABLE_3X3 and TABLE_3X3_CLASSIC_RETRO get
		// identical 27-line tables, and any change to buildLinesFor3x3Machine affects both.
		case MelriRia.MachineTableType.TABLE_3X3:
		case MelriRia.MachineTableType.TABLE_3X3_CLASSIC_RETRO:
			buildLinesFor3x3Machine();
			break;
		// TABLE_1X3 gets a single line of three zero entries, and its builder is the only one that
		// also logs.
		case MelriRia.MachineTableType.TABLE_1X3:
			buildLinesFor1x3Machine();
			break;
		// This shape and the next one each build 25 five-entry lines whose value range differs by
		// position; the builders below give the ranges for each position.
		case MelriRia.MachineTableType.TABLE_4X4X4X3X2:
			buildLinesFor4x4x4x3x2Machine();
			break;
		case MelriRia.MachineTableType.TABLE_3X4X4X4X3:
			buildLinesFor3x4x4x4x3Machine();
			break;
		// TABLE_6X4 writes six-entry lines with values 0 to 3, while TABLE_6X5 below writes
		// five-entry lines with values 0 to 5, so the two are not transposes of each other in this
		// data.
		case MelriRia.MachineTableType.TABLE_6X4:
			buildLinesFor6x4Machine();
			break;
		// TABLE_6X5 gets 50 lines of five entries, the same entry count as TABLE_5X5, so those two
		// tables differ in value range (0 to 5 against 0 to 4) and in their lists.
		case MelriRia.MachineTableType.TABLE_6X5:
			buildLinesFor6x5Machine();
			break;
		// TABLE_2X4X4X4X2 gets 40 lines whose first and last entries are only 0 or 1 while the
		// middle three reach 3.
		case MelriRia.MachineTableType.TABLE_2X4X4X4X2:
			buildLinesFor2x4x4x4x2Machine();
			break;
		// TABLE_3X3X3X7X7X7 gets 100 six-entry lines in which the first three entries stay within
		// 0 to 2 and the last three within 0 to 6, so the range of y depends on x in this table.
		case MelriRia.MachineTableType.TABLE_3X3X3X7X7X7:
			buildLinesFor3x3x3x7x7x7Machine();
			break;
		// TABLE_5X5 gets 50 lines of five entries with values 0 to 4.
		case MelriRia.MachineTableType.TABLE_5X5:
			buildLinesFor5x5Machine();
			break;
		// Any enum value the switch does not list falls back to the 3x5 table with 100 lines and
		// raises no error; supporting another shape takes both a new case here and a new builder.
		default:
			buildLinesFor3x5Machine();
			break;
		}
		// The palette is written entry by entry from index 0 to 99 regardless of how many lines
		// were built, so a one-line table still gets all 100 colors. Each call converts integer
		// components from 0 to 255 into Unity's 0 to 1 floats; for example, (255, 255, 0) becomes
		// r = 1, g = 1, b = 0, a = 1.
		m_LineColors[0] = setColor(255, 255, 0);
		// 50 / 255 is about 0.196, so this entry stores roughly (0.196, 0.196, 1.0).
		m_LineColors[1] = setColor(50, 50, 255);
		m_LineColors[2] = setColor(255, 29, 11);
		m_LineColors[3] = setColor(200, 0, 255);
		m_LineColors[4] = setColor(255, 33, 255);
		m_LineColors[5] = setColor(100, 255, 0);
		m_LineColors[6] = setColor(200, 255, 0);
		m_LineColors[7] = setColor(255, 255, 61);
		m_LineColors[8] = setColor(255, 255, 200);
		m_LineColors[9] = setColor(255, 150, 0);
		m_LineColors[10] = setColor(200, 255, 50);
		m_LineColors[11] = setColor(255, 100, 255);
		// 200 / 255 is about 0.784, giving roughly (1.0, 0.784, 1.0).
		m_LineColors[12] = setColor(255, 200, 255);
		m_LineColors[13] = setColor(255, 0, 50);
		m_LineColors[14] = setColor(255, 100, 0);
		m_LineColors[15] = setColor(0, 255, 100);
		m_LineColors[16] = setColor(255, 0, 0);
		m_LineColors[17] = setColor(255, 0, 255);
		m_LineColors[18] = setColor(255, 150, 100);
		m_LineColors[19] = setColor(100, 100, 255);
		m_LineColors[20] = setColor(255, 115, 148);
		m_LineColors[21] = setColor(57, 83, 255);
		m_LineColors[22] = setColor(103, 255, 48);
		m_LineColors[23] = setColor(150, 255, 150);
		m_LineColors[24] = setColor(50, 50, 250);
		// 250 / 255 is about 0.980, giving roughly (0.196, 0.980, 0.196).
		m_LineColors[25] = setColor(50, 250, 50);
		m_LineColors[26] = setColor(250, 50, 50);
		m_LineColors[27] = setColor(33, 255, 255);
		m_LineColors[28] = setColor(255, 255, 33);
		m_LineColors[29] = setColor(11, 29, 255);
		m_LineColors[30] = setColor(235, 255, 0);
		m_LineColors[31] = setColor(50, 120, 255);
		m_LineColors[32] = setColor(155, 29, 11);
		m_LineColors[33] = setColor(150, 0, 200);
		m_LineColors[34] = setColor(100, 33, 255);
		m_LineColors[35] = setColor(200, 255, 0);
		m_LineColors[36] = setColor(50, 255, 0);
		m_LineColors[37] = setColor(75, 255, 61);
		m_LineColors[38] = setColor(100, 255, 200);
		m_LineColors[39] = setColor(55, 150, 0);
		m_LineColors[40] = setColor(75, 255, 50);
		m_LineColors[41] = setColor(30, 100, 255);
		m_LineColors[42] = setColor(17, 200, 255);
		m_LineColors[43] = setColor(50, 0, 100);
		m_LineColors[44] = setColor(55, 200, 0);
		m_LineColors[45] = setColor(0, 150, 100);
		m_LineColors[46] = setColor(100, 0, 0);
		m_LineColors[47] = setColor(40, 0, 200);
		m_LineColors[48] = setColor(150, 150, 200);
		m_LineColors[49] = setColor(200, 100, 175);
		// From here on, the components are spread across the whole 0 to 255 range; for example,
		// 118, 199 and 239 map to about 0.463, 0.780 and 0.937.
		m_LineColors[50] = setColor(118, 199, 239);
		m_LineColors[51] = setColor(237, 179, 87);
		m_LineColors[52] = setColor(237, 92, 251);
		m_LineColors[53] = setColor(245, 102, 235);
		m_LineColors[54] = setColor(219, 65, 81);
		m_LineColors[55] = setColor(239, 232, 117);
		m_LineColors[56] = setColor(221, 245, 123);
		m_LineColors[57] = setColor(244, 129, 148);
		m_LineColors[58] = setColor(255, 138, 111);
		m_LineColors[59] = setColor(71, 212, 138);
		m_LineColors[60] = setColor(211, 120, 244);
		m_LineColors[61] = setColor(186, 238, 99);
		m_LineColors[62] = setColor(254, 159, 97);
		m_LineColors[63] = setColor(255, 138, 111);
		m_LineColors[64] = setColor(245, 109, 162);
		m_LineColors[65] = setColor(169, 119, 227);
		m_LineColors[66] = setColor(71, 161, 239);
		// Equal components give a grey; 196 / 255 is about 0.769 for all three channels.
		m_LineColors[67] = setColor(196, 196, 196);
		m_LineColors[68] = setColor(214, 214, 214);
		m_LineColors[69] = setColor(123, 236, 127);
		m_LineColors[70] = setColor(252, 184, 120);
		m_LineColors[71] = setColor(122, 138, 236);
		m_LineColors[72] = setColor(168, 168, 168);
		m_LineColors[73] = setColor(68, 224, 240);
		m_LineColors[74] = setColor(155, 243, 114);
		m_LineColors[75] = setColor(250, 103, 137);
		m_LineColors[76] = setColor(246, 228, 100);
		m_LineColors[77] = setColor(253, 204, 112);
		m_LineColors[78] = setColor(78, 232, 231);
		m_LineColors[79] = setColor(81, 164, 252);
		m_LineColors[80] = setColor(237, 102, 243);
		m_LineColors[81] = setColor(253, 166, 94);
		m_LineColors[82] = setColor(244, 48, 121);
		m_LineColors[83] = setColor(74, 78, 222);
		m_LineColors[84] = setColor(83, 245, 153);
		m_LineColors[85] = setColor(94, 108, 251);
		m_LineColors[86] = setColor(227, 147, 24);
		m_LineColors[87] = setColor(162, 251, 254);
		m_LineColors[88] = setColor(200, 157, 0);
		m_LineColors[89] = setColor(150, 103, 226);
		m_LineColors[90] = setColor(213, 63, 204);
		m_LineColors[91] = setColor(171, 173, 253);
		m_LineColors[92] = setColor(142, 187, 245);
		m_LineColors[93] = setColor(147, 225, 61);
		m_LineColors[94] = setColor(142, 119, 52);
		m_LineColors[95] = setColor(106, 165, 255);
		m_LineColors[96] = setColor(156, 254, 24);
		m_LineColors[97] = setColor(88, 101, 28);
		m_LineColors[98] = setColor(244, 253, 140);
		// Index 99 is the last slot the 100-length array allows; a write to index 100 would throw
		// unless MAX_NUMBER_OF_COLORS were raised.
		m_LineColors[99] = setColor(216, 100, 131);
		// Compares counts only. Every builder here produces at most 100 lines, so this is false
		// for all shown table types; a builder sizing lines above MAX_NUMBER_OF_COLORS would reach
		// it.
		if (lines.Length > m_LineColors.Length)
		{
			// Reports through the shared LogManager instance instead of throwing, so construction
			// still completes and any line index at or above the palette length has no color slot.
			MelriRia.LogManager.sharedManager.LogError("ERROR!! The line colors array doesn't contain the color definitions for all lines!");
		}
	}

	/// <summary>
	/// The smallest table: one line whose three entries are all 0, stored as points (0,0), (1,0)
	/// and (2,0).
	/// </summary>
	private void buildLinesFor1x3Machine()
	{
		// Size 1, so setLine may be called here only with line number 0; any other number would
		// throw IndexOutOfRangeException.
		lines = new Vector2[1][];
		setLine(0, new global::System.Collections.Generic.List<int> { 0, 0, 0 });
		// Runs after the line is stored and formats the lines array itself with string.Format,
		// which uses that array's ToString.
		MelriRia.LogManager.sharedManager.Log(string.Format("Line definitions : {0}", lines));
	}

	/// <summary>
	/// Builds 100 lines, indexes 0 to 99, each a list of five values from 0 to 2. The array size
	/// and the highest setLine index have to agree, because an unset slot stays null and an index
	/// past the end throws.
	/// </summary>
	private void buildLinesFor3x5Machine()
	{
		// 100 slots, equal to MAX_NUMBER_OF_COLORS, so the constructor's length check passes with
		// no spare colors.
		lines = new Vector2[100][];
		// lines[0] is the constant value 1, stored as (0,1), (1,1), (2,1), (3,1), (4,1); the next
		// two calls do the same for 0 and 2.
		setLine(0, new global::System.Collections.Generic.List<int> { 1, 1, 1, 1, 1 });
		setLine(1, new global::System.Collections.Generic.List<int> { 0, 0, 0, 0, 0 });
		setLine(2, new global::System.Collections.Generic.List<int> { 2, 2, 2, 2, 2 });
		// lines[3] and lines[4] are V shapes mirrored about the value 1: {0,1,2,1,0} becomes
		// (0,0), (1,1), (2,2), (3,1), (4,0), and replacing each value v by 2 - v gives
		// {2,1,0,1,2}.
		setLine(3, new global::System.Collections.Generic.List<int> { 0, 1, 2, 1, 0 });
		setLine(4, new global::System.Collections.Generic.List<int> { 2, 1, 0, 1, 2 });
		setLine(5, new global::System.Collections.Generic.List<int> { 1, 0, 0, 0, 1 });
		setLine(6, new global::System.Collections.Generic.List<int> { 1, 2, 2, 2, 1 });
		// lines[7] {0,0,1,2,2} holds 0 for two positions, passes 1 at position 2 and ends at 2 for
		// the last two; lines[8] is its 2 - v mirror.
		setLine(7, new global::System.Collections.Generic.List<int> { 0, 0, 1, 2, 2 });
		setLine(8, new global::System.Collections.Generic.List<int> { 2, 2, 1, 0, 0 });
		// lines[9] {1,2,1,0,1} and lines[10] {1,0,1,2,1} are 2 - v mirrors that return to 1 at
		// both ends.
		setLine(9, new global::System.Collections.Generic.List<int> { 1, 2, 1, 0, 1 });
		setLine(10, new global::System.Collections.Generic.List<int> { 1, 0, 1, 2, 1 });
		setLine(11, new global::System.Collections.Generic.List<int> { 0, 1, 1, 1, 0 });
		setLine(12, new global::System.Collections.Generic.List<int> { 2, 1, 1, 1, 2 });
		// lines[13] {0,1,0,1,0} and lines[14] {2,1,2,1,2} zigzag between two neighbouring values
		// on every step.
		setLine(13, new global::System.Collections.Generic.List<int> { 0, 1, 0, 1, 0 });
		setLine(14, new global::System.Collections.Generic.List<int> { 2, 1, 2, 1, 2 });
		setLine(15, new global::System.Collections.Generic.List<int> { 1, 1, 0, 1, 1 });
		setLine(16, new global::System.Collections.Generic.List<int> { 1, 1, 2, 1, 1 });
		// lines[17] {0,0,2,0,0} and lines[18] {2,2,0,2,2} are another 2 - v pair, with the full 0
		// to 2 jump at the centre position.
		setLine(17, new global::System.Collections.Generic.List<int> { 0, 0, 2, 0, 0 });
		setLine(18, new global::System.Collections.Generic.List<int> { 2, 2, 0, 2, 2 });
		setLine(19, new global::System.Collections.Generic.List<int> { 0, 2, 2, 2, 0 });
		setLine(20, new global::System.Collections.Generic.List<int> { 2, 0, 0, 0, 2 });
		setLine(21, new global::System.Collections.Generic.List<int> { 1, 2, 0, 2, 1 });
		setLine(22, new global::System.Collections.Generic.List<int> { 1, 0, 2, 0, 1 });
		setLine(23, new global::System.Collections.Generic.List<int> { 0, 2, 0, 2, 0 });
		setLine(24, new global::System.Collections.Generic.List<int> { 2, 0, 2, 0, 2 });
		// lines[25] {2,0,1,2,0} is not symmetric about position 2; applying 2 - v to it yields the
		// next list, lines[26] {0,2,1,0,2}.
		setLine(25, new global::System.Collections.Generic.List<int> { 2, 0, 1, 2, 0 });
		setLine(26, new global::System.Collections.Generic.List<int> { 0, 2, 1, 0, 2 });
		setLine(27, new global::System.Collections.Generic.List<int> { 0, 2, 1, 2, 0 });
		setLine(28, new global::System.Collections.Generic.List<int> { 2, 0, 1, 0, 2 });
		setLine(29, new global::System.Collections.Generic.List<int> { 2, 1, 0, 0, 1 });
		setLine(30, new global::System.Collections.Generic.List<int> { 0, 1, 2, 2, 1 });
		setLine(31, new global::System.Collections.Generic.List<int> { 0, 0, 2, 2, 2 });
		setLine(32, new global::System.Collections.Generic.List<int> { 2, 2, 0, 0, 0 });
		setLine(33, new global::System.Collections.Generic.List<int> { 1, 0, 2, 1, 2 });
		setLine(34, new global::System.Collections.Generic.List<int> { 1, 2, 0, 1, 0 });
		// lines[35] {1,0,1,0,1} and lines[36] {1,2,1,2,1} zigzag around the middle value 1 rather
		// than between the outer values.
		setLine(35, new global::System.Collections.Generic.List<int> { 1, 0, 1, 0, 1 });
		setLine(36, new global::System.Collections.Generic.List<int> { 1, 2, 1, 2, 1 });
		setLine(37, new global::System.Collections.Generic.List<int> { 0, 1, 0, 1, 2 });
		setLine(38, new global::System.Collections.Generic.List<int> { 2, 1, 2, 0, 0 });
		setLine(39, new global::System.Collections.Generic.List<int> { 2, 0, 0, 1, 2 });
		setLine(40, new global::System.Collections.Generic.List<int> { 1, 2, 2, 0, 0 });
		setLine(41, new global::System.Collections.Generic.List<int> { 0, 0, 1, 1, 2 });
		setLine(42, new global::System.Collections.Generic.List<int> { 1, 0, 2, 1, 0 });
		setLine(43, new global::System.Collections.Generic.List<int> { 1, 2, 0, 1, 2 });
		setLine(44, new global::System.Collections.Generic.List<int> { 0, 1, 2, 1, 1 });
		setLine(45, new global::System.Collections.Generic.List<int> { 2, 1, 0, 2, 1 });
		setLine(46, new global::System.Collections.Generic.List<int> { 1, 0, 1, 2, 2 });
		setLine(47, new global::System.Collections.Generic.List<int> { 1, 2, 1, 0, 0 });
		setLine(48, new global::System.Collections.Generic.List<int> { 2, 2, 1, 2, 2 });
		setLine(49, new global::System.Collections.Generic.List<int> { 0, 0, 1, 0, 0 });
		setLine(50, new global::System.Collections.Generic.List<int> { 2, 1, 2, 0, 1 });
		setLine(51, new global::System.Collections.Generic.List<int> { 0, 1, 0, 2, 1 });
		// From lines[52] on, many lists differ from an earlier one only in their last entry or
		// two; for example, lines[52] {2,2,2,2,1} matches lines[2] {2,2,2,2,2} in its first four
		// positions.
		setLine(52, new global::System.Collections.Generic.List<int> { 2, 2, 2, 2, 1 });
		setLine(53, new global::System.Collections.Generic.List<int> { 1, 1, 1, 1, 2 });
		setLine(54, new global::System.Collections.Generic.List<int> { 2, 0, 0, 0, 0 });
		setLine(55, new global::System.Collections.Generic.List<int> { 0, 2, 2, 2, 2 });
		setLine(56, new global::System.Collections.Generic.List<int> { 1, 1, 1, 1, 0 });
		setLine(57, new global::System.Collections.Generic.List<int> { 0, 0, 0, 0, 1 });
		setLine(58, new global::System.Collections.Generic.List<int> { 2, 2, 2, 2, 0 });
		setLine(59, new global::System.Collections.Generic.List<int> { 1, 1, 1, 0, 2 });
		setLine(60, new global::System.Collections.Generic.List<int> { 0, 0, 0, 1, 1 });
		setLine(61, new global::System.Collections.Generic.List<int> { 2, 2, 2, 1, 2 });
		setLine(62, new global::System.Collections.Generic.List<int> { 1, 1, 1, 2, 1 });
		setLine(63, new global::System.Collections.Generic.List<int> { 1, 0, 0, 0, 0 });
		setLine(64, new global::System.Collections.Generic.List<int> { 0, 2, 2, 2, 1 });
		setLine(65, new global::System.Collections.Generic.List<int> { 2, 1, 1, 1, 0 });
		setLine(66, new global::System.Collections.Generic.List<int> { 0, 0, 0, 0, 2 });
		setLine(67, new global::System.Collections.Generic.List<int> { 2, 2, 2, 1, 1 });
		setLine(68, new global::System.Collections.Generic.List<int> { 1, 1, 1, 2, 2 });
		setLine(69, new global::System.Collections.Generic.List<int> { 0, 2, 0, 0, 0 });
		setLine(70, new global::System.Collections.Generic.List<int> { 2, 0, 2, 2, 2 });
		setLine(71, new global::System.Collections.Generic.List<int> { 1, 1, 1, 0, 1 });
		setLine(72, new global::System.Collections.Generic.List<int> { 0, 0, 0, 1, 0 });
		setLine(73, new global::System.Collections.Generic.List<int> { 2, 2, 2, 1, 0 });
		setLine(74, new global::System.Collections.Generic.List<int> { 1, 1, 0, 2, 2 });
		setLine(75, new global::System.Collections.Generic.List<int> { 0, 0, 1, 0, 1 });
		setLine(76, new global::System.Collections.Generic.List<int> { 2, 2, 2, 0, 2 });
		setLine(77, new global::System.Collections.Generic.List<int> { 1, 1, 1, 2, 0 });
		setLine(78, new global::System.Collections.Generic.List<int> { 2, 0, 0, 1, 1 });
		setLine(79, new global::System.Collections.Generic.List<int> { 0, 2, 2, 1, 2 });
		setLine(80, new global::System.Collections.Generic.List<int> { 1, 1, 1, 0, 0 });
		setLine(81, new global::System.Collections.Generic.List<int> { 0, 0, 0, 2, 1 });
		setLine(82, new global::System.Collections.Generic.List<int> { 2, 2, 2, 0, 1 });
		setLine(83, new global::System.Collections.Generic.List<int> { 1, 1, 0, 2, 0 });
		setLine(84, new global::System.Collections.Generic.List<int> { 2, 0, 1, 1, 2 });
		setLine(85, new global::System.Collections.Generic.List<int> { 0, 2, 2, 1, 1 });
		setLine(86, new global::System.Collections.Generic.List<int> { 1, 1, 0, 0, 2 });
		setLine(87, new global::System.Collections.Generic.List<int> { 0, 0, 1, 2, 0 });
		setLine(88, new global::System.Collections.Generic.List<int> { 2, 2, 2, 0, 0 });
		setLine(89, new global::System.Collections.Generic.List<int> { 1, 1, 0, 2, 1 });
		setLine(90, new global::System.Collections.Generic.List<int> { 1, 0, 1, 1, 2 });
		setLine(91, new global::System.Collections.Generic.List<int> { 0, 2, 2, 1, 0 });
		setLine(92, new global::System.Collections.Generic.List<int> { 0, 2, 2, 0, 0 });
		setLine(93, new global::System.Collections.Generic.List<int> { 2, 0, 0, 0, 1 });
		setLine(94, new global::System.Collections.Generic.List<int> { 0, 2, 2, 0, 2 });
		setLine(95, new global::System.Collections.Generic.List<int> { 1, 1, 0, 1, 0 });
		setLine(96, new global::System.Collections.Generic.List<int> { 0, 0, 1, 2, 1 });
		setLine(97, new global::System.Collections.Generic.List<int> { 2, 2, 1, 2, 1 });
		setLine(98, new global::System.Collections.Generic.List<int> { 1, 1, 2, 1, 2 });
		// lines[99] {0,1,0,0,0} fills the last slot; a 101st line would need both a larger array
		// above and more palette entries.
		setLine(99, new global::System.Collections.Generic.List<int> { 0, 1, 0, 0, 0 });
	}

	/// <summary>
	/// Builds 50 five-entry lines with values 0 to 3, indexes 0 to 49.
	/// </summary>
	private void buildLinesFor4x5Machine()
	{
		// Half the palette size, so only colors 0 to 49 have a matching line index in this table.
		lines = new Vector2[50][];
		// The first four calls cover the four constant lines in the order 1, 2, 0, 3, so lines[0]
		// here holds value 1 and lines[2] holds value 0.
		setLine(0, new global::System.Collections.Generic.List<int> { 1, 1, 1, 1, 1 });
		setLine(1, new global::System.Collections.Generic.List<int> { 2, 2, 2, 2, 2 });
		setLine(2, new global::System.Collections.Generic.List<int> { 0, 0, 0, 0, 0 });
		setLine(3, new global::System.Collections.Generic.List<int> { 3, 3, 3, 3, 3 });
		// lines[4] {1,2,3,2,1} and lines[5] {2,1,0,1,2} are mirrors under 3 - v: 3 - 1 = 2, 3 - 2
		// = 1, 3 - 3 = 0.
		setLine(4, new global::System.Collections.Generic.List<int> { 1, 2, 3, 2, 1 });
		setLine(5, new global::System.Collections.Generic.List<int> { 2, 1, 0, 1, 2 });
		setLine(6, new global::System.Collections.Generic.List<int> { 0, 0, 1, 2, 3 });
		setLine(7, new global::System.Collections.Generic.List<int> { 3, 3, 2, 1, 0 });
		// lines[8] {1,0,0,0,1} and lines[9] {2,3,3,3,2} are another 3 - v pair.
		setLine(8, new global::System.Collections.Generic.List<int> { 1, 0, 0, 0, 1 });
		setLine(9, new global::System.Collections.Generic.List<int> { 2, 3, 3, 3, 2 });
		setLine(10, new global::System.Collections.Generic.List<int> { 0, 1, 2, 3, 3 });
		setLine(11, new global::System.Collections.Generic.List<int> { 3, 2, 1, 0, 0 });
		setLine(12, new global::System.Collections.Generic.List<int> { 1, 0, 1, 2, 1 });
		setLine(13, new global::System.Collections.Generic.List<int> { 2, 3, 2, 1, 3 });
		setLine(14, new global::System.Collections.Generic.List<int> { 0, 1, 0, 1, 0 });
		setLine(15, new global::System.Collections.Generic.List<int> { 3, 2, 3, 2, 3 });
		setLine(16, new global::System.Collections.Generic.List<int> { 1, 2, 1, 0, 1 });
		setLine(17, new global::System.Collections.Generic.List<int> { 2, 1, 2, 3, 2 });
		setLine(18, new global::System.Collections.Generic.List<int> { 0, 1, 1, 1, 0 });
		setLine(19, new global::System.Collections.Generic.List<int> { 3, 2, 2, 2, 3 });
		setLine(20, new global::System.Collections.Generic.List<int> { 1, 1, 2, 3, 3 });
		setLine(21, new global::System.Collections.Generic.List<int> { 2, 2, 1, 0, 0 });
		setLine(22, new global::System.Collections.Generic.List<int> { 1, 1, 0, 1, 1 });
		setLine(23, new global::System.Collections.Generic.List<int> { 2, 2, 3, 2, 2 });
		setLine(24, new global::System.Collections.Generic.List<int> { 1, 2, 2, 2, 3 });
		setLine(25, new global::System.Collections.Generic.List<int> { 0, 1, 2, 1, 0 });
		setLine(26, new global::System.Collections.Generic.List<int> { 3, 2, 1, 2, 3 });
		setLine(27, new global::System.Collections.Generic.List<int> { 0, 0, 1, 0, 0 });
		setLine(28, new global::System.Collections.Generic.List<int> { 3, 3, 2, 3, 3 });
		setLine(29, new global::System.Collections.Generic.List<int> { 1, 1, 2, 1, 1 });
		setLine(30, new global::System.Collections.Generic.List<int> { 2, 2, 1, 2, 2 });
		setLine(31, new global::System.Collections.Generic.List<int> { 2, 1, 2, 1, 2 });
		setLine(32, new global::System.Collections.Generic.List<int> { 1, 2, 1, 2, 1 });
		setLine(33, new global::System.Collections.Generic.List<int> { 1, 0, 1, 0, 1 });
		setLine(34, new global::System.Collections.Generic.List<int> { 2, 3, 2, 3, 2 });
		setLine(35, new global::System.Collections.Generic.List<int> { 2, 1, 1, 1, 2 });
		setLine(36, new global::System.Collections.Generic.List<int> { 1, 2, 2, 2, 1 });
		// lines[37] {2,0,3,0,2} and lines[38] {1,3,0,3,1} are 3 - v mirrors that jump across the
		// full 0 to 3 range between neighbouring positions.
		setLine(37, new global::System.Collections.Generic.List<int> { 2, 0, 3, 0, 2 });
		setLine(38, new global::System.Collections.Generic.List<int> { 1, 3, 0, 3, 1 });
		setLine(39, new global::System.Collections.Generic.List<int> { 2, 1, 3, 1, 2 });
		setLine(40, new global::System.Collections.Generic.List<int> { 1, 2, 0, 2, 1 });
		setLine(41, new global::System.Collections.Generic.List<int> { 1, 0, 2, 0, 1 });
		setLine(42, new global::System.Collections.Generic.List<int> { 2, 3, 1, 3, 2 });
		setLine(43, new global::System.Collections.Generic.List<int> { 0, 2, 0, 2, 0 });
		setLine(44, new global::System.Collections.Generic.List<int> { 3, 1, 3, 1, 3 });
		setLine(45, new global::System.Collections.Generic.List<int> { 1, 3, 1, 3, 1 });
		setLine(46, new global::System.Collections.Generic.List<int> { 2, 0, 2, 0, 2 });
		setLine(47, new global::System.Collections.Generic.List<int> { 2, 2, 0, 2, 2 });
		setLine(48, new global::System.Collections.Generic.List<int> { 1, 1, 3, 1, 1 });
		// lines[49] {3,3,1,3,3} is the last of 50; the calls above write indexes 0 to 49 with none
		// skipped, so no slot stays null.
		setLine(49, new global::System.Collections.Generic.List<int> { 3, 3, 1, 3, 3 });
	}

	/// <summary>
	/// Builds 27 three-entry lines with values 0 to 2; both the TABLE_3X3 and
	/// TABLE_3X3_CLASSIC_RETRO cases use this builder.
	/// </summary>
	private void buildLinesFor3x3Machine()
	{
		// 27 is 3 × 3 × 3, and the 27 lists below are all distinct, so every sequence of three
		// values from 0 to 2 appears exactly once; any further line here would repeat one of them.
		lines = new Vector2[27][];
		// The first five lists match the first five 3x5 lists cut to three positions: {1,1,1},
		// {0,0,0}, {2,2,2}, {0,1,2} and {2,1,0}.
		setLine(0, new global::System.Collections.Generic.List<int> { 1, 1, 1 });
		setLine(1, new global::System.Collections.Generic.List<int> { 0, 0, 0 });
		setLine(2, new global::System.Collections.Generic.List<int> { 2, 2, 2 });
		setLine(3, new global::System.Collections.Generic.List<int> { 0, 1, 2 });
		setLine(4, new global::System.Collections.Generic.List<int> { 2, 1, 0 });
		setLine(5, new global::System.Collections.Generic.List<int> { 0, 1, 0 });
		setLine(6, new global::System.Collections.Generic.List<int> { 2, 1, 2 });
		setLine(7, new global::System.Collections.Generic.List<int> { 0, 2, 0 });
		setLine(8, new global::System.Collections.Generic.List<int> { 2, 0, 2 });
		setLine(9, new global::System.Collections.Generic.List<int> { 0, 1, 1 });
		setLine(10, new global::System.Collections.Generic.List<int> { 2, 1, 1 });
		setLine(11, new global::System.Collections.Generic.List<int> { 1, 1, 0 });
		setLine(12, new global::System.Collections.Generic.List<int> { 1, 1, 2 });
		setLine(13, new global::System.Collections.Generic.List<int> { 0, 0, 1 });
		setLine(14, new global::System.Collections.Generic.List<int> { 0, 0, 2 });
		setLine(15, new global::System.Collections.Generic.List<int> { 2, 2, 1 });
		setLine(16, new global::System.Collections.Generic.List<int> { 2, 2, 0 });
		setLine(17, new global::System.Collections.Generic.List<int> { 0, 2, 2 });
		setLine(18, new global::System.Collections.Generic.List<int> { 2, 0, 0 });
		setLine(19, new global::System.Collections.Generic.List<int> { 0, 2, 1 });
		setLine(20, new global::System.Collections.Generic.List<int> { 2, 0, 1 });
		setLine(21, new global::System.Collections.Generic.List<int> { 1, 0, 0 });
		setLine(22, new global::System.Collections.Generic.List<int> { 1, 2, 2 });
		setLine(23, new global::System.Collections.Generic.List<int> { 1, 0, 1 });
		setLine(24, new global::System.Collections.Generic.List<int> { 1, 2, 1 });
		setLine(25, new global::System.Collections.Generic.List<int> { 1, 0, 2 });
		setLine(26, new global::System.Collections.Generic.List<int> { 1, 2, 0 });
	}

	/// <summary>
	/// Builds 25 five-entry lines in which positions 0 to 2 take values 0 to 3, position 3 takes 0
	/// to 2 and position 4 takes only 0 or 1.
	/// </summary>
	private void buildLinesFor4x4x4x3x2Machine()
	{
		lines = new Vector2[25][];
		// lines[0] {1,1,1,1,0} is not constant: its last entry drops to 0, unlike lines[0] of the
		// 3x5 and 4x5 tables.
		setLine(0, new global::System.Collections.Generic.List<int> { 1, 1, 1, 1, 0 });
		setLine(1, new global::System.Collections.Generic.List<int> { 2, 2, 2, 1, 1 });
		setLine(2, new global::System.Collections.Generic.List<int> { 0, 0, 0, 0, 0 });
		// lines[3] {3,3,3,2,1} puts every entry at the largest value its position takes in this
		// table.
		setLine(3, new global::System.Collections.Generic.List<int> { 3, 3, 3, 2, 1 });
		setLine(4, new global::System.Collections.Generic.List<int> { 1, 2, 3, 2, 1 });
		setLine(5, new global::System.Collections.Generic.List<int> { 2, 1, 0, 0, 0 });
		setLine(6, new global::System.Collections.Generic.List<int> { 0, 0, 1, 1, 1 });
		setLine(7, new global::System.Collections.Generic.List<int> { 3, 3, 2, 1, 0 });
		setLine(8, new global::System.Collections.Generic.List<int> { 1, 0, 0, 0, 0 });
		setLine(9, new global::System.Collections.Generic.List<int> { 2, 3, 3, 2, 1 });
		setLine(10, new global::System.Collections.Generic.List<int> { 0, 1, 2, 2, 1 });
		setLine(11, new global::System.Collections.Generic.List<int> { 3, 2, 1, 0, 0 });
		setLine(12, new global::System.Collections.Generic.List<int> { 1, 0, 1, 2, 1 });
		setLine(13, new global::System.Collections.Generic.List<int> { 2, 3, 2, 0, 0 });
		setLine(14, new global::System.Collections.Generic.List<int> { 0, 1, 0, 0, 0 });
		setLine(15, new global::System.Collections.Generic.List<int> { 3, 2, 3, 2, 1 });
		setLine(16, new global::System.Collections.Generic.List<int> { 1, 2, 1, 0, 0 });
		setLine(17, new global::System.Collections.Generic.List<int> { 2, 1, 2, 2, 1 });
		setLine(18, new global::System.Collections.Generic.List<int> { 0, 1, 1, 1, 0 });
		setLine(19, new global::System.Collections.Generic.List<int> { 3, 2, 2, 1, 1 });
		setLine(20, new global::System.Collections.Generic.List<int> { 1, 1, 2, 2, 1 });
		setLine(21, new global::System.Collections.Generic.List<int> { 2, 2, 1, 0, 0 });
		setLine(22, new global::System.Collections.Generic.List<int> { 1, 1, 0, 0, 0 });
		setLine(23, new global::System.Collections.Generic.List<int> { 2, 2, 3, 2, 1 });
		setLine(24, new global::System.Collections.Generic.List<int> { 1, 2, 1, 1, 0 });
	}

	/// <summary>
	/// Builds 25 five-entry lines in which the outer positions 0 and 4 take values 0 to 2 and the
	/// middle three take 0 to 3.
	/// </summary>
	private void buildLinesFor3x4x4x4x3Machine()
	{
		lines = new Vector2[25][];
		setLine(0, new global::System.Collections.Generic.List<int> { 1, 1, 1, 1, 1 });
		setLine(1, new global::System.Collections.Generic.List<int> { 2, 2, 2, 2, 2 });
		setLine(2, new global::System.Collections.Generic.List<int> { 0, 0, 0, 0, 0 });
		// lines[3] {2,3,3,3,2} reaches 3 only in the middle positions and keeps the outer ones at
		// their maximum of 2.
		setLine(3, new global::System.Collections.Generic.List<int> { 2, 3, 3, 3, 2 });
		setLine(4, new global::System.Collections.Generic.List<int> { 1, 0, 0, 0, 1 });
		setLine(5, new global::System.Collections.Generic.List<int> { 1, 2, 3, 2, 1 });
		setLine(6, new global::System.Collections.Generic.List<int> { 2, 1, 0, 1, 2 });
		setLine(7, new global::System.Collections.Generic.List<int> { 0, 0, 1, 2, 2 });
		setLine(8, new global::System.Collections.Generic.List<int> { 2, 2, 1, 0, 0 });
		setLine(9, new global::System.Collections.Generic.List<int> { 2, 2, 1, 0, 1 });
		setLine(10, new global::System.Collections.Generic.List<int> { 0, 1, 2, 3, 2 });
		setLine(11, new global::System.Collections.Generic.List<int> { 1, 0, 1, 2, 1 });
		setLine(12, new global::System.Collections.Generic.List<int> { 2, 3, 2, 1, 2 });
		setLine(13, new global::System.Collections.Generic.List<int> { 0, 1, 0, 1, 0 });
		setLine(14, new global::System.Collections.Generic.List<int> { 2, 3, 2, 3, 2 });
		setLine(15, new global::System.Collections.Generic.List<int> { 1, 2, 1, 0, 1 });
		setLine(16, new global::System.Collections.Generic.List<int> { 2, 1, 2, 3, 2 });
		setLine(17, new global::System.Collections.Generic.List<int> { 0, 1, 1, 1, 0 });
		setLine(18, new global::System.Collections.Generic.List<int> { 2, 1, 1, 1, 2 });
		setLine(19, new global::System.Collections.Generic.List<int> { 1, 1, 2, 3, 2 });
		setLine(20, new global::System.Collections.Generic.List<int> { 1, 2, 1, 0, 0 });
		setLine(21, new global::System.Collections.Generic.List<int> { 1, 1, 0, 1, 1 });
		setLine(22, new global::System.Collections.Generic.List<int> { 2, 2, 3, 2, 2 });
		// lines[23] {1,3,0,3,1} and lines[24] {1,0,3,0,1} swap 0 and 3 in the middle while both
		// keep value 1 at each end.
		setLine(23, new global::System.Collections.Generic.List<int> { 1, 3, 0, 3, 1 });
		setLine(24, new global::System.Collections.Generic.List<int> { 1, 0, 3, 0, 1 });
	}

	/// <summary>
	/// Builds 80 six-entry lines with values 0 to 3, so each inner array holds six points with x
	/// from 0 to 5.
	/// </summary>
	private void buildLinesFor6x4Machine()
	{
		lines = new Vector2[80][];
		// The first four calls are the constant lines in the order 1, 2, 0, 3, the same order the
		// 4x5 builder uses.
		setLine(0, new global::System.Collections.Generic.List<int> { 1, 1, 1, 1, 1, 1 });
		setLine(1, new global::System.Collections.Generic.List<int> { 2, 2, 2, 2, 2, 2 });
		setLine(2, new global::System.Collections.Generic.List<int> { 0, 0, 0, 0, 0, 0 });
		setLine(3, new global::System.Collections.Generic.List<int> { 3, 3, 3, 3, 3, 3 });
		// With six entries, the peak of lines[4] {0,1,2,2,1,0} spans two positions (2 and 3); its
		// 3 - v mirror is lines[5] {3,2,1,1,2,3}.
		setLine(4, new global::System.Collections.Generic.List<int> { 0, 1, 2, 2, 1, 0 });
		setLine(5, new global::System.Collections.Generic.List<int> { 3, 2, 1, 1, 2, 3 });
		setLine(6, new global::System.Collections.Generic.List<int> { 1, 2, 3, 3, 2, 1 });
		setLine(7, new global::System.Collections.Generic.List<int> { 2, 1, 0, 0, 1, 2 });
		setLine(8, new global::System.Collections.Generic.List<int> { 0, 1, 0, 0, 1, 0 });
		setLine(9, new global::System.Collections.Generic.List<int> { 3, 2, 3, 3, 2, 3 });
		setLine(10, new global::System.Collections.Generic.List<int> { 1, 0, 1, 1, 0, 1 });
		setLine(11, new global::System.Collections.Generic.List<int> { 2, 3, 2, 2, 3, 2 });
		setLine(12, new global::System.Collections.Generic.List<int> { 1, 2, 1, 1, 2, 1 });
		setLine(13, new global::System.Collections.Generic.List<int> { 2, 1, 2, 2, 1, 2 });
		setLine(14, new global::System.Collections.Generic.List<int> { 0, 0, 1, 1, 0, 0 });
		setLine(15, new global::System.Collections.Generic.List<int> { 3, 3, 2, 2, 3, 3 });
		setLine(16, new global::System.Collections.Generic.List<int> { 1, 1, 2, 2, 1, 1 });
		setLine(17, new global::System.Collections.Generic.List<int> { 2, 2, 1, 1, 2, 2 });
		setLine(18, new global::System.Collections.Generic.List<int> { 2, 2, 3, 3, 2, 2 });
		setLine(19, new global::System.Collections.Generic.List<int> { 1, 1, 0, 0, 1, 1 });
		setLine(20, new global::System.Collections.Generic.List<int> { 1, 2, 2, 2, 2, 1 });
		setLine(21, new global::System.Collections.Generic.List<int> { 2, 1, 1, 1, 1, 2 });
		setLine(22, new global::System.Collections.Generic.List<int> { 1, 0, 0, 0, 0, 1 });
		setLine(23, new global::System.Collections.Generic.List<int> { 2, 3, 3, 3, 3, 2 });
		setLine(24, new global::System.Collections.Generic.List<int> { 3, 2, 2, 2, 2, 3 });
		setLine(25, new global::System.Collections.Generic.List<int> { 0, 1, 1, 1, 1, 0 });
		setLine(26, new global::System.Collections.Generic.List<int> { 2, 0, 0, 0, 0, 2 });
		setLine(27, new global::System.Collections.Generic.List<int> { 1, 3, 3, 3, 3, 1 });
		setLine(28, new global::System.Collections.Generic.List<int> { 3, 1, 1, 1, 1, 3 });
		setLine(29, new global::System.Collections.Generic.List<int> { 0, 2, 2, 2, 2, 0 });
		setLine(30, new global::System.Collections.Generic.List<int> { 2, 2, 0, 0, 2, 2 });
		setLine(31, new global::System.Collections.Generic.List<int> { 1, 1, 3, 3, 1, 1 });
		setLine(32, new global::System.Collections.Generic.List<int> { 0, 0, 2, 2, 0, 0 });
		setLine(33, new global::System.Collections.Generic.List<int> { 3, 3, 1, 1, 3, 3 });
		setLine(34, new global::System.Collections.Generic.List<int> { 3, 3, 0, 0, 3, 3 });
		setLine(35, new global::System.Collections.Generic.List<int> { 0, 0, 3, 3, 0, 0 });
		// lines[36] to lines[47] each move in one direction only; for example, {3,2,1,0,0,0}
		// descends over four positions and then stays at 0.
		setLine(36, new global::System.Collections.Generic.List<int> { 3, 2, 1, 0, 0, 0 });
		setLine(37, new global::System.Collections.Generic.List<int> { 0, 1, 2, 3, 3, 3 });
		setLine(38, new global::System.Collections.Generic.List<int> { 0, 0, 0, 1, 2, 3 });
		setLine(39, new global::System.Collections.Generic.List<int> { 3, 3, 3, 2, 1, 0 });
		setLine(40, new global::System.Collections.Generic.List<int> { 2, 1, 0, 0, 0, 0 });
		setLine(41, new global::System.Collections.Generic.List<int> { 1, 2, 3, 3, 3, 3 });
		setLine(42, new global::System.Collections.Generic.List<int> { 0, 0, 0, 0, 1, 2 });
		setLine(43, new global::System.Collections.Generic.List<int> { 3, 3, 3, 3, 2, 1 });
		setLine(44, new global::System.Collections.Generic.List<int> { 3, 2, 1, 1, 1, 1 });
		setLine(45, new global::System.Collections.Generic.List<int> { 0, 1, 2, 2, 2, 2 });
		setLine(46, new global::System.Collections.Generic.List<int> { 1, 1, 1, 1, 2, 3 });
		setLine(47, new global::System.Collections.Generic.List<int> { 2, 2, 2, 2, 1, 0 });
		setLine(48, new global::System.Collections.Generic.List<int> { 1, 3, 0, 0, 3, 1 });
		setLine(49, new global::System.Collections.Generic.List<int> { 2, 0, 3, 3, 0, 2 });
		setLine(50, new global::System.Collections.Generic.List<int> { 0, 3, 0, 0, 3, 0 });
		setLine(51, new global::System.Collections.Generic.List<int> { 3, 0, 3, 3, 0, 3 });
		// lines[52] to lines[63] alternate between two values at every step, for example
		// {0,1,0,1,0,1}.
		setLine(52, new global::System.Collections.Generic.List<int> { 0, 1, 0, 1, 0, 1 });
		setLine(53, new global::System.Collections.Generic.List<int> { 3, 2, 3, 2, 3, 2 });
		setLine(54, new global::System.Collections.Generic.List<int> { 1, 2, 1, 2, 1, 2 });
		setLine(55, new global::System.Collections.Generic.List<int> { 2, 1, 2, 1, 2, 1 });
		setLine(56, new global::System.Collections.Generic.List<int> { 2, 3, 2, 3, 2, 3 });
		setLine(57, new global::System.Collections.Generic.List<int> { 1, 0, 1, 0, 1, 0 });
		setLine(58, new global::System.Collections.Generic.List<int> { 0, 2, 0, 2, 0, 2 });
		setLine(59, new global::System.Collections.Generic.List<int> { 3, 1, 3, 1, 3, 1 });
		setLine(60, new global::System.Collections.Generic.List<int> { 1, 3, 1, 3, 1, 3 });
		setLine(61, new global::System.Collections.Generic.List<int> { 2, 0, 2, 0, 2, 0 });
		setLine(62, new global::System.Collections.Generic.List<int> { 0, 3, 0, 3, 0, 3 });
		setLine(63, new global::System.Collections.Generic.List<int> { 3, 0, 3, 0, 3, 0 });
		setLine(64, new global::System.Collections.Generic.List<int> { 0, 1, 2, 3, 2, 1 });
		setLine(65, new global::System.Collections.Generic.List<int> { 3, 2, 1, 0, 1, 2 });
		setLine(66, new global::System.Collections.Generic.List<int> { 1, 2, 3, 2, 1, 0 });
		setLine(67, new global::System.Collections.Generic.List<int> { 2, 1, 0, 1, 2, 3 });
		setLine(68, new global::System.Collections.Generic.List<int> { 0, 1, 0, 1, 2, 3 });
		setLine(69, new global::System.Collections.Generic.List<int> { 3, 2, 3, 2, 1, 0 });
		setLine(70, new global::System.Collections.Generic.List<int> { 1, 2, 1, 0, 1, 2 });
		setLine(71, new global::System.Collections.Generic.List<int> { 2, 1, 2, 3, 2, 1 });
		setLine(72, new global::System.Collections.Generic.List<int> { 0, 3, 3, 3, 3, 0 });
		setLine(73, new global::System.Collections.Generic.List<int> { 3, 0, 0, 0, 0, 1 });
		setLine(74, new global::System.Collections.Generic.List<int> { 2, 3, 0, 0, 3, 2 });
		setLine(75, new global::System.Collections.Generic.List<int> { 1, 0, 3, 3, 0, 1 });
		setLine(76, new global::System.Collections.Generic.List<int> { 0, 2, 3, 3, 2, 0 });
		setLine(77, new global::System.Collections.Generic.List<int> { 3, 1, 0, 0, 1, 3 });
		setLine(78, new global::System.Collections.Generic.List<int> { 1, 3, 0, 3, 0, 2 });
		// lines[79] is the last of 80 slots, so colors 80 to 99 have no matching line index in
		// this table.
		setLine(79, new global::System.Collections.Generic.List<int> { 2, 0, 3, 0, 3, 1 });
	}

	/// <summary>
	/// Builds 100 six-entry lines in which the first three entries use 0 to 2 and the last three
	/// use 0 to 6.
	/// </summary>
	private void buildLinesFor3x3x3x7x7x7Machine()
	{
		lines = new Vector2[100][];
		setLine(0, new global::System.Collections.Generic.List<int> { 0, 0, 0, 0, 0, 0 });
		// lines[1] {2,2,2,6,6,6} sits at the maximum of each part, while lines[81] {2,2,2,2,2,2}
		// keeps 2 across all six and so is a different line.
		setLine(1, new global::System.Collections.Generic.List<int> { 2, 2, 2, 6, 6, 6 });
		setLine(2, new global::System.Collections.Generic.List<int> { 1, 1, 1, 1, 1, 1 });
		setLine(3, new global::System.Collections.Generic.List<int> { 0, 1, 0, 1, 0, 1 });
		// lines[4] {2,1,2,5,6,5} becomes (0,2), (1,1), (2,2), (3,5), (4,6), (5,5); the y jump
		// between x = 2 and x = 3 is where the value range widens.
		setLine(4, new global::System.Collections.Generic.List<int> { 2, 1, 2, 5, 6, 5 });
		setLine(5, new global::System.Collections.Generic.List<int> { 0, 2, 1, 2, 1, 0 });
		setLine(6, new global::System.Collections.Generic.List<int> { 0, 2, 2, 6, 4, 4 });
		setLine(7, new global::System.Collections.Generic.List<int> { 0, 1, 2, 6, 6, 6 });
		setLine(8, new global::System.Collections.Generic.List<int> { 2, 1, 0, 0, 0, 0 });
		setLine(9, new global::System.Collections.Generic.List<int> { 1, 0, 1, 2, 3, 2 });
		setLine(10, new global::System.Collections.Generic.List<int> { 1, 2, 1, 4, 3, 4 });
		setLine(11, new global::System.Collections.Generic.List<int> { 2, 0, 2, 0, 2, 0 });
		setLine(12, new global::System.Collections.Generic.List<int> { 0, 2, 0, 6, 4, 6 });
		setLine(13, new global::System.Collections.Generic.List<int> { 0, 0, 1, 4, 5, 6 });
		setLine(14, new global::System.Collections.Generic.List<int> { 2, 2, 1, 2, 1, 0 });
		setLine(15, new global::System.Collections.Generic.List<int> { 1, 1, 0, 0, 0, 0 });
		setLine(16, new global::System.Collections.Generic.List<int> { 1, 1, 2, 6, 6, 6 });
		setLine(17, new global::System.Collections.Generic.List<int> { 0, 1, 1, 3, 3, 2 });
		setLine(18, new global::System.Collections.Generic.List<int> { 2, 1, 1, 3, 3, 4 });
		setLine(19, new global::System.Collections.Generic.List<int> { 1, 2, 2, 5, 6, 6 });
		// lines[20] {0,0,0,1,1,1}, lines[40] {0,0,0,2,2,2}, lines[60] {0,0,0,3,3,3} and lines[80]
		// {0,0,0,4,4,4} keep the first part at 0 and raise the second part by one each time.
		setLine(20, new global::System.Collections.Generic.List<int> { 0, 0, 0, 1, 1, 1 });
		setLine(21, new global::System.Collections.Generic.List<int> { 2, 2, 2, 5, 5, 5 });
		setLine(22, new global::System.Collections.Generic.List<int> { 1, 1, 1, 2, 2, 2 });
		setLine(23, new global::System.Collections.Generic.List<int> { 0, 1, 0, 3, 4, 5 });
		setLine(24, new global::System.Collections.Generic.List<int> { 2, 1, 2, 3, 2, 1 });
		setLine(25, new global::System.Collections.Generic.List<int> { 2, 0, 1, 4, 5, 6 });
		setLine(26, new global::System.Collections.Generic.List<int> { 2, 0, 0, 0, 2, 2 });
		setLine(27, new global::System.Collections.Generic.List<int> { 0, 1, 2, 5, 6, 6 });
		setLine(28, new global::System.Collections.Generic.List<int> { 2, 1, 0, 1, 0, 0 });
		setLine(29, new global::System.Collections.Generic.List<int> { 1, 0, 1, 2, 1, 0 });
		setLine(30, new global::System.Collections.Generic.List<int> { 1, 2, 1, 4, 5, 6 });
		setLine(31, new global::System.Collections.Generic.List<int> { 2, 2, 0, 2, 0, 0 });
		setLine(32, new global::System.Collections.Generic.List<int> { 0, 0, 2, 4, 6, 6 });
		setLine(33, new global::System.Collections.Generic.List<int> { 0, 0, 1, 2, 1, 0 });
		setLine(34, new global::System.Collections.Generic.List<int> { 2, 2, 1, 4, 5, 6 });
		setLine(35, new global::System.Collections.Generic.List<int> { 1, 1, 0, 2, 1, 1 });
		setLine(36, new global::System.Collections.Generic.List<int> { 1, 1, 2, 4, 5, 5 });
		setLine(37, new global::System.Collections.Generic.List<int> { 0, 1, 1, 4, 4, 5 });
		setLine(38, new global::System.Collections.Generic.List<int> { 2, 1, 1, 2, 2, 1 });
		setLine(39, new global::System.Collections.Generic.List<int> { 1, 2, 2, 3, 4, 4 });
		setLine(40, new global::System.Collections.Generic.List<int> { 0, 0, 0, 2, 2, 2 });
		setLine(41, new global::System.Collections.Generic.List<int> { 2, 2, 2, 4, 4, 4 });
		setLine(42, new global::System.Collections.Generic.List<int> { 1, 1, 1, 3, 3, 3 });
		setLine(43, new global::System.Collections.Generic.List<int> { 0, 1, 0, 3, 2, 3 });
		setLine(44, new global::System.Collections.Generic.List<int> { 2, 1, 2, 3, 4, 3 });
		setLine(45, new global::System.Collections.Generic.List<int> { 2, 0, 1, 2, 1, 2 });
		setLine(46, new global::System.Collections.Generic.List<int> { 1, 2, 0, 1, 0, 1 });
		setLine(47, new global::System.Collections.Generic.List<int> { 0, 1, 2, 6, 5, 4 });
		setLine(48, new global::System.Collections.Generic.List<int> { 2, 1, 0, 0, 1, 2 });
		setLine(49, new global::System.Collections.Generic.List<int> { 1, 0, 1, 4, 5, 6 });
		setLine(50, new global::System.Collections.Generic.List<int> { 1, 2, 1, 2, 1, 0 });
		setLine(51, new global::System.Collections.Generic.List<int> { 1, 2, 0, 2, 4, 3 });
		setLine(52, new global::System.Collections.Generic.List<int> { 1, 0, 2, 4, 2, 3 });
		setLine(53, new global::System.Collections.Generic.List<int> { 0, 0, 1, 3, 3, 3 });
		setLine(54, new global::System.Collections.Generic.List<int> { 2, 2, 1, 3, 3, 3 });
		setLine(55, new global::System.Collections.Generic.List<int> { 1, 1, 0, 2, 3, 3 });
		setLine(56, new global::System.Collections.Generic.List<int> { 1, 1, 2, 4, 3, 3 });
		setLine(57, new global::System.Collections.Generic.List<int> { 0, 1, 1, 2, 2, 3 });
		setLine(58, new global::System.Collections.Generic.List<int> { 2, 1, 1, 4, 4, 3 });
		setLine(59, new global::System.Collections.Generic.List<int> { 1, 0, 0, 3, 2, 2 });
		setLine(60, new global::System.Collections.Generic.List<int> { 0, 0, 0, 3, 3, 3 });
		setLine(61, new global::System.Collections.Generic.List<int> { 2, 2, 2, 3, 3, 3 });
		setLine(62, new global::System.Collections.Generic.List<int> { 1, 1, 1, 4, 4, 4 });
		setLine(63, new global::System.Collections.Generic.List<int> { 0, 1, 0, 1, 2, 1 });
		setLine(64, new global::System.Collections.Generic.List<int> { 2, 1, 2, 5, 4, 5 });
		setLine(65, new global::System.Collections.Generic.List<int> { 0, 2, 1, 4, 5, 4 });
		setLine(66, new global::System.Collections.Generic.List<int> { 1, 0, 2, 5, 6, 5 });
		setLine(67, new global::System.Collections.Generic.List<int> { 0, 1, 2, 5, 4, 3 });
		setLine(68, new global::System.Collections.Generic.List<int> { 2, 1, 0, 1, 2, 3 });
		setLine(69, new global::System.Collections.Generic.List<int> { 1, 0, 1, 4, 3, 4 });
		setLine(70, new global::System.Collections.Generic.List<int> { 1, 2, 1, 2, 1, 2 });
		setLine(71, new global::System.Collections.Generic.List<int> { 2, 0, 2, 2, 4, 2 });
		setLine(72, new global::System.Collections.Generic.List<int> { 0, 2, 0, 4, 2, 4 });
		setLine(73, new global::System.Collections.Generic.List<int> { 0, 0, 1, 3, 4, 4 });
		setLine(74, new global::System.Collections.Generic.List<int> { 2, 2, 1, 3, 2, 2 });
		setLine(75, new global::System.Collections.Generic.List<int> { 1, 1, 0, 3, 4, 5 });
		setLine(76, new global::System.Collections.Generic.List<int> { 1, 1, 2, 3, 2, 1 });
		setLine(77, new global::System.Collections.Generic.List<int> { 0, 1, 1, 4, 5, 6 });
		setLine(78, new global::System.Collections.Generic.List<int> { 2, 1, 1, 2, 1, 0 });
		setLine(79, new global::System.Collections.Generic.List<int> { 1, 0, 0, 1, 0, 0 });
		setLine(80, new global::System.Collections.Generic.List<int> { 0, 0, 0, 4, 4, 4 });
		setLine(81, new global::System.Collections.Generic.List<int> { 2, 2, 2, 2, 2, 2 });
		setLine(82, new global::System.Collections.Generic.List<int> { 1, 1, 1, 5, 5, 5 });
		setLine(83, new global::System.Collections.Generic.List<int> { 0, 1, 0, 3, 4, 3 });
		setLine(84, new global::System.Collections.Generic.List<int> { 2, 1, 2, 4, 3, 4 });
		setLine(85, new global::System.Collections.Generic.List<int> { 0, 2, 2, 4, 4, 2 });
		setLine(86, new global::System.Collections.Generic.List<int> { 2, 0, 0, 2, 2, 4 });
		setLine(87, new global::System.Collections.Generic.List<int> { 0, 1, 2, 3, 2, 1 });
		setLine(88, new global::System.Collections.Generic.List<int> { 2, 1, 0, 3, 4, 5 });
		setLine(89, new global::System.Collections.Generic.List<int> { 1, 0, 1, 3, 2, 3 });
		setLine(90, new global::System.Collections.Generic.List<int> { 1, 2, 1, 3, 4, 3 });
		setLine(91, new global::System.Collections.Generic.List<int> { 2, 2, 0, 2, 4, 4 });
		setLine(92, new global::System.Collections.Generic.List<int> { 0, 0, 2, 4, 2, 2 });
		setLine(93, new global::System.Collections.Generic.List<int> { 0, 0, 2, 3, 2, 1 });
		setLine(94, new global::System.Collections.Generic.List<int> { 2, 2, 0, 3, 4, 5 });
		setLine(95, new global::System.Collections.Generic.List<int> { 1, 1, 0, 1, 0, 0 });
		setLine(96, new global::System.Collections.Generic.List<int> { 1, 1, 2, 5, 6, 6 });
		setLine(97, new global::System.Collections.Generic.List<int> { 0, 1, 1, 2, 1, 0 });
		setLine(98, new global::System.Collections.Generic.List<int> { 2, 1, 1, 4, 5, 6 });
		// lines[99] {0,2,0,6,0,6} swings between 0 and 6 in its last three entries, the widest
		// step that range allows.
		setLine(99, new global::System.Collections.Generic.List<int> { 0, 2, 0, 6, 0, 6 });
	}

	/// <summary>
	/// Builds 40 five-entry lines whose outer entries at positions 0 and 4 take only 0 or 1 and
	/// whose middle three take 0 to 3.
	/// </summary>
	private void buildLinesFor2x4x4x4x2Machine()
	{
		lines = new Vector2[40][];
		// lines[0] here is value 0 throughout, unlike the 3x5, 4x5 and 3x4x4x4x3 tables, whose
		// lines[0] is value 1. lines[0] to lines[23] all read the same backwards.
		setLine(0, new global::System.Collections.Generic.List<int> { 0, 0, 0, 0, 0 });
		setLine(1, new global::System.Collections.Generic.List<int> { 0, 1, 1, 1, 0 });
		setLine(2, new global::System.Collections.Generic.List<int> { 1, 2, 2, 2, 1 });
		setLine(3, new global::System.Collections.Generic.List<int> { 1, 3, 3, 3, 1 });
		setLine(4, new global::System.Collections.Generic.List<int> { 0, 0, 1, 0, 0 });
		setLine(5, new global::System.Collections.Generic.List<int> { 0, 3, 2, 3, 0 });
		setLine(6, new global::System.Collections.Generic.List<int> { 0, 1, 0, 1, 0 });
		setLine(7, new global::System.Collections.Generic.List<int> { 0, 2, 3, 2, 0 });
		setLine(8, new global::System.Collections.Generic.List<int> { 0, 1, 2, 1, 0 });
		setLine(9, new global::System.Collections.Generic.List<int> { 1, 2, 1, 2, 1 });
		setLine(10, new global::System.Collections.Generic.List<int> { 1, 0, 0, 0, 1 });
		setLine(11, new global::System.Collections.Generic.List<int> { 0, 3, 3, 3, 0 });
		setLine(12, new global::System.Collections.Generic.List<int> { 1, 1, 1, 1, 1 });
		setLine(13, new global::System.Collections.Generic.List<int> { 1, 2, 3, 2, 1 });
		setLine(14, new global::System.Collections.Generic.List<int> { 1, 1, 2, 1, 1 });
		setLine(15, new global::System.Collections.Generic.List<int> { 0, 2, 1, 2, 0 });
		setLine(16, new global::System.Collections.Generic.List<int> { 0, 0, 2, 0, 0 });
		setLine(17, new global::System.Collections.Generic.List<int> { 1, 3, 2, 3, 1 });
		setLine(18, new global::System.Collections.Generic.List<int> { 0, 1, 3, 1, 0 });
		setLine(19, new global::System.Collections.Generic.List<int> { 1, 2, 0, 2, 1 });
		setLine(20, new global::System.Collections.Generic.List<int> { 0, 0, 3, 0, 0 });
		setLine(21, new global::System.Collections.Generic.List<int> { 1, 1, 3, 1, 1 });
		setLine(22, new global::System.Collections.Generic.List<int> { 1, 0, 2, 0, 1 });
		setLine(23, new global::System.Collections.Generic.List<int> { 1, 3, 1, 3, 1 });
		setLine(24, new global::System.Collections.Generic.List<int> { 0, 2, 3, 1, 0 });
		setLine(25, new global::System.Collections.Generic.List<int> { 1, 2, 0, 3, 1 });
		setLine(26, new global::System.Collections.Generic.List<int> { 1, 3, 2, 0, 1 });
		setLine(27, new global::System.Collections.Generic.List<int> { 0, 2, 1, 3, 0 });
		setLine(28, new global::System.Collections.Generic.List<int> { 0, 2, 3, 3, 0 });
		setLine(29, new global::System.Collections.Generic.List<int> { 1, 3, 3, 1, 0 });
		// lines[30] {0,0,0,3,1} places its highest value near the end; from lines[24] on, no list
		// in this table reads the same backwards.
		setLine(30, new global::System.Collections.Generic.List<int> { 0, 0, 0, 3, 1 });
		setLine(31, new global::System.Collections.Generic.List<int> { 0, 3, 3, 0, 0 });
		setLine(32, new global::System.Collections.Generic.List<int> { 1, 2, 2, 0, 0 });
		setLine(33, new global::System.Collections.Generic.List<int> { 0, 1, 1, 3, 0 });
		setLine(34, new global::System.Collections.Generic.List<int> { 0, 1, 1, 0, 1 });
		setLine(35, new global::System.Collections.Generic.List<int> { 1, 2, 0, 0, 1 });
		setLine(36, new global::System.Collections.Generic.List<int> { 1, 1, 3, 1, 0 });
		setLine(37, new global::System.Collections.Generic.List<int> { 0, 2, 3, 3, 1 });
		setLine(38, new global::System.Collections.Generic.List<int> { 0, 0, 3, 3, 0 });
		setLine(39, new global::System.Collections.Generic.List<int> { 1, 3, 1, 3, 0 });
	}

	/// <summary>
	/// Builds 50 five-entry lines with values 0 to 5.
	/// </summary>
	private void buildLinesFor6x5Machine()
	{
		lines = new Vector2[50][];
		// lines[0] to lines[24] repeat the 4x5 table's first 25 lists, except lines[12] and
		// lines[17], which use values 4 and 5.
		setLine(0, new global::System.Collections.Generic.List<int> { 1, 1, 1, 1, 1 });
		setLine(1, new global::System.Collections.Generic.List<int> { 2, 2, 2, 2, 2 });
		setLine(2, new global::System.Collections.Generic.List<int> { 0, 0, 0, 0, 0 });
		setLine(3, new global::System.Collections.Generic.List<int> { 3, 3, 3, 3, 3 });
		setLine(4, new global::System.Collections.Generic.List<int> { 1, 2, 3, 2, 1 });
		setLine(5, new global::System.Collections.Generic.List<int> { 2, 1, 0, 1, 2 });
		setLine(6, new global::System.Collections.Generic.List<int> { 0, 0, 1, 2, 3 });
		setLine(7, new global::System.Collections.Generic.List<int> { 3, 3, 2, 1, 0 });
		setLine(8, new global::System.Collections.Generic.List<int> { 1, 0, 0, 0, 1 });
		setLine(9, new global::System.Collections.Generic.List<int> { 2, 3, 3, 3, 2 });
		setLine(10, new global::System.Collections.Generic.List<int> { 0, 1, 2, 3, 3 });
		setLine(11, new global::System.Collections.Generic.List<int> { 3, 2, 1, 0, 0 });
		// lines[12] {3,3,4,4,5} is one of the two early lists that differ from the 4x5 table,
		// which has {1,0,1,2,1} at this index.
		setLine(12, new global::System.Collections.Generic.List<int> { 3, 3, 4, 4, 5 });
		setLine(13, new global::System.Collections.Generic.List<int> { 2, 3, 2, 1, 3 });
		setLine(14, new global::System.Collections.Generic.List<int> { 0, 1, 0, 1, 0 });
		setLine(15, new global::System.Collections.Generic.List<int> { 3, 2, 3, 2, 3 });
		setLine(16, new global::System.Collections.Generic.List<int> { 1, 2, 1, 0, 1 });
		setLine(17, new global::System.Collections.Generic.List<int> { 4, 4, 5, 4, 4 });
		setLine(18, new global::System.Collections.Generic.List<int> { 0, 1, 1, 1, 0 });
		setLine(19, new global::System.Collections.Generic.List<int> { 3, 2, 2, 2, 3 });
		setLine(20, new global::System.Collections.Generic.List<int> { 1, 1, 2, 3, 3 });
		setLine(21, new global::System.Collections.Generic.List<int> { 2, 2, 1, 0, 0 });
		setLine(22, new global::System.Collections.Generic.List<int> { 1, 1, 0, 1, 1 });
		setLine(23, new global::System.Collections.Generic.List<int> { 2, 2, 3, 2, 2 });
		setLine(24, new global::System.Collections.Generic.List<int> { 1, 2, 2, 2, 3 });
		// Every list from lines[25] on contains at least one value of 4 or 5, starting with the
		// constant line at 4.
		setLine(25, new global::System.Collections.Generic.List<int> { 4, 4, 4, 4, 4 });
		setLine(26, new global::System.Collections.Generic.List<int> { 2, 3, 4, 3, 2 });
		setLine(27, new global::System.Collections.Generic.List<int> { 1, 1, 2, 3, 4 });
		setLine(28, new global::System.Collections.Generic.List<int> { 4, 4, 3, 2, 1 });
		setLine(29, new global::System.Collections.Generic.List<int> { 3, 4, 4, 4, 3 });
		setLine(30, new global::System.Collections.Generic.List<int> { 1, 2, 3, 4, 4 });
		setLine(31, new global::System.Collections.Generic.List<int> { 4, 3, 2, 1, 1 });
		setLine(32, new global::System.Collections.Generic.List<int> { 3, 4, 3, 2, 4 });
		setLine(33, new global::System.Collections.Generic.List<int> { 4, 3, 4, 3, 4 });
		setLine(34, new global::System.Collections.Generic.List<int> { 3, 4, 4, 4, 5 });
		setLine(35, new global::System.Collections.Generic.List<int> { 4, 3, 3, 3, 4 });
		setLine(36, new global::System.Collections.Generic.List<int> { 2, 2, 3, 4, 4 });
		setLine(37, new global::System.Collections.Generic.List<int> { 3, 3, 4, 3, 3 });
		setLine(38, new global::System.Collections.Generic.List<int> { 2, 3, 3, 3, 4 });
		// lines[39] {5,5,5,5,5} is the constant line at the top of this table's 0 to 5 range.
		setLine(39, new global::System.Collections.Generic.List<int> { 5, 5, 5, 5, 5 });
		setLine(40, new global::System.Collections.Generic.List<int> { 3, 4, 5, 4, 3 });
		setLine(41, new global::System.Collections.Generic.List<int> { 2, 2, 3, 4, 5 });
		setLine(42, new global::System.Collections.Generic.List<int> { 5, 5, 4, 3, 2 });
		setLine(43, new global::System.Collections.Generic.List<int> { 4, 5, 5, 5, 4 });
		setLine(44, new global::System.Collections.Generic.List<int> { 2, 3, 4, 5, 5 });
		setLine(45, new global::System.Collections.Generic.List<int> { 5, 4, 3, 2, 2 });
		setLine(46, new global::System.Collections.Generic.List<int> { 4, 5, 4, 3, 5 });
		setLine(47, new global::System.Collections.Generic.List<int> { 5, 4, 5, 4, 5 });
		setLine(48, new global::System.Collections.Generic.List<int> { 4, 3, 4, 5, 4 });
		setLine(49, new global::System.Collections.Generic.List<int> { 5, 4, 4, 4, 5 });
	}

	/// <summary>
	/// Builds 50 five-entry lines with values 0 to 4.
	/// </summary>
	private void buildLinesFor5x5Machine()
	{
		lines = new Vector2[50][];
		// lines[0] is constant at 2, the middle of 0 to 4; the constant lines at 3, 4, 0 and 1
		// follow as lines[1], lines[4], lines[7] and lines[25].
		setLine(0, new global::System.Collections.Generic.List<int> { 2, 2, 2, 2, 2 });
		setLine(1, new global::System.Collections.Generic.List<int> { 3, 3, 3, 3, 3 });
		setLine(2, new global::System.Collections.Generic.List<int> { 0, 0, 1, 0, 0 });
		setLine(3, new global::System.Collections.Generic.List<int> { 1, 1, 0, 1, 1 });
		setLine(4, new global::System.Collections.Generic.List<int> { 4, 4, 4, 4, 4 });
		setLine(5, new global::System.Collections.Generic.List<int> { 1, 2, 2, 2, 1 });
		setLine(6, new global::System.Collections.Generic.List<int> { 3, 3, 4, 3, 3 });
		setLine(7, new global::System.Collections.Generic.List<int> { 0, 0, 0, 0, 0 });
		setLine(8, new global::System.Collections.Generic.List<int> { 2, 1, 1, 1, 2 });
		setLine(9, new global::System.Collections.Generic.List<int> { 4, 4, 3, 4, 4 });
		setLine(10, new global::System.Collections.Generic.List<int> { 0, 1, 0, 1, 0 });
		setLine(11, new global::System.Collections.Generic.List<int> { 2, 2, 3, 2, 2 });
		setLine(12, new global::System.Collections.Generic.List<int> { 1, 0, 1, 0, 1 });
		setLine(13, new global::System.Collections.Generic.List<int> { 3, 3, 2, 3, 3 });
		// lines[14] {4,4,0,4,4} jumps across the whole 0 to 4 span at the centre, and lines[28]
		// {0,0,4,0,0} does the reverse.
		setLine(14, new global::System.Collections.Generic.List<int> { 4, 4, 0, 4, 4 });
		setLine(15, new global::System.Collections.Generic.List<int> { 2, 3, 4, 3, 2 });
		setLine(16, new global::System.Collections.Generic.List<int> { 3, 2, 2, 2, 3 });
		setLine(17, new global::System.Collections.Generic.List<int> { 0, 1, 1, 1, 0 });
		setLine(18, new global::System.Collections.Generic.List<int> { 1, 0, 4, 0, 1 });
		setLine(19, new global::System.Collections.Generic.List<int> { 4, 4, 1, 4, 4 });
		setLine(20, new global::System.Collections.Generic.List<int> { 3, 4, 4, 4, 3 });
		setLine(21, new global::System.Collections.Generic.List<int> { 0, 1, 2, 1, 0 });
		setLine(22, new global::System.Collections.Generic.List<int> { 1, 0, 0, 0, 1 });
		setLine(23, new global::System.Collections.Generic.List<int> { 2, 3, 3, 3, 2 });
		setLine(24, new global::System.Collections.Generic.List<int> { 4, 2, 4, 2, 4 });
		setLine(25, new global::System.Collections.Generic.List<int> { 1, 1, 1, 1, 1 });
		setLine(26, new global::System.Collections.Generic.List<int> { 2, 3, 2, 3, 2 });
		setLine(27, new global::System.Collections.Generic.List<int> { 3, 2, 3, 2, 3 });
		setLine(28, new global::System.Collections.Generic.List<int> { 0, 0, 4, 0, 0 });
		setLine(29, new global::System.Collections.Generic.List<int> { 4, 4, 2, 4, 4 });
		setLine(30, new global::System.Collections.Generic.List<int> { 2, 1, 0, 1, 2 });
		setLine(31, new global::System.Collections.Generic.List<int> { 1, 2, 1, 2, 1 });
		setLine(32, new global::System.Collections.Generic.List<int> { 3, 4, 3, 4, 3 });
		setLine(33, new global::System.Collections.Generic.List<int> { 4, 3, 4, 3, 4 });
		setLine(34, new global::System.Collections.Generic.List<int> { 0, 0, 2, 0, 0 });
		setLine(35, new global::System.Collections.Generic.List<int> { 1, 2, 0, 2, 1 });
		setLine(36, new global::System.Collections.Generic.List<int> { 4, 3, 3, 3, 4 });
		setLine(37, new global::System.Collections.Generic.List<int> { 0, 1, 4, 1, 0 });
		setLine(38, new global::System.Collections.Generic.List<int> { 2, 0, 0, 0, 2 });
		setLine(39, new global::System.Collections.Generic.List<int> { 3, 4, 0, 4, 3 });
		setLine(40, new global::System.Collections.Generic.List<int> { 1, 1, 2, 1, 1 });
		setLine(41, new global::System.Collections.Generic.List<int> { 2, 2, 1, 2, 2 });
		setLine(42, new global::System.Collections.Generic.List<int> { 0, 0, 3, 0, 0 });
		setLine(43, new global::System.Collections.Generic.List<int> { 3, 3, 0, 3, 3 });
		setLine(44, new global::System.Collections.Generic.List<int> { 3, 4, 4, 4, 4 });
		setLine(45, new global::System.Collections.Generic.List<int> { 4, 3, 2, 3, 4 });
		setLine(46, new global::System.Collections.Generic.List<int> { 1, 2, 3, 2, 1 });
		setLine(47, new global::System.Collections.Generic.List<int> { 0, 4, 4, 4, 0 });
		setLine(48, new global::System.Collections.Generic.List<int> { 2, 0, 4, 0, 2 });
		// lines[49] {4,1,0,1,3} ends the 50 slots; the calls above fill indexes 0 to 49 in order,
		// so none is left null.
		setLine(49, new global::System.Collections.Generic.List<int> { 4, 1, 0, 1, 3 });
	}

	/// <summary>
	/// Turns one list of values into the points of one line: for reelIndexes {0,1,2,1,0} it stores
	/// (0,0), (1,1), (2,2), (3,1), (4,0). It replaces whatever lines[lineNumber] held, so calling
	/// it twice with the same number keeps only the last list.
	/// </summary>
	private void setLine(int lineNumber, global::System.Collections.Generic.List<int> reelIndexes)
	{
		// Requires lines to be allocated already and lineNumber to lie within 0 to lines.Length -
		// 1, otherwise the indexing throws; a null list throws on Count, and an empty list stores
		// a zero-length array.
		lines[lineNumber] = new Vector2[reelIndexes.Count];
		for (int i = 0; i < reelIndexes.Count; i++)
		{
			// x comes from the loop counter rather than from the list, so the points are in
			// increasing x order from 0 and a list cannot skip or reorder positions; each int
			// converts to float for Vector2.
			lines[lineNumber][i] = new Vector2(i, reelIndexes[i]);
		}
	}

	/// <summary>
	/// Converts channel values from 0 to 255 into Unity's 0 to 1 floats, with alpha fixed at 1; for
	/// example, (255, 150, 0) gives r = 1, g ≈ 0.588, b = 0. Inputs are not clamped here, so 510
	/// would give 2.
	/// </summary>
	private Color setColor(int r, int g, int b)
	{
		// Dividing by the float literal 255f keeps the result fractional, and Convert.ToSingle on
		// a value that is already float returns it unchanged; the object initializer starts from
		// the default Color and then sets all four fields.
		return new Color
		{
			r = global::System.Convert.ToSingle(r / 255f),
			g = global::System.Convert.ToSingle(g / 255f),
			b = global::System.Convert.ToSingle(b / 255f),
			a = 1f
		};
	}
}

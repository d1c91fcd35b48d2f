using UnityEngine;

public enum SlotBonanzaMachineBlockSize
{
	/// <summary>
	/// Value is the block size minus one: BlockSizeTwo is 1.
	/// </summary>
	BlockSizeOne	= 0x00,
	BlockSizeTwo	= 0x01
}

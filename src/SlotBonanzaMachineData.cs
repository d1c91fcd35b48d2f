/*
 * Holds a machine's tag and block size, fixed at construction, plus a sprite that can be set
 * later. GetMachineImage returns null until SetMachineImage is called.
 */
using UnityEngine;

public class SlotBonanzaMachineData
{

	private string _machineTag;
	private SlotBonanzaMachineBlockSize _blockSize;
	private Sprite _machineImage;

	public SlotBonanzaMachineData(string machineTag, SlotBonanzaMachineBlockSize blockSize)
	{
		_machineTag = machineTag;
		_blockSize = blockSize;
	}

	public string GetMachineTag()
	{
		return _machineTag;
	}

	public SlotBonanzaMachineBlockSize GetBlockSize()
	{
		return _blockSize;
	}

	public void SetMachineImage(Sprite machineImage)
	{
		_machineImage = machineImage;
	}

	public Sprite GetMachineImage()
	{
		return _machineImage;
	}
}

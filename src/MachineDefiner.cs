/*
 * Resolves a machine tag to its machine definition: each dictionary key is a list of tags, checked
 * with case-sensitive Contains, and a tag in no list yields DEFAULT.
 */
using System.Collections.Generic;

public static class MachineDefiner
{
    public static List<string> threeTwoOneMachines = new List<string>(){"birdsslots",};
	
	public static Dictionary<List<string>, eMachineDefinition> machineGroupToMachineDefinitionDictionary = new Dictionary<List<string>, eMachineDefinition>()
	{
		{threeTwoOneMachines, eMachineDefinition.DEFINITION_3_2_1_SACK},
	};
	
	public static eMachineDefinition getMachineDefinition(string machineTag)
	{
		foreach(KeyValuePair<List<string>,eMachineDefinition> kvp in machineGroupToMachineDefinitionDictionary)
		{
			if(kvp.Key.Contains(machineTag))
			{
				return kvp.Value;
			}
		}
		
		return eMachineDefinition.DEFAULT;
		
	}
}

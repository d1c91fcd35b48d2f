/*
 * Text that rescales itself when ScaleText is called.
 */
using UnityEngine;

public interface IScaledText
{
	void ScaleText();
}

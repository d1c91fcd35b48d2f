/*
 * Text setter plus the owning object; any MonoBehaviour meets the gameObject and transform members
 * through its inherited properties.
 */
using UnityEngine;

public interface ILocalisedText {
	void SetText(string text);

	GameObject gameObject { get; }
	Transform transform { get; }
}

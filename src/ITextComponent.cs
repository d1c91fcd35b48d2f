/*
 * Readable and writable text; Unity components meet the gameObject and transform members
 * implicitly.
 */
using UnityEngine;

public interface ITextComponent {
	string text { set; get; }

	GameObject gameObject { get; }
	Transform transform { get; }
}

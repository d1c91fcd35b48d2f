/*
 * Rewrites a TextMeshPro text whenever it changes, wrapping each occurrence of stringToResize in a
 * size tag: "5K" with "K" and 20 becomes "5<size=20>K</size>".
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshPro))]
public class TextFormatter : MonoBehaviour
{
	private TextMeshPro myTextMeshObject;

	private string originalText;

	public string stringToResize;
	public int sizeToResizeTo;

	void Awake ()
	{
		originalText = string.Empty;
		myTextMeshObject = GetComponent<TextMeshPro>();
		myTextMeshObject.onTextChanged += TextChanged;
	}

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void TextChanged()
	{
		formatText();
	}

	private void formatText()
	{
		if (!myTextMeshObject.text.Equals(originalText))
		{
			string result = myTextMeshObject.text.Replace(stringToResize, "<size=" + sizeToResizeTo + ">" + stringToResize + "</size>");
			// Storing the rewritten text turns the change event raised by the next line into a
			// no-op, so the tags are not wrapped again.
			originalText = result;
			myTextMeshObject.text = result;
		}
	}

	void OnDestroy()
	{
		myTextMeshObject.onTextChanged -= TextChanged;
	}

	
}

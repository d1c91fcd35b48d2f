// Stand-in of 2D Toolkit's UI: items raise their press/click events when the host clicks them (SimulateClick) and drag items move where the host drags them (SimulateDrag); a scrollable area raises its swipe start/end events when the host's mouse or finger drags over it (Input.SetMouse/SetTouch); controls hold their values.
using System;
using UnityEngine;

public struct tk2dUITouch
{
	public Vector2 position;
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown, OnUp, OnClick;
	public event Action<tk2dUIItem> OnDownUIItem, OnClickUIItem;

	[NonSerialized] bool _pressed, _exited;
	[NonSerialized] tk2dUITouch _touch;

	public bool IsPressed { get { return _pressed; } }
	public tk2dUITouch Touch { get { return _touch; } }

	/// <summary>
	/// The host's click: a tap on the item (press, release over it), raising down, up and click in that order.
	/// Like a real touch it reaches only an active and enabled item.
	/// </summary>
	public void SimulateClick()
	{
		if (!isActiveAndEnabled) return;
		press();
		release();
	}

	/// <summary>The host's press and hold: raises down; SimulateRelease lifts the finger (a click unless the press was exited).</summary>
	public void SimulatePress()
	{
		if (isActiveAndEnabled) press();
	}

	public void SimulateRelease() { release(); }

	/// <summary>Ends a press without a click when the finger is released.</summary>
	public void Exit()
	{
		if (_pressed) _exited = true;
	}

	internal void clearPress() { _pressed = false; }

	void press()
	{
		_pressed = true;
		_exited = false;
		_touch.position = new Vector2(transform.position.x, transform.position.y);
		if (OnDown != null) OnDown();
		if (OnDownUIItem != null) OnDownUIItem(this);
		pressed();
	}

	void release()
	{
		if (!_pressed) return;
		_pressed = false;
		if (OnUp != null) OnUp();
		if (!_exited)
		{
			if (OnClick != null) OnClick();
			if (OnClickUIItem != null) OnClickUIItem(this);
			clicked();
		}
		released();
	}

	internal virtual void pressed() { }
	internal virtual void clicked() { }
	internal virtual void released() { }
}

public class tk2dUIToggleButton : tk2dUIItem
{
	public event Action<tk2dUIToggleButton> OnToggle;
	[SerializeField] bool _isOn;

	public bool IsOn
	{
		get { return _isOn; }
		set
		{
			if (_isOn == value) return;
			_isOn = value;
			if (OnToggle != null) OnToggle(this);
		}
	}

	internal override void clicked() { IsOn = !IsOn; }
}

public class tk2dUIDragItem : tk2dUIItem
{
	public event Action OnButtonDownStartAction, OnReleaseAction;

	/// <summary>The host's drag: presses the item, carries it to the world point's x and y (the finger keeps it under itself) and releases it there; a drag is no tap, so no click.</summary>
	public void SimulateDrag(Vector3 to)
	{
		if (!isActiveAndEnabled) return;
		SimulatePress();
		transform.position = new Vector3(to.x, to.y, transform.position.z);
		Exit();
		SimulateRelease();
	}

	internal override void pressed() { if (OnButtonDownStartAction != null) OnButtonDownStartAction(); }
	internal override void released() { if (OnReleaseAction != null) OnReleaseAction(); }
}

public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager s_instance;

	public static tk2dUIManager Instance
	{
		get
		{
			if (s_instance == null) s_instance = FindObjectOfType<tk2dUIManager>();
			if (s_instance == null) s_instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			return s_instance;
		}
	}

	/// <summary>Drops the presses of the items under item (not its own), so that they end without a click.</summary>
	public void OverrideClearAllChildrenPresses(tk2dUIItem item)
	{
		foreach (var child in item.GetComponentsInChildren<tk2dUIItem>(true))
			if (child != item) child.clearPress();
	}
}

public class tk2dUIAudioManager : MonoBehaviour
{
	static tk2dUIAudioManager s_instance;

	public static tk2dUIAudioManager Instance
	{
		get
		{
			if (s_instance == null) s_instance = FindObjectOfType<tk2dUIAudioManager>();
			if (s_instance == null) s_instance = new GameObject("tk2dUIAudioManager").AddComponent<tk2dUIAudioManager>();
			return s_instance;
		}
	}

	/// <summary>Plays a UI sound; the stand-in has no audio.</summary>
	public void Play(AudioClip clip) { }
}

public class tk2dUISoundItem : MonoBehaviour
{
	public AudioClip clickButtonSound;
}

public class tk2dUITweenItem : MonoBehaviour { }

public class tk2dUIMask : MonoBehaviour
{
	public Vector2 size = new Vector2(1f, 1f);
}

public class tk2dUIProgressBar : MonoBehaviour
{
	[SerializeField] float _value;

	public float Value
	{
		get { return _value; }
		set { _value = Mathf.Clamp01(value); }
	}
}

public class tk2dUIScrollbar : MonoBehaviour
{
	[SerializeField] float _value;

	public float Value
	{
		get { return _value; }
		set { _value = Mathf.Clamp01(value); }
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;
	public event Action<tk2dUIScrollableArea> OnScroll, OnSwipeScrollStart, OnSwipeScrollEnd;

	[SerializeField] float _contentLength, _visibleAreaLength = 1f, _value;
	[NonSerialized] Vector3? _pressedAt;
	[NonSerialized] bool _swiping;

	public float ContentLength
	{
		get { return _contentLength; }
		set { _contentLength = value; }
	}

	public float VisibleAreaLength
	{
		get { return _visibleAreaLength; }
		set { _visibleAreaLength = value; }
	}

	/// <summary>Scroll position, 0 (start) to 1 (end); changing it raises OnScroll.</summary>
	public float Value
	{
		get { return _value; }
		set
		{
			value = Mathf.Clamp01(value);
			if (value == _value) return;
			_value = value;
			if (OnScroll != null) OnScroll(this);
		}
	}

	public void SetScrollPercentWithoutEvent(float percent) { _value = Mathf.Clamp01(percent); }

	// The host's mouse or finger: a press over a collider of the area (its background or content, hit by the main camera's ray) that then moves raises OnSwipeScrollStart; its release raises OnSwipeScrollEnd.
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
			_pressedAt = tk2dHostPointer.PressedOver(this);
		else if (Input.GetMouseButton(0) && _pressedAt.HasValue && _pressedAt.Value != Input.mousePosition)
		{
			_pressedAt = null;
			_swiping = true;
			if (OnSwipeScrollStart != null) OnSwipeScrollStart(this);
		}
		else if (Input.GetMouseButtonUp(0) && _swiping)
		{
			_swiping = false;
			if (OnSwipeScrollEnd != null) OnSwipeScrollEnd(this);
		}
	}
}

// Where the host's mouse or finger was pressed (Input.SetMouse/SetTouch), when the main camera's ray hits a collider of the owner or of its children.
static class tk2dHostPointer
{
	internal static Vector3? PressedOver<T>(T owner) where T : Component
	{
		RaycastHit hit;
		return Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.GetComponentInParent<T>() == owner ? Input.mousePosition : (Vector3?)null;
	}
}

public class tk2dUITextInput : MonoBehaviour
{
	public int maxCharacterLength = 30;
	public GameObject unSelectedStateGO;
	[SerializeField] string _text = "";

	public string Text
	{
		get { return _text; }
		set { _text = value == null ? "" : value.Length > maxCharacterLength ? value.Substring(0, maxCharacterLength) : value; }
	}

	/// <summary>Whether the keyboard is typing into this field; the stand-in has no keyboard.</summary>
	public bool IsFocus { get { return false; } }
}

using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(tk2dUIItem))]
	public class RetroMachineCarousel : MonoBehaviour
	{
		/// <summary>
		/// Rotation is clamped to 0..110 degrees about the y axis.
		/// </summary>
		private const float MAX_ROTATION = 110.0f;
		
		tk2dUIItem m_Ui;
		[SerializeField] private GameObject m_CarouselObject;
		
		// PsuedoDrag values
		bool m_Pressed;
		float m_LastXPos;
		
		// HAve to rotate via the transform rotation, because MatRotation shortcuts out to leave artifacts, 
		// which go away when I rotate on the y axis
		float m_FreeRotationVelocity;
		float m_Rotation;
		float m_LastRotation;

		bool m_ShouldDisableChildrenUiEvents;
		float m_PendingSwipeDistance;
		
		Coroutine m_UserInputWaitRoutine;
		
		RetroLobbyMachineCaraouselData m_PersistentData;
		void Awake()
		{
			m_Ui = GetComponent<tk2dUIItem>();
			m_Ui.OnUp += delegate() { m_Pressed = false; };
			
			// if you can tell that this object is part of a drag operation, disable all the child
			// ui controllers.  We don't want to launch a machine when you're scrolling.
			m_Ui.OnDown += delegate() 
			{
				m_PendingSwipeDistance = 0.0f;
				m_ShouldDisableChildrenUiEvents = false;
				
				m_Pressed = true;
				m_LastXPos = m_Ui.Touch.position.x;
				m_FreeRotationVelocity = 0.0f;
				
				// If there is an old coroutine waiting to turn user input back on, kill it.
				if(m_UserInputWaitRoutine != null)
				{
					StopCoroutine(m_UserInputWaitRoutine);
				}
			};
			
			// Looks the holder up by name; the name given when creating it must match so later
			// instances find it.
			GameObject caraouselData = GameObject.Find("RetroLobbyMachineCaraouselData");
			
			if(caraouselData == null)
			{
				m_PersistentData = new GameObject("RetroLobbyMachineCaraouselData").AddComponent<RetroLobbyMachineCaraouselData>();
			}
			else
			{
				m_PersistentData = caraouselData.GetComponent<RetroLobbyMachineCaraouselData>();
				// Restores the saved angle absolutely, not as an offset.
				rotateCarousel(m_PersistentData.rotation, false);
			}
		}
		
		void Start()
		{
		}
		void Update()
		{
			if(m_Pressed)
			{
				// A drag across the full target width turns the carousel 40 degrees, reversed so
				// dragging left turns it positive.
				rotateCarousel((m_Ui.Touch.position.x - m_LastXPos)/tk2dCamera.Instance.TargetResolution.x * -40f);
				// Half the measured angular speed becomes the coast velocity, so a 2 degree step
				// in a 0.02 s frame gives 50 degrees per second.
				m_FreeRotationVelocity = (m_LastRotation-m_Rotation)/Time.deltaTime * .5f;
				
				if(!m_ShouldDisableChildrenUiEvents)
				{
					m_PendingSwipeDistance += Mathf.Abs(m_Ui.Touch.position.x - m_LastXPos);
					
					
					// After 50 pixels of total horizontal travel in one press, child buttons lose
					// their press so a swipe does not open a machine.
					if(m_PendingSwipeDistance > 50)
					{
						m_ShouldDisableChildrenUiEvents = true;
						tk2dUIManager.Instance.OverrideClearAllChildrenPresses(m_Ui);
					}
				}
				
				m_LastXPos = m_Ui.Touch.position.x;
			}
			else if(Mathf.Abs(m_FreeRotationVelocity) > 1)
			{
				rotateCarousel(-m_FreeRotationVelocity * Time.deltaTime);
				m_FreeRotationVelocity *= .95f;
			}
		}
		
		void OnDestroy()
		{
			if(m_UserInputWaitRoutine != null)
			{
				StopCoroutine(m_UserInputWaitRoutine);
			}
		}
		
		void rotateCarousel( float rotation, bool relative = true )
		{
			// Kept before the change so Update can derive velocity from the difference; clamping
			// at an end makes that difference zero and stops the coast.
			m_LastRotation = m_Rotation;
			if(relative)	m_Rotation += rotation;
			else m_Rotation = rotation;
			
			m_Rotation = Mathf.Clamp(m_Rotation, 0.0f, MAX_ROTATION);
			// Every rotation is written back at once so the saved angle is always current.
			m_PersistentData.rotation = m_Rotation;
			
			m_CarouselObject.transform.localRotation = Quaternion.AngleAxis(m_Rotation, Vector3.up);
		}
	}
}

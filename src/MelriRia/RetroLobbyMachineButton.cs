using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MelriRia;

namespace MelriRia 
{
	[ExecuteInEditMode]
	public class RetroLobbyMachineButton : MonoBehaviour
	{
		public string machineName;
		private Action<string> m_OnClickCallback;
		
		[SerializeField] private tk2dSpriteCollectionData m_AtlasCollection;
		[SerializeField] private MeshFilter m_Panel;
		[SerializeField] private Mesh m_BasePanelMesh;
		
		// This guy will only show up for the first time we set the panel.  I'll flip its deactive flag manually
		[SerializeField] private PandaSlotsLobbyStageDownloadLayer m_StageDownloadLayer;
		
		// This will overlay over the button image saying that it's locked to pay with cash and not time
		[SerializeField] private GameObject m_LevelLockedStateObject;
		[SerializeField] private GameObject m_LeveLockTextObject;
		private ITextComponent m_LeveLockText;
		
		private StageRequirements m_StageRequirements;
		AssetBundleConfiguration stageConfiguration;
		
		private bool m_IsDownloading;
		private bool m_IsLocked;
		
		Mesh m_PanelMesh;
		
		Coroutine m_PendingLevelLockShowRoutine;

		void Awake()
		{
			// Clicks route through onClick, which also handles the locked case; onButtonPress is
			// not subscribed here.
			GetComponent<tk2dUIItem>().OnClick += onClick;
			m_LeveLockText = m_LeveLockTextObject.GetComponent<ITextComponent>();
		}
		
		Mesh duplicateMesh(Mesh mesh, Mesh baseMesh)
		{
			mesh.vertices = baseMesh.vertices;
			mesh.name = baseMesh.name;
			mesh.uv = baseMesh.uv;
			mesh.uv2 = baseMesh.uv2;
			mesh.tangents = baseMesh.tangents;
			mesh.normals = baseMesh.normals;
			mesh.triangles = baseMesh.triangles;
			mesh.colors32 = baseMesh.colors32;
			return mesh;
		}
		// Set the panel prefab unity editor values in the editor
		// but disable and enable calls won't fire in the editor.
		// This function lets us re-render the machine panel image in the editor, to judge placement and appearance from the editor.
		void OnEnable()
		{
			// Because of ExecuteInEditMode this also runs in the editor, rebuilding the panel
			// whenever the component is enabled there.
			buildMesh();
		}
		void buildMesh()
		{
			// The mesh is created once and reused across enable cycles until OnDisable destroys
			// it, which Unity then reports as null here.
			if(m_PanelMesh == null)
			{
				m_PanelMesh = new Mesh();
				// DontSave keeps this runtime mesh out of the scene file when the component runs
				// in edit mode.
				m_PanelMesh.hideFlags = HideFlags.DontSave;
			}
			
			// Grab the source texture from the atlas
			tk2dSpriteDefinition sprite = m_AtlasCollection.GetSpriteDefinition(machineName);

			// tk2d stores a sprite's UVs as bottom-left, bottom-right, top-left, top-right; only
			// indices 0 and 3, the opposite corners, feed the remap below.
			Vector2 topLeft = sprite.uvs[2];
			Vector2 botRight = sprite.uvs[3];
			Vector2 bottomLeft = sprite.uvs[0];
			Vector2 topRight = sprite.uvs[1];

			m_PanelMesh.name = sprite.name+"_panel_instance";
			// Copies every channel from the base mesh first, so the UV array assigned just after
			// replaces the copied one and keeps the same vertex count.
			duplicateMesh(m_PanelMesh, m_BasePanelMesh);
			Vector2[] newUVs = new Vector2[m_BasePanelMesh.uv.Length];
			for (int i = 0; i < newUVs.Length; i++)
			{
				// Each base UV in 0..1 is lerped into the sprite's rect, so base u=0.5 lands
				// halfway between bottomLeft.x and botRight.x, e.g. 0.2..0.4 gives 0.3.
				newUVs[i].x = Mathf.Lerp(bottomLeft.x, botRight.x, m_BasePanelMesh.uv[i].x);
				// The y range runs from bottomLeft.y to botRight.y (index 3, the top-right
				// corner), so base v spans the sprite's full height.
				newUVs[i].y = Mathf.Lerp(bottomLeft.y, botRight.y, m_BasePanelMesh.uv[i].y);
			}
			m_PanelMesh.uv = newUVs;
			m_Panel.sharedMesh = m_PanelMesh;
		}
		
		void onButtonPress()
		{
			if(!m_IsDownloading && !m_IsLocked)
				m_OnClickCallback(machineName);
		}
		
		/// <summary>
		/// Must be called before the first click, since onClick invokes the stored callback without
		/// a null check.
		/// </summary>
		public void Create(MachineSettings machinesettings, Action<string> onOpen, StageRequirements req)
		{
			m_OnClickCallback = onOpen;
			m_StageRequirements = req;
		}
		
		void Start()
		{
			// Runs in Start rather than Awake so that Create has already supplied the stage
			// requirements.
			if(m_LeveLockText != null) m_LeveLockText.text = "UNLOCKS AT LEVEL "+m_StageRequirements.requiredLevel;
		}
		
		public void updateLockState(bool isLocked)
		{
			m_IsLocked = isLocked;
			
			if(isLocked)
			{
				m_LevelLockedStateObject.SetActive(isLocked);
				// Hides the first text child so the lock notice only appears when the player taps
				// the locked button.
				m_LevelLockedStateObject.GetComponentsInChildren<ITextComponent>(true)[0].gameObject.SetActive(false);
			}
			else
			{
				m_LevelLockedStateObject.SetActive(false);
			}
		}
		public void setButtonStatus(bool enabled)
		{
		}
		
		
		void OnDisable()
		{
			if(m_PanelMesh)
			Destroy(m_PanelMesh);
		}
		
		void ShowMachineLockedPopup()
		{
		}
		
		void OnMachineLockedPopupClose()
		{
		}
		
		void onClick()
		{
			if(!m_IsDownloading && !m_IsLocked)
			m_OnClickCallback(machineName);
			else if(m_IsLocked)
			{
				// A repeat tap restarts the five second display instead of stacking a second
				// routine.
				if(m_PendingLevelLockShowRoutine != null)
					StopCoroutine(m_PendingLevelLockShowRoutine);
				
				m_PendingLevelLockShowRoutine = StartCoroutine(ShowLevelLockRoutine());
			}
		}
		
		IEnumerator ShowLevelLockRoutine()
		{
			m_LevelLockedStateObject.SetActive(true);
			
			TMPro.TextMeshPro text = m_LevelLockedStateObject.GetComponentsInChildren<TMPro.TextMeshPro>(true)[0];
			// Stops any fade still running from an earlier tap before the colour is reset to
			// white.
			Go.killAllTweensWithTarget(text);
			text.color = Color.white;
			text.gameObject.SetActive(true);
			yield return new WaitForSeconds(5.0f);
			// After five seconds the text fades to clear over one second; the object itself stays
			// active.
			GoTween fadeTween = Go.to(text, 1.0f, new GoTweenConfig().colorProp("color", Color.clear, false));
			
		}
		public void setStageDownloadProgress(float progress)
		{
			m_StageDownloadLayer.SetProgress(progress);
		}
		public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
		{
			m_StageDownloadLayer.FinishDownloadSequence();
			
			// The button accepts clicks again whether or not the download succeeded.
			m_IsDownloading = false;
		}
		public void onStageDownloadStarted()
		{
			m_IsDownloading = true;
			
			m_StageDownloadLayer.gameObject.SetActive(true);
			m_StageDownloadLayer.StartDownloadSequence();
		}
		public void setStageDownloadStatus(bool isDownloading)
		{
			// A false value is ignored, so only onStageDownloadCompleted clears the downloading
			// state.
			if(isDownloading)
				onStageDownloadStarted();
		}
	}
}

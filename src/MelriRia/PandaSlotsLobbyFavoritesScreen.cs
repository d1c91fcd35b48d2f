/*
 * Runs a dialog for adding a slot machine to favorites or removing it. SetupScreen chooses the
 * banner and the starting dialog, wires the buttons and stores the callbacks. Add and Remove only
 * record the choice and swap dialogs. The matching callback runs when Close or OK closes the
 * Screen, and neither callback runs if the user pressed neither button.
 */
using UnityEngine;

namespace MelriRia
{
    public class PandaSlotsLobbyFavoritesScreen : MonoBehaviour
    {
        [SerializeField]
        private tk2dUIItem m_CloseButton;
        
        [SerializeField]
        private tk2dUIItem m_OkButton;

        [SerializeField]
        private tk2dUIItem m_AddButton;

        [SerializeField]
        private tk2dUIItem m_RemoveButton;

        [SerializeField]
        private tk2dSprite m_BannerSprite;

        [SerializeField]
        private GameObject m_TextGameObject;

        [SerializeField]
        private GameObject m_AddDialogGameObject;

        [SerializeField]
        private GameObject m_RemoveDialogGameObject;
        
        private string MACHINE_ADDED_TEXT = "MACHINE ADDED TO FAVORITES";
        private string MACHINE_REMOVED_TEXT = "MACHINE REMOVED FROM FAVORITES";
        private string PANDA_TRAIL_MACHINE_NAME = "pandatrail";
        

        private Screen m_Screen;
        private ITextComponent m_DialogText;

        private System.Action m_OnMachineAdded;
        private System.Action m_OnMachineRemoved;

        private bool m_isAddedToFavorites = false;
        private bool m_isButtonToggled = false;

        private void Awake()
        {
            // Requires a Screen component on the same object and an ITextComponent on
            // m_TextGameObject.
            m_Screen = GetComponent<Screen>();
            m_DialogText = (ITextComponent) m_TextGameObject.GetComponent(typeof(ITextComponent));
            m_DialogText.text = string.Empty;
        }

        public void SetupScreen(string machineName, bool isMachineFavorite, System.Action onMachineAdded,
            System.Action onMachineRemoved)
        {
            // This machine uses a shorter banner sprite. Its world position is moved by a fixed
            // offset, and the offset is added again on each call.
            if (machineName == PANDA_TRAIL_MACHINE_NAME)
            {
                m_BannerSprite.SetSprite(machineName + "_short_theme");
                m_BannerSprite.transform.position += new Vector3(-5.5f, 25, 0);
            }
            else
            {
                m_BannerSprite.SetSprite(machineName + "_theme");
            }

            // When the machine is not yet a favorite, the add dialog is shown, and otherwise the
            // remove dialog.
            SetDialogStatus(!isMachineFavorite);
            m_AddButton.OnClick += onAddMachine;
            m_RemoveButton.OnClick += onRemoveMachine;
            m_CloseButton.OnClick += onCloseScreen;
            m_OkButton.OnClick += onCloseScreen;
            m_OnMachineAdded = onMachineAdded;
            m_OnMachineRemoved = onMachineRemoved;
        }

        private void onAddMachine()
        {
            m_isButtonToggled = true;
            m_isAddedToFavorites = true;
            m_DialogText.text = MACHINE_ADDED_TEXT;
            SetDialogStatus(false);
        }

        private void onRemoveMachine()
        {
            m_isButtonToggled = true;
            m_isAddedToFavorites = false;
            m_DialogText.text = MACHINE_REMOVED_TEXT;
            SetDialogStatus(true);
        }

        /// <summary>
        /// Shows exactly one of the two dialogs: the add dialog when shouldAdd is true, and the
        /// remove dialog otherwise.
        /// </summary>
        private void SetDialogStatus(bool shouldAdd)
        {
            m_AddDialogGameObject.SetActive(shouldAdd);
            m_RemoveDialogGameObject.SetActive(!shouldAdd);
        }

        private void onCloseScreen()
        {
            // The callbacks run in the Close completion delegate and read the flags at that time.
            // The last Add or Remove press decides which callback fires.
            m_Screen.Close(delegate
                {
                    if (m_isAddedToFavorites && m_isButtonToggled)
                    {
                        if (m_OnMachineAdded != null)
                        {
                            m_OnMachineAdded();
                        }
                    }
                    else
                    if (m_OnMachineRemoved != null && m_isButtonToggled)
                    {
                        m_OnMachineRemoved();
                    }
                }
            );
        }
    }
}

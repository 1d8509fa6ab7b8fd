/*
 * Lists a fixed number of player profiles as edit boxes. One tap on a row selects that profile,
 * and a second tap on the already selected row starts renaming it. Each EditBox writes its text
 * back to the profile on change, and its reset event asks for confirmation through Interface's
 * message box before resetting the profile. While any box is editing, OnGUI only shows the
 * on-screen keyboard object and draws nothing else. The selection is read from the game on enable
 * and written back when it changes.
 */
using UnityEngine;
using System.Linq;

public class ProfilesMenu : Singleton<ProfilesMenu>
{
	public GUIStyle profileStyle;
	public GUIStyle selectedProfileStyle;
	public GUIStyle newProfileStyle;
	public GUIStyle editProfileStyle;
	public GUIStyle deleteProfileStyle;
	public GUIStyle saveProfileStyle;

	/// <summary>
	/// One rect and one edit box per profile slot, using the same index as the game's profiles.
	/// </summary>
	private Rect[] profilesRect = new Rect[Constants.PlayerData.maxPlayerProfiles];
	private EditBox[] profilesEdit = new EditBox[Constants.PlayerData.maxPlayerProfiles];

    public GameObject keyboard;
    private Rect titleLabel;
	private Rect backButton;
	
	private int selectedGrid = 0;
    /// <summary>
    /// Comparing this with selectedGrid tells whether a tap landed on the row that was already
    /// selected.
    /// </summary>
    private int previousSelectedGrid;
	
	private GridManager gridManager;
    private Interface userInterface;

    private bool guiKeyboard;

    /// <summary>
    /// Every call rebuilds all the edit boxes and their handlers and copies in the current profile
    /// names. Portrait rows are 24x2 units starting at offset -7 and 2 units apart, so slot 3 sits
    /// at -1. Landscape rows are 16x1.5 units starting at -5.25 and 1.5 units apart.
    /// </summary>
    public void UpdateWindowSizeChanged(ScreenOrientation screenOrientation) {
        profileStyle.fontSize = gridManager.CalculateFontSize(0.9f);
        selectedProfileStyle.fontSize = gridManager.CalculateFontSize(0.9f);

        titleLabel = gridManager.CalculateRect(10, 3, 0f, 2.5f, HorizontalAlignment.Center, VerticalAlignment.Top);
		backButton = gridManager.CalculateRect(2, 2, 0, -2, HorizontalAlignment.Center, VerticalAlignment.Bottom);

        for (int i = 0; i < Constants.PlayerData.maxPlayerProfiles; i++)
        {
            // spaceBetweenStrings
            if(screenOrientation == ScreenOrientation.Portrait) {
                profilesRect[i] = gridManager.CalculateRect(24, 2, 0, -7 + (i * 2), HorizontalAlignment.Center, VerticalAlignment.Center);
            } else {
                profilesRect[i] = gridManager.CalculateRect(16, 1.5f, 0, -5.25f + (i * 1.5f), HorizontalAlignment.Center, VerticalAlignment.Center);
            }

            profilesEdit[i] = new EditBox
            (
                profilesRect[i],
                "You",
                Constants.PlayerData.maxPlayerNameLenght,
                newProfileStyle,
                editProfileStyle,
                deleteProfileStyle,
                saveProfileStyle
            );

            profilesEdit[i].data = Singleton<Game>.Instance.playerProfiles.GetPlayerProfile(i).playerName;
            // A per-iteration copy, so each handler captures its own slot instead of the shared
            // for-loop variable.
            int profileId = i;

            profilesEdit[i].OnEditChanged += delegate(string data) {
				Singleton<Game>.Instance.playerProfiles.GetPlayerProfile(profileId).playerName = data;
            };

			profilesEdit[i].OnEditContentReset += delegate(string data) {
                userInterface.ShowMessageYesNo("Warning!", "Are you sure that you want to remove data for this profile?",
                    delegate()
                    {
                        Singleton<Game>.Instance.playerProfiles.ResetPlayerProfile(profileId);
                        // After the reset is confirmed, the box shows the text passed with the
                        // reset event and is put back into edit mode.
                        profilesEdit[profileId].data = data;
                        profilesEdit[profileId].editEnabled = true;
                    },
                    null
                );
            };
        } 
    }
	
	void Start () {
		gridManager = Singleton<GridManager>.Instance;
        userInterface = Singleton<Interface>.Instance;
    }
	
	void OnEnable() {
		// Guards against the menu being enabled before the Game singleton exists.
		if (Singleton<Game>.Instance != null)
		{
			selectedGrid = Singleton<Game>.Instance.playerProfiles.GetSelectedProfileId();
            previousSelectedGrid = selectedGrid;
        }
	}
	
	void OnDisable() {
		// Leaving the menu takes focus off every edit box.
		StopEditProfiles();
	}
	
	private void StopEditProfiles() {
		for (int i = 0; i < Constants.PlayerData.maxPlayerProfiles; i++) {
			profilesEdit[i].RemoveFocus();
		}
	}

	void OnGUI () {
        // While editing, this returns early, so the menu, back button, message box and fade are
        // not drawn in that frame.
        if (profilesEdit.Any((e) => e.editEnabled)) 
        {
            keyboard.SetActive(true);
            return;
        }

        keyboard.SetActive(false);
        userInterface.DrawMenuTemplate ();
		
		GUI.Label(titleLabel, "Profiles", userInterface.titleStyle);

        if (Singleton<Controller>.Instance.pointerPressed)
        {
            // Taps are handled only in the Repaint event, so each tap is handled once per frame;
            // they are ignored while the message box is open.
            if (Event.current.type == EventType.Repaint && !userInterface.messageBox.IsVisible())
            {
                for (int i = 0; i < Constants.PlayerData.maxPlayerProfiles; i++)
                {
                    if (profilesRect[i].Contains(userInterface.GetScreenPointerPosition()))
                    {
                        StopEditProfiles();

                        selectedGrid = i;
                        // A tap on the selected row starts editing it; a tap on any other row
                        // changes the selected profile.
                        if (selectedGrid == previousSelectedGrid)
                        {
                            profilesEdit[i].editFocused = true;
                        }
                        else
                        {
                            Singleton<Game>.Instance.playerProfiles.SetSelectedProfileId(selectedGrid);
                        }
                    }
                }
            }
		}

		for (int i = 0; i < Constants.PlayerData.maxPlayerProfiles; i++) {
			profilesEdit[i].Draw(selectedGrid == i ? selectedProfileStyle : profileStyle, profileStyle);
		}
		// Updated after drawing, so the next frame's tap is compared against this frame's
		// selection.
		previousSelectedGrid = selectedGrid;

		if(GUI.Button(backButton, string.Empty, userInterface.backToMainMenuButtonContent)) {
			// main menu
			userInterface.SetUIState(UIState.MainMenu);
		}

        userInterface.UpdateInterface();
	}
}

/*
 * When the animator leaves this state, the UI switches to the main menu.
 */
using UnityEngine;

public class introExit : StateMachineBehaviour { 

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		Interface.Instance.SetUIState(UIState.MainMenu);
	}

}

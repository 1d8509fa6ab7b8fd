/*
 * A modal message window with either a yes/no button pair or a single dismiss button. Show stores
 * the text and the callbacks and marks the box visible. Draw does not check visibility, so the
 * caller polls IsVisible before calling it.
 */
using System;
using UnityEngine;

public class MessageBox {
	
	// Define the styles to use for the buttons  
	private GUIStyle bYes,bNo;
	public Rect windowRect ,leftButtonRect,middleButtonRect,rightButtonRect,textRect;
	private string title;
	private string message;

	private Action onOk    = null;
	private Action onCancel= null;
	
	//flag indicating whether MessageBox should be drawn onscreen  
	private bool isVisible = true;
	
	//constructor- hide on startup  
	public MessageBox() {
		isVisible = false;
	}
	
	public void Show(string title, string message, Action onOk, Action onCancel) {
		isVisible 		= 		true;
		this.title 		= 		title;
		this.message 	= 		message;
		this.onOk 		= 		onOk;
		this.onCancel 	= 		onCancel;
	}
	
	public void Show(string title, string message,  Action onOk, Action onCancel, GUIStyle styleYes, GUIStyle styleNo) {
		bYes = styleYes;
		bNo = styleNo;
		Show(title, message, onOk, onCancel);
	}
	
	public void Draw() {
		GUI.ModalWindow (0, windowRect, OnGUI, title);	
	}
	
	//draw the MessageBox  
	void OnGUI(int windowID) { 
		GUI.Box(textRect, message);
		// With at least one callback, both yes and no buttons appear and each hides the box before
		// calling its callback, if one is set. With no callbacks, only the middle button appears,
		// and it only hides the box.
		if (onOk != null || onCancel != null) {    
			if(GUI.Button(leftButtonRect, string.Empty,bYes)){
				isVisible=false;
				if (onOk != null)
					onOk();
			}  
			if(GUI.Button(rightButtonRect, string.Empty,bNo)){
				isVisible=false;
				if (onCancel !=null)
					onCancel();
			}
			
		}else if (GUI.Button(middleButtonRect, string.Empty,bYes)){
			isVisible=false;
		}
	}
	
	public bool IsVisible() {
		return isVisible;
	}
}

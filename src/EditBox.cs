/*
 * A one-line text field with three square buttons, drawn with immediate-mode GUI, whose text is
 * edited through the ProfilesMenu keyboard object. Pressing the first or second button attaches
 * the change and notChange actions to that keyboard's Apply and Back buttons. Apply runs endEdit
 * with the keyboard's Text, which cleans and stores the text, while Back runs the plain endEdit,
 * which keeps the current data. Both endEdit overloads and RemoveFocus detach those listeners,
 * clear the editing flags and raise OnEditChanged with data.
 */
using System;
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class EditBox
{
	public delegate void EditChangedHandler (string data);
	public delegate void EditContentResetHandler (string data);

	public event EditChangedHandler OnEditChanged;
	public event EditContentResetHandler OnEditContentReset;

	private Rect editDisabledRect;
	private Rect editFocusedRect;
	private Rect editEnabledRect;
	private Rect button1Rect;
	private Rect button2Rect;
	private Rect button3Rect;
	
	private GUIStyle newButtonContent;
	private GUIStyle editButtonContent;
	private GUIStyle deleteButtonContent;
	private GUIStyle saveButtonContent;

	private TextEditor textEditor = null;
	private TouchScreenKeyboard keyboard = null;

	public string data;
	
	private string defaultText;
	private int maxLenght;

	public bool editFocused;
	public bool editEnabled;

	private Encoding encoding = Encoding.ASCII;

	UnityAction change = null;
	UnityAction notChange = null;
	
	/// <summary>
	/// The change and notChange actions are stored so that the same delegate instances can be
	/// passed to RemoveListener later.
	/// </summary>
	public EditBox(Rect rect, string defaultText, int maxLenght){
		notChange += () => { endEdit(); };
		change += () => { endEdit( Singleton<ProfilesMenu>.Instance.keyboard.transform.FindChild("Text").GetComponent<Text>() ); };
		
		SetRect(rect);

		this.defaultText = defaultText;
		this.maxLenght = maxLenght;
		this.newButtonContent = new GUIStyle();
		this.editButtonContent = new GUIStyle();
		this.deleteButtonContent = new GUIStyle();
		this.saveButtonContent = new GUIStyle();
	}

	public EditBox(Rect rect, string defaultText, int maxLenght, GUIStyle newButtonContent, GUIStyle editButtonContent, GUIStyle deleteButtonContent, GUIStyle saveButtonContent){
		notChange += () => { endEdit(); };
		change += () => { endEdit( Singleton<ProfilesMenu>.Instance.keyboard.transform.FindChild("Text").GetComponent<Text>() ); };
		
		SetRect(rect);

		this.defaultText = defaultText;
		this.maxLenght = maxLenght;
		this.newButtonContent = newButtonContent;
		this.editButtonContent = editButtonContent;
		this.deleteButtonContent = deleteButtonContent;
		this.saveButtonContent = saveButtonContent;
	}

	public void RemoveFocus(){
		if( data.Length==0 ) {
			data = defaultText;
		}
		Singleton<ProfilesMenu>.Instance.keyboard.transform.FindChild("Apply").GetComponent<Button>().onClick.RemoveListener(change);
		Singleton<ProfilesMenu>.Instance.keyboard.transform.FindChild("Back").GetComponent<Button>().onClick.RemoveListener(notChange);
		editEnabled = false;
		editFocused = false;
		if( OnEditChanged != null ) {
			OnEditChanged( data );
		}
	}

	/// <summary>
	/// The text area is the given rect minus three squares of its height on the right; for example,
	/// width 300 and height 30 give a 210-wide text area and buttons at xMax-90, xMax-60 and
	/// xMax-30, each 30 by 30.
	/// </summary>
	public void SetRect(Rect rect){
		editDisabledRect = new Rect(rect.xMin, rect.yMin, rect.width-3.0f*rect.height, rect.height);
		editFocusedRect = new Rect(rect.xMin, rect.yMin, rect.width-3.0f*rect.height, rect.height);
		editEnabledRect = new Rect(rect.xMin, rect.yMin, rect.width-3.0f*rect.height, rect.height);
		button1Rect = new Rect(rect.xMax-3.0f*rect.height, rect.yMin, rect.height, rect.height);
		button2Rect = new Rect(rect.xMax-2.0f*rect.height, rect.yMin, rect.height, rect.height);
		button3Rect = new Rect(rect.xMax-1.0f*rect.height, rect.yMin, rect.height, rect.height);
	}

	/// <summary>
	/// Turns the source into bytes with the default encoding, then reads them back as ASCII.
	/// </summary>
	private string EncodeText(string source){
		Byte[] bytes = System.Text.Encoding.Default.GetBytes (source);
		return encoding.GetString (bytes);
	}

	/// <summary>
	/// Removes every question mark.
	/// </summary>
	private string RemoveSpecialChars(string source){
		return source.Replace ("?", string.Empty);
	}

	/// <summary>
	/// Raises OnEditChanged with the stored data; the argument is ignored.
	/// </summary>
	public void editChanged(string t){
		if( OnEditChanged != null ) {
			OnEditChanged( data );
		}
	}

	/// <summary>
	/// The default text replaces an empty result before the length cap is applied, so a default
	/// longer than maxLenght is cut too. For example, with maxLenght 5, "ab?c\ndefg" becomes
	/// "abcdefg" and then "abcde".
	/// </summary>
	public void endEdit(Text text){
		data = RemoveSpecialChars (text.text.Replace("\n", string.Empty) );
		if( data.Length==0 ) {
			data = defaultText;
		}

		if( data.Length>maxLenght ) {
			data=data.Substring(0, maxLenght);
		}

		endEdit ();
	}

	public void endEdit(){
		Singleton<ProfilesMenu>.Instance.keyboard.transform.FindChild("Apply").GetComponent<Button>().onClick.RemoveListener(change);
		Singleton<ProfilesMenu>.Instance.keyboard.transform.FindChild("Back").GetComponent<Button>().onClick.RemoveListener(notChange);

		keyboard = null;
		editEnabled = false;
		editFocused = false;
		if( OnEditChanged != null ) {
			OnEditChanged( data );
		}
	}
	
	/// <summary>
	/// Nothing is drawn while editEnabled is set, because the keyboard object takes over the input
	/// until an endEdit call clears the flag.
	/// </summary>
	public void Draw(GUIStyle editStyle, GUIStyle editEnabledStyle){
		if( editFocused ) {
			if (editEnabled) {
			} else {
				GUI.Box (editFocusedRect, data, editStyle);
				if( GUI.Button(button1Rect, string.Empty, newButtonContent) ) {
					Singleton<ProfilesMenu>.Instance.keyboard.transform.FindChild("Apply").GetComponent<Button>().onClick.AddListener(change);
					Singleton<ProfilesMenu>.Instance.keyboard.transform.FindChild("Back").GetComponent<Button>().onClick.AddListener(notChange);
					if( OnEditContentReset != null ) {
						OnEditContentReset (string.Empty);
					}
				}
				if( GUI.Button(button2Rect, string.Empty, editButtonContent) ) {
					Singleton<ProfilesMenu>.Instance.keyboard.transform.FindChild("Apply").GetComponent<Button>().onClick.AddListener(change);
					Singleton<ProfilesMenu>.Instance.keyboard.transform.FindChild("Back").GetComponent<Button>().onClick.AddListener(notChange);
					editEnabled = true;
				}
				// This button reports "You" as the reset content and unfocuses the box, so the
				// next frame draws only the disabled box.
				if( GUI.Button(button3Rect, string.Empty, deleteButtonContent) ) {
					Singleton<ProfilesMenu>.Instance.keyboard.transform.FindChild("Apply").GetComponent<Button>().onClick.AddListener(change);
					Singleton<ProfilesMenu>.Instance.keyboard.transform.FindChild("Back").GetComponent<Button>().onClick.AddListener(notChange);
					if( OnEditContentReset != null ) {
						OnEditContentReset ("You");
					}
					editFocused = false;
				}
			}
		} else {
			GUI.Box (editDisabledRect, data, editStyle);
		}
	}
}

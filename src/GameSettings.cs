/*
 * A serializable set of graphics, assist and volume settings.
 */
using System;

[Serializable]
public class GameSettings {
	public float assistArrow;
	public bool ballNumbers;
	public bool highDetails;
	public float soundsVolume;
	public float musicVolume;
}

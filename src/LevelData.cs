/*
 * Holds one level's city, difficulty, flag and scene name. The flag texture is loaded by file name
 * from Resources under Textures/Levels; if the file is missing, flagIcon is null.
 */
using UnityEngine;

public class LevelData
{
	public string cityName;
	public Constants.Levels.DifficultyLevel difficultyLevel;
	public Texture flagIcon;
	public string sceneFileName;

	public LevelData( string cityName, Constants.Levels.DifficultyLevel difficultyLevel, string iconFileName, string sceneFileName ) {
		this.cityName = cityName;
		this.difficultyLevel = difficultyLevel;
		this.flagIcon = Resources.Load("Textures/Levels/"+iconFileName, typeof(Texture)) as Texture;
		this.sceneFileName = sceneFileName;
	}
}

/// <summary>
/// The game to continue, written by Game.UpdateSavedState while the balls rest between shots.
/// </summary>
public class SavedState
{
    public int gameState;
    public int difficulty;
    public int gameMode;
    public int level;
    public bool openingShot;
    public int actor1Fouls;
    public int actor2Fouls;
    public int actor1Points;
    public int actor2Points;
    public int actor1SelectedBall;
    public int actor2SelectedBall;
    public int actor1SelectedHole;
    public int actor2SelectedHole;
    public int actor1Permissions;
    public int actor2Permissions;
    public bool[] ballActive;
    public Vector3Wrapper[] ballPosition;
    public int[] ballForActor;
}

using UnityEngine;

/// <summary>
/// Reads the pointer and the keys each frame for the menus and the cue, and in play turns them
/// into the player's actions: charging and releasing a shot, moving the camera and placing the
/// cue ball in hand.
/// </summary>
public class Controller : Singleton<Controller>
{
    // Screen coordinates, y up.
    public Vector3 pointerPosition;
    public Vector2 pointerDelta;
    public bool pointerHold;
    public bool pointerPressed;
    public bool ballInHand;

    private bool shotCharging;
    private float shotPower;

    void Update()
    {
        pointerPressed = Input.GetMouseButtonDown(0);
        pointerHold = Input.GetMouseButton(0);
        // Like a touch, the pointer has not moved in the frame it goes down.
        if (pointerPressed)
        {
            pointerDelta = Vector2.zero;
        }
        else
        {
            pointerDelta = new Vector2(Input.mousePosition.x - pointerPosition.x, Input.mousePosition.y - pointerPosition.y);
        }
        pointerPosition = Input.mousePosition;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Singleton<Interface>.Instance.BackButton();
        }

        Game game = Singleton<Game>.Instance;
        GameMenu gameMenu = Singleton<GameMenu>.Instance;
        Cue cue = Singleton<Cue>.Instance;
        CameraScript mainCamera = Singleton<CameraScript>.Instance;

        // A cue picked in the heads-up view is let go with the pointer.
        if (pointerHold == false)
        {
            cue.cuePicked = false;
        }

        bool inGame = (Singleton<Interface>.Instance.uiState == UIState.GameMenu);
        bool inPlay = inGame && (gameMenu.IsShowingDialog() == false) && (game.paused == false) && (game.gameState != GameState.GameFinished) &&
            game.actors.GetActive().player && game.animationStopped && (cue.cueShotAnimation.IsActive() == false);

        if (inPlay == false)
        {
            // Whatever the pointer was doing is dropped, e.g. when a dialog opens.
            if (shotCharging)
            {
                shotCharging = false;
                gameMenu.setShootButtonColor(0.0f);
            }
            if (ballInHand)
            {
                PutBallDown();
            }
            if (inGame && gameMenu.showBallAdjustment && pointerPressed)
            {
                gameMenu.SetBallAdjustment(pointerPosition);
            }
        }
        else
        {
            EnumSet<ActorPermissons> permissions = game.actors.GetActive().permissions;
            // The shot button is a GUI rect, whose y runs down.
            Vector3 guiPointerPosition = new Vector3(pointerPosition.x, Screen.height - pointerPosition.y, 0.0f);

            // The cue must be shown to play the shot, so not while the ball is in hand.
            if (pointerPressed && cue.IsActive() && GridManager.IsInsideRect(guiPointerPosition, Singleton<GridManager>.Instance.shotButton) && gameMenu.holdButton.interactable)
            {
                shotCharging = true;
                shotPower = Constants.Controller.minimumShotPower;
            }
            else if (pointerPressed && (permissions.Get(ActorPermissons.BallInHandBase) || permissions.Get(ActorPermissons.BallInHandAnywhere)) &&
                (game.GetSelectedBall(Camera.main.ScreenPointToRay(pointerPosition)) == 0))
            {
                ballInHand = true;
                Singleton<Hand>.Instance.SetActive(true);
            }

            if (shotCharging)
            {
                if (pointerHold)
                {
                    shotPower = Mathf.Min(shotPower + Constants.Controller.shotPowerIncrease, 1.0f);
                    gameMenu.setShootButtonColor(shotPower);
                    cue.cuePower = shotPower;
                }
                else
                {
                    shotCharging = false;
                    gameMenu.setShootButtonColor(0.0f);
                    // The dialog's -50..50 spin becomes the -1..1 ShotBall expects.
                    cue.Shot(cue.GetShotDirection(), gameMenu.ballAdjustmentForShot / Constants.Cue.adjustmentShotMultiplier, shotPower, Constants.Cue.minAnimationTime);
                }
            }
            else if (ballInHand)
            {
                if (pointerHold)
                {
                    // In the side view MoveSelectedBall takes x along the shot and y across it to the
                    // left, so an upward drag pushes the ball away and a drag to the right moves it right.
                    Vector2 delta = new Vector2(pointerDelta.y, -pointerDelta.x) * Constants.Controller.ballInHandSensitivity * Time.deltaTime;
                    game.MoveSelectedBall(delta, 0);
                }
                else
                {
                    PutBallDown();
                }
            }
            else if (pointerHold && (mainCamera.headsUpView == false))
            {
                // In the heads-up view the cue follows the pointer itself (Cue.SetPositionScreen).
                mainCamera.OrbitRotate(pointerDelta.x * Constants.Controller.pointerSensitivityX, pointerDelta.y * Constants.Controller.pointerSensitivityY);
            }

            mainCamera.ZoomInOut(Input.GetAxis("Mouse ScrollWheel") * Constants.Controller.scrollSensitivity);
        }

        // The cue rests against the ball unless a shot is charged or played.
        if ((shotCharging == false) && (cue.cueShotAnimation.IsActive() == false))
        {
            cue.cuePower = 0.0f;
        }
    }

    void PutBallDown()
    {
        ballInHand = false;
        Singleton<Hand>.Instance.SetActive(false);
        // Game hides the cue while the hand is shown.
        Singleton<Cue>.Instance.SetActive(true);
    }
}

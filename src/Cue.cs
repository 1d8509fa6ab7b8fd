using System;
using UnityEngine;

//Cue behaviour - pointing at the destination; adjust according to mouse and keyboard;
public class Cue : Singleton<Cue> {
	private Vector3 pointAt = Vector3.zero;
	public float cuePower = 0;				//how far has the cue extended forward (point to shot)
	public bool cuePicked = false;
	private bool isActive = false;
	public Animation cueShotAnimation = new Animation();
	
	private Quaternion rotation;
	public Vector3 cueAdjustment = Vector3.zero;		//cue point adjustment (point of impact)
	private Vector3 pointAtScreenPosition;
	private float cuePickingLenght;
	public float latitude;
	public float longitude;
	
	/// <summary>
	/// latitude is the ground angle from Vector3.back, made negative when the cross product points
	/// up. The elevation is clamped to 2..90 and then raised to clear nearby balls.
	/// </summary>
	public void SetPositionCustom(Vector3 cueDirection) {
		latitude = Vector3.Angle(new Vector3(cueDirection.x, 0, cueDirection.z), Vector3.back);
		if(Vector3.Cross(cueDirection, Vector3.back).y>0) {
			latitude=-latitude;
		}
		longitude = AdjustCueElevation(Mathf.Clamp(-cueDirection.y, Constants.Cue.minElevation, Constants.Cue.maxElevation));
		rotation = Quaternion.Euler(-longitude, latitude, 0);
	}
	
	public void SetPositionCamera() {
		// The cue sits 10 degrees lower than the camera and on the opposite side (latitude + 180,
		// wrapped).
		latitude = Utility.ClampAngleDeg(Singleton<CameraScript>.Instance.latitude + 180);
		longitude = AdjustCueElevation(Mathf.Clamp(Singleton<CameraScript>.Instance.longitude - Constants.Cue.underCameraAngle, Constants.Cue.minElevation, Constants.Cue.maxElevation));
		rotation = Quaternion.Euler(-longitude, latitude, 0);
	}
	
	//calculate direction and elevation of the cue
	public void SetPositionScreen() {
		//Get the mouse position on the screen.
		Vector3 screenPoint = Singleton<Controller>.Instance.pointerPosition;
		// The angle of the pointer around the aim point on screen, in the same convention as
		// latitude.
		float pointerLatitude = Mathf.Rad2Deg * (Mathf.Atan2(pointAtScreenPosition.y - screenPoint.y, screenPoint.x - pointAtScreenPosition.x) + Mathf.PI/2);
		// The horizontal share of the cue at this elevation. Example: 60 degrees gives 0.5, so the
		// grab zone on screen is halved.
		float radius = Mathf.Cos(longitude*Mathf.Deg2Rad);
		
		//"realT" to "orto" is the scaling factor of the camera. Orto > 1 camera away > objects are SMALLER on screen.
		float cueScreenLenght = Constants.Cue.lenght * Singleton<CameraScript>.Instance.worldToScreenOrto * radius;		//atm neglecting ball size (+0.1 for example)
		
		//distance between mouse position and pointAt projection on screen
		float pointerDistance = Mathf.Sqrt(Mathf.Pow(pointAtScreenPosition.y - screenPoint.y, 2) + Mathf.Pow(pointAtScreenPosition.x - screenPoint.x, 2));
		pointerLatitude = Utility.ClampAngleDeg(pointerLatitude);

		if(Singleton<Controller>.Instance.pointerHold) {
			//if first press, check whether the condition is fulfilled
			if(cuePicked || (Mathf.Abs(latitude-pointerLatitude)<Constants.Controller.pickerAngle && pointerDistance<cueScreenLenght)) {
				if(!cuePicked) {
					// The grab distance is scaled to the flat-cue length, and elevation is
					// acos(dist/length) from then on. Example: a grab at 50 px with 60 degrees
					// gives 100, so 50 px keeps 60 degrees and 100 px lays it flat.
					cuePickingLenght = pointerDistance/radius;
				}
				cuePicked = true;
				latitude = pointerLatitude;
				
				if(pointerDistance>cuePickingLenght)
					longitude = 0;
				else
					longitude = Mathf.Clamp(Mathf.Acos(pointerDistance/cuePickingLenght)*Mathf.Rad2Deg, 0, 80);
					// This runs after either branch, so the elevation never drops below 2 degrees.
					longitude = AdjustCueElevation(Mathf.Clamp(longitude, Constants.Cue.minElevation, Constants.Cue.maxElevation));
				rotation = Quaternion.Euler(-longitude, latitude, 0);
			}
		}
	}

	/// <summary>
	/// Returns the given elevation or a higher one, so the cue line passes over active balls near
	/// the aim point. It never lowers the input.
	/// </summary>
	private float AdjustCueElevation(float cueElevation) {
		int xAxis = 1;
		int zAxis = 1;
		if(latitude<0) {
			xAxis = -1;
		}
		if(Mathf.Abs(latitude)>90) {
			zAxis = -1;
		}

		Vector3 cueDirection = Quaternion.Euler(-cueElevation, latitude, 0) * Vector3.forward;
		Vector3 cueOnGround = new Vector3(pointAt.x, 0, pointAt.z);
		float radius = 0.082f;
		
		foreach(Ball ball in Singleton<Game>.Instance.balls) {
			// Only active balls with id above 0 count, and only on the side the latitude sign
			// selects, allowing 0.15 past the aim point.
			if(ball.isActive && ball.id>0 && xAxis*ball.position.x>xAxis*pointAt.x-0.15f && zAxis*ball.position.z>zAxis*pointAt.z-0.15f ) {
				Vector3 nextBallOnGround = new Vector3 (ball.position.x, 0, ball.position.z);
				Vector3 ballDirection = nextBallOnGround - cueOnGround;
				
				Vector3 cueProjection = Vector3.Dot(ballDirection, cueDirection) * cueDirection;			//ballcue projection
				float projMagnitude = cueProjection.magnitude;
				float ballCueDistance = Vector3.Magnitude(ballDirection-cueProjection);
				
				// Only balls whose centre lies within 0.082 of the cue line need a lift.
				if(ballCueDistance<radius) {									//check if ballcue distance is smaller than a ball's circumference
					Vector3 helpPerpVector = new Vector3(ballDirection.z, 0, -ballDirection.x);			//helper vector - perpend ballDirection on the ground
					
					//this part is a bit tricky - just think about a situation where projection of the cue is not perpendicular
					//to the ballDirection, but the triangle consisting of ball center, cue projection point and tangent point
					//of ball's circumference and line (parallel to cueDirection passing through cue projection) is a right
					//triangle. Thus one simple rotation of the ballDirection about helper will give us tangent line placed
					//near the cue projection point. This will help us to determine the tangent point of ball and cue.
					Vector3 tangentPoint = Quaternion.AngleAxis(Mathf.Asin(radius/projMagnitude)*Mathf.Rad2Deg, helpPerpVector) * ballDirection;
					
					//calculate the perpend distance between ball's center and cue directional line (parallel with ball-cue projection point and cue direction)
					//and the angle is known (acos of perp/ball-cue distance) we rotate the tangent point about ball center by this angle.
					//Cue will give us the correct cue lift point.
					Vector3 projectionOnGround = new Vector3(cueProjection.x, 0, cueProjection.z);
					float ballPerpDistance = Vector3.Magnitude(ballDirection-projectionOnGround);
					if(Vector3.Cross(ballDirection, projectionOnGround).y>0) {
						tangentPoint = Quaternion.AngleAxis(Mathf.Asin(ballPerpDistance/radius)*Mathf.Rad2Deg, ballDirection) * tangentPoint;
					} else {
						tangentPoint = Quaternion.AngleAxis(-Mathf.Asin(ballPerpDistance/radius)*Mathf.Rad2Deg, ballDirection) * tangentPoint;
					}
					
					//calculate angle between cue direction and tangent point -> result is cueLift angle. repeat
					float difference = Vector3.Angle(tangentPoint, projectionOnGround);
					// The largest lift over all blocking balls wins.
					if(difference>cueElevation) {
						cueElevation = difference;
					}
				}
			}
		}

		return cueElevation;
	}
	
	/// <summary>
	/// Input is scaled by 0.05, and z pulls the cue back as the impact point leaves the centre.
	/// Example: (1,0) gives x 0.05 and z = 0.075 - sqrt(0.075^2 + 0.05^2) ≈ -0.015. Zero input
	/// gives z 0.
	/// </summary>
	public void SetCueAdjustment(Vector2 adjustment) {
		adjustment.x *= Constants.Cue.adjustmentScreenMultiplier;
		adjustment.y *= Constants.Cue.adjustmentScreenMultiplier;
		float defaultAdjustment = Constants.Ball.meshRadius;
		float absX = Mathf.Abs(adjustment.x);
		float absY = Mathf.Abs(adjustment.y);
		if(absX<0.000001f && absY<0.000001f) {
			defaultAdjustment -= Constants.Ball.meshRadius;
		} else {
			defaultAdjustment -= Mathf.Sqrt(Constants.Ball.meshRadius*Constants.Ball.meshRadius + adjustment.x*adjustment.x + adjustment.y*adjustment.y);
		}
		cueAdjustment = new Vector3(-adjustment.x, adjustment.y, defaultAdjustment);
	}
	
	public void SetPointAt(Vector3 position) {
		pointAt = position;
	}
	
	public void SetPointAtScreenPosition() {
		if(Camera.main != null) {
			pointAtScreenPosition = Camera.main.WorldToScreenPoint(pointAt);
		}
	}
	
	/// <summary>
	/// When paused, the animation time freezes but the pose is still applied. cuePower keeps its
	/// last value once the animation ends.
	/// </summary>
	private void LateUpdate() {
		//Shot animation, allows for consecutive shots
		if(cueShotAnimation.IsActive()) {
			//if game is not paused, update time
			if(!Singleton<Game>.Instance.paused) {
				cueShotAnimation.Update(Time.deltaTime);
			}
			cuePower = cueShotAnimation.GetTransform();
		}
		
		Vector3 cuePosition = new Vector3(0, 0, cuePower+Constants.Cue.minDistanceFromBall+Constants.Ball.meshRadius);
		cuePosition += cueAdjustment;
		transform.rotation = rotation;
		transform.position = rotation*cuePosition + pointAt;
	}
	
	/// <summary>
	/// Only a real change touches the GameObject, and hiding stops any running shot animation.
	/// </summary>
	public void SetActive(bool value) {
		if(value != isActive) {
			gameObject.SetActive(value);
			isActive = value;
			if(!value) {
				cueShotAnimation.Stop();  //if game gets to the position when cue stick should not be visible anymore, re-pull it
			}
		}
	}
	
	public bool IsActive() {
		return isActive;
	}
	
	/// <summary>
	/// The cue is placed along its local +z behind pointAt, so the shot goes the opposite way.
	/// </summary>
	public Vector3 GetShotDirection() {
		return Vector3.Normalize(transform.rotation * Vector3.back);
	}
	
	//the cue goes from power back to the ball and shots as it gets there
	public void Shot(Vector3 direction, Vector2 adjustment, float power, float duration) {
		cueShotAnimation.invokeWhenFinished = () => Singleton<Game>.Instance.ShotBall(direction, adjustment, power);
		cueShotAnimation.Start(duration, power, 1, LoopPass.OnceReverse, Interpolation.Squared);
	}
	
	//computer's shot along velocity, its lenght is the power (but never softer than a player's softest)
	public void SetVelocity(Vector3 velocity) {
		Vector3 direction = Vector3.Normalize(new Vector3(velocity.x, 0, velocity.z));
		SetActive(true);
		SetPositionCustom(new Vector3(direction.x, -UnityEngine.Random.Range(Constants.AI.cueElevationMin, Constants.AI.cueElevationMax), direction.z));
		Shot(direction, Vector2.zero, Mathf.Max(velocity.magnitude, Constants.Controller.minimumShotPower + Constants.Controller.shotPowerIncrease), Constants.AI.cueAnimationTime);
	}
}

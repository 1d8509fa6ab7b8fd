/*
 * Gathers game-wide tuning values, storage keys and lookup tables into nested static classes, plus
 * two money-formatting helpers. Table geometry is in world units with the table centred at the
 * origin, X along the long side and Z across it. Inside Constants, the names Ball, Camera and
 * Audio bind to the nested classes here, not to the Ball component, UnityEngine.Camera or the
 * Audio singleton. The four pocket arrays share one index order, 0–2 along -Z and 3–5 along +Z,
 * each running from -X to +X.
 */
using UnityEngine;
using Monetization = Constants.Monetization;
using System.Collections.Generic;

public class Constants
{
    public static class Achievements
    {
        public enum AchievementId
        {
            AchiWonThreeGamesInARow,
            AchiDidSomethingFancy,
            Achievement3,
            Achievement4,
            Achievement5,
            Achievement6,
            Achievement7
        }

        public const string iconsPath = "Textures/Achievements/";

        /// <summary>
        /// Each of the seven AchievementId members has exactly one entry, so indexing by any member
        /// succeeds.
        /// </summary>
        public static Dictionary<AchievementId, AchievementData> achievementData = new Dictionary<AchievementId, AchievementData> 
            { 
                { AchievementId.AchiWonThreeGamesInARow, new AchievementData("AchiWonThreeGamesInARow", "Ala ma kota\nDruga linia terefere" , 2,  "p1zielony")},
                { AchievementId.AchiDidSomethingFancy, new AchievementData("Achi did something fancy", "Ala ma kawdl;qa;''ota", 112,  "p2zielony")},
                { AchievementId.Achievement3, new AchievementData("Achievement 3", "Alwadadk;la ma kota", 222,  "p3zielony")},
                { AchievementId.Achievement4, new AchievementData("Achievement 4", "Alwadadk;la ma kota", 23,  "p4zielony")},
                { AchievementId.Achievement5, new AchievementData("Achievement 5", "ad ma kota", 111,  "p5zielony")},
                { AchievementId.Achievement6, new AchievementData("Achievement6", "Alwadadk;lwwwwa ma kota", 1, "p6zielony")},
                { AchievementId.Achievement7, new AchievementData("Achievement7", "Alwadad1111k;la ma kota", 6,  "p7zielony")}
            };
    }

    public static class Levels
    {
        public enum LevelId
        {
            England_London,
            Scotland_Edinburgh,
            Wales_Cardiff,
            Ireland_Dublin,
            France_Paris,
            Spain_Madrid,
            Germany_Berlin,
            Poland_Warsaw,
            USA_Washington,
            Brazil_SaoPaolo,
            Mexico_MexicoCity,
            Canada_Ottawa,
            Australia_Canberra,
            China_Beijing,
            Japan_Tokyo,
            Korea_Seul,
            India_NewDelhi,
            Russia_Moscow,
            Iran_Teheran,
            Israel_TelAviv,
            NorthPole,
            SpaceStation,
            Moon,
            Mars
        }

        /// <summary>
        /// The values are explicit and not contiguous, so casting to int gives 0, 2000, 3000, 4000,
        /// 5000 or 10000, not a 0–5 index.
        /// </summary>
        public enum DifficultyLevel
        {
            Beginner = 0,
            Novice = 2000,
            Amateur = 3000,
            Professional = 4000,
            Veteran = 5000,
            Elite = 10000
        }

        public const string iconsPath = "Textures/Levels/";

        /// <summary>
        /// Only four of the 24 LevelId members have entries. Indexing with any other id throws
        /// KeyNotFoundException, while TryGetValue simply returns false.
        /// </summary>
        public static Dictionary<LevelId, LevelData> levelsData = new Dictionary<LevelId, LevelData>
            {
                { LevelId.England_London,       new LevelData("London", DifficultyLevel.Beginner, "England", "EnglandLondon")},
                { LevelId.Scotland_Edinburgh,   new LevelData("Edinburgh", DifficultyLevel.Amateur, "Scotland", "ScotlandEdinburgh")},
                { LevelId.Wales_Cardiff,        new LevelData("Cardiff", DifficultyLevel.Amateur, "Wales", "WalesCardiff")},
                { LevelId.Ireland_Dublin,       new LevelData("Dublin", DifficultyLevel.Amateur, "Ireland", "IrelandDublin")}
            };
    }

    public static class Monetization
    {
        /// <summary>
        /// Ten entries, listed in ascending order of both the whole-number amount and the decimal
        /// price.
        /// </summary>
        public static List<PurchasePosition> purchasePositions = new List<PurchasePosition>
            {
                new PurchasePosition(1000,      0.99M),
                new PurchasePosition(3000,      1.99M),
                new PurchasePosition(5000,      2.99M),
                new PurchasePosition(10000,     4.99M),
                new PurchasePosition(20000,     7.99M),
                new PurchasePosition(50000,     15.99M),
                new PurchasePosition(100000,    24.99M),
                new PurchasePosition(200000,    39.99M),
                new PurchasePosition(500000,    79.99M),
                new PurchasePosition(1000000,   99.99M)
            };

        public static string FormatMoney(int money, bool withSign = true)
        {
            // Zero needs its own branch because the custom format "#,#" renders 0 as an empty
            // string, which would otherwise yield "$ ".
            if (money == 0)
            {
                return withSign ? "$ 0" : "0";
            }
            else
            {
                // Invariant culture always groups with commas: 1234567 becomes "$ 1,234,567", or
                // "1,234,567" without the sign.
                return withSign ? "$ " + money.ToString("#,#", System.Globalization.CultureInfo.InvariantCulture) : money.ToString("#,#", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public static string FormatPrice(decimal price)
        {
            // Unlike FormatMoney, there is no space after the sign and the current culture is
            // used, so 0.99M gives "$0.99" only where the decimal separator is a dot.
            return '$' + price.ToString();
        }
    }
    
    public static class Table
    {
        public const float visibleWidth = 7.0f;
        public const float visibleHeight = 4.0f;
        public const float tableSurface = 1.35f;
        public const float height = 1.42f;
        /// <summary>
        /// The bounds enclose the edge values on every side: x ±2.945 against ±2.731, and z ±1.41
        /// against ±1.191.
        /// </summary>
        public const float boundsMinX = -2.945f;
        public const float boundsMaxX = 2.945f;
        public const float boundsMinZ = -1.41f;
        public const float boundsMaxZ = 1.41f;
        public const float edgeMinX = -2.731f;
        public const float edgeMaxX = 2.731f;
        public const float edgeMiddleX = 0.192f;
        public const float edgeMiddleZ = 0.03f;
        public const float edgeMinZ = -1.191f;
        public const float edgeMaxZ = 1.191f;

        public const float holeRadius = 0.175f;
        /// <summary>
        /// Halfway from the centre to each X bound: +1.4725 and -1.4725.
        /// </summary>
        public const float headPosition = boundsMaxX / 2.0f;
        public const float footPosition = boundsMinX / 2.0f;
        public const float ballDistanceDelta = 0.001f;
        public const float ballVisibilityHeight = 1.0f;
        public const float ballMass = 0.5f;
        /// <summary>
        /// Static and writable rather than const, so it can change at run time.
        /// </summary>
        public static GameVars.Table table = GameVars.Table.Pool4;

        public static class Positions
        {
            public const float xPositionStart = headPosition;
            /// <summary>
            /// A ball resting on the cloth has its centre at 1.35 + 0.075 = 1.425.
            /// </summary>
            public const float height = tableSurface + Ball.meshRadius;
        }

        /// <summary>
        /// Here Ball means Constants.Ball. x = 3r/√3 = √3·r ≈ 0.1299 and y = r = 0.075, the row
        /// spacing and sideways offset of touching balls packed in a triangle.
        /// </summary>
        public readonly static Vector2 ballDistances = new Vector2(Ball.meshRadius * 3 / Mathf.Sqrt(3.0f), Ball.meshRadius);

        public const int maxHoles = 6;
        
        /// <summary>
        /// Six pockets, matching maxHoles. Index i here refers to the same pocket as index i in
        /// holesCenters, holesLeftEdge and holesRightEdge.
        /// </summary>
        public readonly static Vector3[] holes = 
        { 
            new Vector3(-2.87f, 0.0f, -1.3349999f),
            new Vector3(0.0f, 0.0f, -1.4475f),
            new Vector3(2.87f, 0.0f, -1.3349999f),
            new Vector3(-2.87f, 0.0f, 1.3349999f),
            new Vector3(0.0f, 0.0f, 1.4475f),
            new Vector3(2.87f, 0.0f, 1.3349999f)
        };

        /// <summary>
        /// Each centre lies farther out than the matching holes entry, e.g. pocket 0 at (-3.02,
        /// -1.485) against (-2.87, -1.335).
        /// </summary>
        public readonly static Vector3[] holesCenters =
        {
            new Vector3(-3.02f, 0.0f, -1.485f),
            new Vector3(0.0f, 0.0f, -1.56f),
            new Vector3(3.02f, 0.0f, -1.485f),
            new Vector3(-3.02f, 0.0f, 1.485f),
            new Vector3(0.0f, 0.0f, 1.56f),
            new Vector3(3.02f, 0.0f, 1.485f)
        };

        /// <summary>
        /// Corner pockets have their two edge points on the two cushions meeting there, e.g. pocket
        /// 0 at (-3.02, -1.16) and (-2.695, -1.485). Middle pockets use x ±0.25.
        /// </summary>
        public readonly static Vector3[] holesLeftEdge =
        {
            new Vector3(-3.02f, 0.0f, -1.16f),
            new Vector3(-0.25f, 0.0f, -1.485f),
            new Vector3(2.695f, 0.0f, -1.485f),
            new Vector3(-2.695f, 0.0f, 1.485f),
            new Vector3(0.25f, 0.0f, 1.485f),
            new Vector3(3.02f, 0.0f, 1.16f)
        };

        public readonly static Vector3[] holesRightEdge =
        {
            new Vector3(-2.695f, 0.0f, -1.485f),
            new Vector3(0.25f, 0.0f, -1.485f),
            new Vector3(3.02f, 0.0f, -1.16f),
            new Vector3(-3.02f, 0.0f, 1.16f),
            new Vector3(-0.25f, 0.0f, 1.485f),
            new Vector3(2.695f, 0.0f, 1.485f)
        };
        
        /// <summary>
        /// oppositeHoles[i] = 5 - i, so each corner pairs with the diagonally opposite corner and
        /// each middle pocket with the other middle pocket.
        /// </summary>
        public readonly static int[] oppositeHoles = { 5, 4, 3, 2, 1, 0 };
    }

    public static class Ball
    {
        /// <summary>
        /// Ball indices run 0–15. BallNumber's loop leaves index 0 out.
        /// </summary>
        public const int maxBalls = 16;
        public const float meshRadius = 0.075f;
        public const int meshSlices = 20;
    }

    public static class Camera
    {
        /// <summary>
        /// The default radius 4 lies inside the 1.5–5 range that ZoomInOut clamps to.
        /// </summary>
        public const float defaultRadius = 4.0f;
        public const float defaultLongitude = 30.0f;
        public const float defaultLatitude = -90.0f;

        public const float minRadius = 1.5f;
        public const float maxRadius = 5.0f;
        public const float headsUpHeigh = 5.0f;
        public const float lookAtHeigh = 0.3f;
    }

    public static class Tags
    {
        public const string shot = "Shot";
        /// <summary>
        /// Looked up with FindChild, so the number label child must carry exactly this name.
        /// </summary>
        public const string ballNumber = "Number";
        public const string details = "Details";
    }

    public static class Controller
    {
        public const float flickPowerMultiplier = 0.00006f;
        public const float zoomSensitivity = 3.0f;
        public const float scrollSensitivity = 1.0f;
        public const float ballInHandSensitivity = 60f;
        public const float pointerSensitivityX = 0.01f;
        public const float pointerSensitivityY = 0.01f;
        public const float shotPowerIncrease = 0.015f;
        public const float minimumShotPower = 0.1f;
        public const float moveKeysSensitivity = 0.02f;
        public const float preciseAimingMultiplier = 0.1f;
        public const float pickerAngle = 10.0f;
    }

    public static class PlayerActions
    {
        /// <summary>
        /// The action ids run from 1 to maxActions, with no id 0.
        /// </summary>
        public const int maxActions = 4;
        public const int BallInHandBase = 1;
        public const int BallInHandAnywhere = 2;
        public const int SpotBall = 3;
        public const int SpotHole = 4;
    }

    public static class Cue
    {
        public const float minAnimationTime = 0.25f;
        public const float adjustmentScreenMultiplier = 0.05f;
        public const float adjustmentShotMultiplier = 50.0f;
        public const float lenght = 2.9f;
        /// <summary>
        /// CameraScript adds this to the cue's pitch when leaving heads-up view.
        /// </summary>
        public const float underCameraAngle = 10.0f;
        public const float minElevation = 2.0f;
        public const float maxElevation = 90.0f;
        public const float minDistanceFromBall = 0.02f;
        public const float thickness = 0.007f;
    }

    public class Physic
    {
        public const float shotToEnergyMultiplier = 5.2f;
        public const float velocityLoss = 0.008f;
        public const float curveLoss = 0.00008f;
        public const float curveMultiplier = 0.1f;
        /// <summary>
        /// Ball.ApplyCurve adds 120 times the curve to the velocity, e.g. a curve x of 0.001 adds
        /// 0.12.
        /// </summary>
        public const float curvePostCollisionMultiplier = 120f;
        public const float bounceTransfer = 0.97f;
        public const float velocityLossOnWallHit = 5.0f;
        public const float adjustmentToVelocitySwerve = -0.0005f;
        public const float adjustmentToVelocityFollow = 0.00027f;
        public const float adjustmentToSquirt = 0.5f;
        public const float shotToSlideDistanceMultiplier = 1.0f;
    }

    public static class General
    {
        /// <summary>
        /// These are tan 60° = √3 and tan 30° = 1/√3.
        /// </summary>
        public const float tg60 = 1.732051f;
        public const float tg30 = 0.577350f;
        /// <summary>
        /// Ball.IsMoving uses this as its threshold on the summed absolute X and Z velocity.
        /// </summary>
        public const float deltaError = 0.000001f;
        public const float deltaErrorBig = 0.05f;
        public const int defaultScreenUnit = 40;
        public const float selectedBallArrowRotationSpeed = 100.0f;
    }

    public class PlayerData
    {
        public const int moneyToAddEachDay = 1000;
        /// <summary>
        /// Day, then month, then a four-digit year.
        /// </summary>
        public const string datePattern = "dd/MM/yyyy";
        public const int maxDailyLogins = 3;
        public const int maxPlayerNameLenght = 25;
        public const int maxPlayerProfiles = 8;

        public const string playedProfileKeyPrefix = "Player";
        public const string selectedProfile = "selectedProfile";
        public const string lastLoginDate = "lastLoginDate";
        public const string dailyLoginsCount = "dailyLoginsCount";

        public class Settings
        {
            /// <summary>
            /// Equals the count of setting keys below: five.
            /// </summary>
            public const int maxSettings = 5;
            public const string assistArrow = "assistArrow";
            public const string ballNumbers = "BallNumbers";
            public const string highDetails = "HighDetails";
            public const string soundsVolume = "SoundsVolume";
            public const string musicVolume = "MusicVolume";
        }
    }

    public static class GameStorage
    {
        public const string playerProfilesId = "PlayerProfilesId";
        public const string playerProfilesData = "PlayerProfilesData";
        /// <summary>
        /// Profile records and their fields use different separators, '|' and ';'.
        /// </summary>
        public const char playerProfilesDelimiter = '|';
        public const char playerProfilesDataDelimiter = ';';
    }

    public static class Opponents
    {
        public enum OpponentId
        {
            StefanAlkatraz,
            NinjaCommando,
            SuperWymiatacz
        }
    }

    public class AI
    {
        public const float angleMultiplier = 7.0f;
        public const float distanceMultiplier = 7.0f;
        public const float directShotMultipier = 1.5f;
        public const float cueBallReflectionMultipier = 1.2f;
        public const float targetBallReflectionMultipier = 1.2f;
        public const float distanceToVelocityMultiplier = 0.1f;
        public const float minDotCollision = 0.2f;
        public const float minDotCollisionWithReflection = 0.3f;
        /// <summary>
        /// The score chances rise in steps of 0.25, from 0.25 to 1.0.
        /// </summary>
        public const float chanceToScoreEasy = 0.25f;
        public const float chanceToScoreMedium = 0.5f;
        public const float chanceToScoreHard = 0.75f;
        public const float chanceToScoreExtreme = 1.0f;
        public const float chanceToMissHardShot = 0.2f;
        /// <summary>
        /// The think time is drawn from the unsigned range 500 to 1500.
        /// </summary>
        public const uint thinkTimeMin = 500;
        public const uint thinkTimeMax = 1500;
        public const float cueElevationMin = 0.0f;
        public const float cueElevationMax = 45.0f;
        public const float cueAnimationTime = 1.0f;
    }

    public class Audio
    {
        public const float maxHeardSoundDistance = 20.0f;
        public const float soundMultiplier = 0.01f;
        public const float defaultSoundsVolume = 1.0f;
        /// <summary>
        /// The default music volume of 0.4 is above the 0.05 threshold that Audio uses to start or
        /// stop music.
        /// </summary>
        public const float defaultMusicVolume = 0.4f;
        public const float soundVolumeMultiplier = 1.0f;
    }
}

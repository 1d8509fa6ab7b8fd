/*
 * Shared enumerations for AI shot choice, turn permissions, game flow and mode, UI menus, layout
 * alignment, animation easing and looping, and tournament size.
 */
using UnityEngine;

public enum AIAlgorithms {DirectShot, CueBallReflection, TargetBallReflection, CueBallPostCollisionPath};
public enum ActorPermissons { Shot, BallInHandBase, BallInHandAnywhere, SpotBall, SpotHoleFoot, SpotHoleAnywhere };
public enum DedicatedForActor { Both, First, Second, None };
public enum GameDifficulty { Easy, Medium, Hard, Extreme }
public enum GameMode { Multiplayer, Quickshot, Tournament}
public enum GameState { Beginning, FirstActor, SecondActor, GameFinished }
public enum HorizontalAlignment { Left, Center, Right }
public enum Interpolation {Linear, Smoothstep, Squared, InverseSquared}
public enum LoopPass {Once, OnceBackAndForth, OnceReverse, Repeat, RepeatReverse, RepeatBackAndForth, RepeatBackAndForthReverse}
public enum ScreenOrientation { Landscape, Portrait }
public enum UIState { Intro, MainMenu, GameMenu, RankingMenu, SettingsMenu, ProfilesMenu, AchievementsMenu, LevelMenu, CreditsMenu, CashMenu, TournamentTreeMenu, TournamentSelectMenu }
public enum VerticalAlignment { Top, Center, Bottom }
/// <summary>
/// Each member's value is its player count, so casting to int gives the bracket size, for example
/// (int)Players_16 is 16.
/// </summary>
public enum TournamentType { Players_4 = 4, Players_8 = 8, Players_16 = 16, Players_32 = 32, Players_64 = 64 }

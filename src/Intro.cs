/*
 * Declares an empty singleton component for the intro that also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Intro : Singleton<Intro>
{
}

using System.Collections.Generic;
using UnityEngine;

public static class Utility
{
    public static void Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; --i)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    /// <summary>
    /// Removes and returns the last element.
    /// </summary>
    public static T Pop<T>(this List<T> list)
    {
        T last = list[list.Count - 1];
        list.RemoveAt(list.Count - 1);
        return last;
    }

    public static float Clamp(float value, float min, float max)
    {
        return Mathf.Clamp(value, min, max);
    }

    /// <summary>
    /// The same direction at the given lenght; a zero vector stays zero.
    /// </summary>
    public static Vector3 ClampLenght(Vector3 vector, float lenght)
    {
        return Vector3.Normalize(vector) * lenght;
    }

    /// <summary>
    /// Wraps an angle into -180..180 degrees.
    /// </summary>
    public static float ClampAngleDeg(float angle)
    {
        angle = angle % 360.0f;
        if (angle > 180.0f)
        {
            angle -= 360.0f;
        }
        else if (angle < -180.0f)
        {
            angle += 360.0f;
        }
        return angle;
    }

    public static float ClampAngleDeg(float angle, float min, float max)
    {
        return Clamp(ClampAngleDeg(angle), min, max);
    }

    /// <summary>
    /// Whether the line through the origin along direction crosses the segment a-b, in the XZ
    /// plane: a and b lie on different sides of it, or on it.
    /// </summary>
    public static bool IntersectsXZLine(Vector3 direction, Vector3 a, Vector3 b)
    {
        float sideA = direction.x * a.z - direction.z * a.x;
        float sideB = direction.x * b.z - direction.z * b.x;
        return sideA * sideB <= 0.0f;
    }
}

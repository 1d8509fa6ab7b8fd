using UnityEngine;

/// <summary>
/// A struct, so a fresh array of them can be filled in place with FromVector3.
/// </summary>
public struct Vector3Wrapper
{
    public float x;
    public float y;
    public float z;

    public void FromVector3(Vector3 vector)
    {
        x = vector.x;
        y = vector.y;
        z = vector.z;
    }

    public Vector3 ToVector3()
    {
        return new Vector3(x, y, z);
    }
}

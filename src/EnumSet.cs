using System.Collections.Generic;

/// <summary>
/// A set of enum values kept as a bit mask, one bit per value, so Export fits in a single int.
/// </summary>
public class EnumSet<T> where T : struct, System.Enum
{
    private int mask = 0;

    public void Set(List<T> values)
    {
        mask = 0;
        foreach (T value in values)
        {
            mask |= Bit(value);
        }
    }

    public bool Get(T value)
    {
        return (mask & Bit(value)) != 0;
    }

    public void Clear()
    {
        mask = 0;
    }

    public int Export()
    {
        return mask;
    }

    public void Import(int value)
    {
        mask = value;
    }

    private static int Bit(T value)
    {
        return 1 << System.Convert.ToInt32(value);
    }
}

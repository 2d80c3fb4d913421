/*
 * Holds a width and height pair compared by exact float equality. The hash mixes x times 31 with
 * y, so equal pairs hash alike.
 */
using UnityEngine;

// A picture shape such as 4 : 3; 0 : 0 is free.
public struct AspectRatio
{
    public float x;
    public float y;

    public AspectRatio(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public Vector2 ToVector2()
    {
        return new Vector2(x, y);
    }

    public override bool Equals(object obj)
    {
        return obj is AspectRatio other && other.x == x && other.y == y;
    }

    public override int GetHashCode()
    {
        return x.GetHashCode() * 31 + y.GetHashCode();
    }
}

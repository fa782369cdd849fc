using UnityEngine;

/// <summary>
/// Small shared calculations. Facing follows the sign of localScale.x: positive faces right.
/// </summary>
public static class HelperFunctions
{
    /// <summary>
    /// Distance between two values on one axis, always zero or more.
    /// </summary>
    public static float GetDistance(float a, float b)
    {
        return Mathf.Abs(a - b);
    }

    public static float GetMiddle(float a, float b)
    {
        return (a + b) * 0.5f;
    }

    /// <summary>
    /// True when obj faces away from target and must turn to face it.
    /// </summary>
    public static bool IsNeedFlip(Transform target, Transform obj)
    {
        return IsNeedFlip(target.position.x, obj);
    }

    /// <summary>
    /// True when obj faces away from posX; a position straight above or below needs no flip.
    /// </summary>
    public static bool IsNeedFlip(float posX, Transform obj)
    {
        return (obj.localScale.x > 0 && posX < obj.position.x)
            || (obj.localScale.x < 0 && posX > obj.position.x);
    }

    /// <summary>
    /// True when each of the two faces the other.
    /// </summary>
    public static bool IsFacingEachOther(Transform a, Transform b)
    {
        return !IsNeedFlip(b, a) && !IsNeedFlip(a, b) && a.localScale.x * b.localScale.x < 0;
    }

    /// <summary>
    /// Fits the sprite into a square of defaultSize keeping its aspect ratio: a 200x100 sprite in
    /// a 64 box gets 64x32. Without a sprite the whole square is used.
    /// </summary>
    public static Vector2 GetIdealImageSize(Sprite sprite, float defaultSize)
    {
        if (sprite == null)
        {
            return new Vector2(defaultSize, defaultSize);
        }

        float width = sprite.rect.width;
        float height = sprite.rect.height;
        if (width <= 0f || height <= 0f || width == height)
        {
            return new Vector2(defaultSize, defaultSize);
        }

        if (width > height)
        {
            return new Vector2(defaultSize, defaultSize * height / width);
        }

        return new Vector2(defaultSize * width / height, defaultSize);
    }
}

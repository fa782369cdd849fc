/*
 * Bit masks for the Enemy and Wall layers, computed once at class initialization.
 */
using UnityEngine;

public static class LayerMasks
{
    public static int Enemy = LayerMask.GetMask("Enemy");
    public static int Wall = LayerMask.GetMask("Wall");
}

/*
 * Plain data holder: a damage flag, damage amount and damage time.
 */
using UnityEngine;

public class Box : MonoBehaviour
{
    public bool damaging = false;
    public int damage;
    public float damageTime;
}

/*
 * A three-way answer: Empty is 0 and the default, then Yes and No.
 */
using UnityEngine;

public enum YesNo
{
    Empty = 0,
    Yes,
    No
}

/*
 * Holds inspector references to a loading canvas and splash-screen prefab; no behaviour.
 */
using UnityEngine;

public class NintendoSwitchSettings : MonoBehaviour
{
    [SerializeField]
    private Canvas loadingCanvas;
    [SerializeField]
    private GameObject splashScreenPrefab;
}

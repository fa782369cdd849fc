/*
 * Credits screen where any menu input quits the application; the input actions are created and
 * enabled in Start.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class UICredits : MonoBehaviour
{
    [HideInInspector] public MenuInputActions controls;

    private void Start()
    {
        controls = new MenuInputActions();

        //Button Events
        controls.menu.any.performed += ctx => InputAction_Any();

        controls.Enable();
    }

    private void InputAction_Any()
    {
        //Quit the game
        Application.Quit();
    }
}

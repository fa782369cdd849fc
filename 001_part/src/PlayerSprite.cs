/*
 * Swaps the three run frames for walk frames while the player is walking. LateUpdate runs after
 * the Animator has set this frame's sprite, so the replacement is what gets drawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSprite : MonoBehaviour
{
    [SerializeField] private List<Sprite> walkSpriteList;

    private Player pScript;
    private SpriteRenderer sRenderer;

    private void Awake ()
    {
        pScript = GetComponent<Player>();
        sRenderer = GetComponent<SpriteRenderer>();
    }

    private void LateUpdate ()
    {
        // The swap happens only in the Walk move state; other states keep the animator's run
        // frames.
        if (pScript.MoveState_Get() == PlayerMoveState.Walk)
        {
            // Frames are matched by sprite name, so walkSpriteList must hold at least three
            // sprites in run-frame order: "player-run-1" maps to index 0, and so on.
            if (sRenderer.sprite.name == "player-run-1")
            {
                sRenderer.sprite = walkSpriteList[0];
            }
            else if (sRenderer.sprite.name == "player-run-2")
            {
                sRenderer.sprite = walkSpriteList[1];
            }
            else if (sRenderer.sprite.name == "player-run-3")
            {
                sRenderer.sprite = walkSpriteList[2];
            }
        }
    }
}

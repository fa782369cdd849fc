/*
 * Draws an afterimage trail behind a character using a fixed set of SpriteRenderers. A coroutine
 * keeps a list of remnants, with at most one per renderer. Each physics step it adds one remnant,
 * shifts every sprite and offset back one slot, and fills slot 0 with the main sprite and the
 * movement since the last step. Exiting gradually removes one remnant per step from the end until
 * none remain. Disabling stops the coroutine and hides every renderer at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterSpriteRemnant : MonoBehaviour {

    /// <summary>
    /// One trail frame: the sprite to show and its local offset.
    /// </summary>
    public class SpriteRemnant {
        public Sprite sprite;
        public Vector3 localPos;

        public SpriteRemnant() {
        }
        public SpriteRemnant(Sprite sprite, Vector3 localPos) {
            SetNewDetails(sprite, localPos);
        }

        public void SetNewDetails(Sprite sprite, Vector3 localPos) {
            this.sprite = sprite;
            this.localPos = localPos;
        }
    }

    [SerializeField] private Transform mainTransform;

    [SerializeField] private SpriteRenderer mainSrenderer;
    [SerializeField]
    [Tooltip("Most recent frame is the first index.")]
    private List<SpriteRenderer> listSrenderer;

    Coroutine coroutine_SpriteRemnant;
    bool spriteRemnantCo_exitGradually;

    public void Coroutine_SpriteRemnant_Start() {
        // Clears a pending gradual exit even while the trail is running, so calling this mid-exit
        // makes the trail grow again.
        spriteRemnantCo_exitGradually = false;
        if (coroutine_SpriteRemnant != null) {
            return;
        }
        coroutine_SpriteRemnant = StartCoroutine(Coroutine_SpriteRemnant());
    }
    public void Coroutine_SpriteRemnant_ExitGradually() {
        spriteRemnantCo_exitGradually = true;
    }
    /// <summary>
    /// Stops the trail and hides the renderers, so that the next start begins a new trail.
    /// </summary>
    public void Coroutine_SpriteRemnant_DisableInstantly() {
        spriteRemnantCo_exitGradually = false;
        if (coroutine_SpriteRemnant != null) {
            StopCoroutine(coroutine_SpriteRemnant);
            coroutine_SpriteRemnant = null;
        }
        foreach (SpriteRenderer sRenderer in listSrenderer) {
            sRenderer.gameObject.SetActive(false);
        }
    }

    IEnumerator Coroutine_SpriteRemnant() {

        List<SpriteRemnant> listSpriteRemnants = new List<SpriteRemnant>();
        // Holds the position from the previous step; the difference from it gives slot 0's offset.
        Vector3 mainPos = transform.position;

        while (true) {

            if (spriteRemnantCo_exitGradually) {
                if (listSpriteRemnants.Count > 0) {
                    // Removes the last and oldest remnant and hides its renderer. Once none are
                    // left the loop ends and the handle is cleared.
                    int listIndex = listSpriteRemnants.Count - 1;
                    listSrenderer[listIndex].gameObject.SetActive(false);
                    listSpriteRemnants.RemoveAt(listIndex);
                }
                if (listSpriteRemnants.Count <= 0) {
                    break;
                }
            }
            else if (listSpriteRemnants.Count < listSrenderer.Count) {
                // Adds one remnant per step until every renderer is in use, so the trail lengthens
                // over its first steps.
                listSpriteRemnants.Add(new SpriteRemnant());
                listSrenderer[listSpriteRemnants.Count - 1].gameObject.SetActive(true);
            }

            // Runs from the end so that each slot copies its neighbour's previous values before
            // that neighbour is overwritten.
            for (int i = listSpriteRemnants.Count - 1; i >= 0; i--) {

                if(i == 0) {
                    listSpriteRemnants[0].SetNewDetails(mainSrenderer.sprite, mainPos - transform.position);
                    // The x offset is negated when mainTransform's scale x is negative.
                    if(mainTransform.localScale.x < 0) {
                        listSpriteRemnants[0].localPos.x *= -1;
                    }
                }
                else {
                    listSpriteRemnants[i].SetNewDetails(listSpriteRemnants[i-1].sprite, listSpriteRemnants[i-1].localPos);
                    // Only x is scaled, by 1.75 per slot. Example: a steady offset of 0.2 settles
                    // the slots at 0.2, 0.35 and about 0.61.
                    listSpriteRemnants[i].localPos.x = listSpriteRemnants[i].localPos.x + (listSpriteRemnants[i].localPos.x * 0.75f);
                }
            }

            for (int i = 0; i < listSpriteRemnants.Count; i++) {
                SetSpriteRemnant(listSrenderer[i], listSpriteRemnants[i]);
            }
            mainPos = transform.position;

            yield return new WaitForFixedUpdate();
        }
        spriteRemnantCo_exitGradually = false;
        coroutine_SpriteRemnant = null;
    }

    private void SetSpriteRemnant(SpriteRenderer spriteObjToSet, SpriteRemnant spriteRemnant) {
        spriteObjToSet.sprite = spriteRemnant.sprite;
        spriteObjToSet.transform.localPosition = spriteRemnant.localPos;
    }
}

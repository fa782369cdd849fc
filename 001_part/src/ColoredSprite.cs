/*
 * Copies the parent renderer's sprite every LateUpdate and restores its starting local position
 * when disabled.
 */
using UnityEngine;

public class ColoredSprite : MonoBehaviour
{
    private Vector3 defaultPos;
    public SpriteRenderer parent_sRenderer;
    private SpriteRenderer sRenderer;

    private void Awake()
    {
        sRenderer = GetComponent<SpriteRenderer>();
        defaultPos = transform.localPosition;
    }

    private void LateUpdate()
    {
        sRenderer.sprite = parent_sRenderer.sprite;
    }

    private void OnDisable()
    {
        transform.localPosition = defaultPos;
    }
}

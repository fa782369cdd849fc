using UnityEngine;

/// <summary>
/// The world-space canvas (the object tagged WorldCanvas). Floating texts over characters come
/// from the object pool and are laid on transformLayer, so they stay where they were made in the
/// world.
/// </summary>
public class UIControllerWorld : MonoBehaviour
{
    [Tooltip("Parent of the pooled texts shown in the world.")]
    public Transform transformLayer;

    private SceneController sceneController;

    private void SetInitials()
    {
        if (sceneController != null)
        {
            return;
        }

        GameObject cameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = cameraParent.GetComponent<SceneController>();
    }

    public void Create_EmotionPositive(Vector3 pos)
    {
        Create(ObjPool_UIType.TextItem_EmotionPositive, pos);
    }

    public void Create_EmotionNegative(Vector3 pos)
    {
        Create(ObjPool_UIType.TextItem_EmotionNegative, pos);
    }

    /// <summary>
    /// The text shown where an enemy's shield takes a hit.
    /// </summary>
    public void Create_Shield(Vector3 pos)
    {
        Create(ObjPool_UIType.TextItem_Multiplier_Shield, pos);
    }

    private void Create(ObjPool_UIType type, Vector3 pos)
    {
        SetInitials();

        // The pool hands nothing out during a scene change; then no text is shown.
        sceneController.objectPool.GetObj_UI(type, 1, pos.x, pos.y);
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates a set of pooled effects around this object, for example the dust of a crushing
/// platform when it lands.
/// </summary>
public class EffectCreator : MonoBehaviour
{
    [System.Serializable]
    public class EffectDetail
    {
        public EffectType effectType;
        [Tooltip("From this object's position.")]
        public Vector3 offset;
        [Tooltip("1 faces right, -1 left.")]
        public int direction = 1;
    }

    [SerializeField] List<EffectDetail> listEffects = new List<EffectDetail>();

    SceneController sceneController;

    /// <summary>
    /// True when at least one effect was created; none are during a scene transition.
    /// </summary>
    public bool CreateEffects()
    {
        if (sceneController == null)
        {
            sceneController = GameObject.FindGameObjectWithTag("MainCameraParent").GetComponent<SceneController>();
        }

        bool created = false;
        foreach (EffectDetail detail in listEffects)
        {
            Vector3 pos = transform.position + detail.offset;
            GameObject effect = sceneController.objectPool.GetObj_Effect(detail.effectType, detail.direction, pos.x, pos.y, pos.z);
            if (effect != null)
            {
                created = true;
            }
        }

        return created;
    }
}

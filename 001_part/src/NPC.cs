using UnityEngine;

/// <summary>
/// A non-enemy character that speaks in dialogues. speakerID matches the dialogue's speaker,
/// speakerVisual is the name shown, and canvas holds its dialogue box.
/// </summary>
public class NPC : MonoBehaviour
{
    public string speakerID;
    public string speakerVisual;
    public EnemyCanvas canvas;

    [SerializeField] Animator anim;

    void Awake()
    {
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }
    }

    public void Anim_TalkStart()
    {
        if (anim == null)
        {
            return;
        }

        anim.SetBool("talk", true);
    }

    public void Anim_TalkEnd()
    {
        if (anim == null)
        {
            return;
        }

        anim.SetBool("talk", false);
    }
}

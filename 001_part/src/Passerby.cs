/*
 * Walks a sprite sideways at a random speed. When it drifts more than 30 units from the player, it
 * is moved to the opposite side of the player. Its direction is fixed in Awake from the sprite's
 * flipX. Each relocation picks a new speed, which also drives the walk animation.
 */
using UnityEngine;

public class Passerby : MonoBehaviour
{
    public Vector2 speed;
    SpriteRenderer sRenderer;
    Animator anim;
    SceneController sceneScript;
    GameObject player;
    float speedCur;
    bool toLeft;

    void Awake()
    {
        GameObject camParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = camParent.GetComponent<SceneController>();

        sRenderer = GetComponentInChildren<SpriteRenderer>();
        anim = GetComponentInChildren<Animator>();

        if(sRenderer.flipX == true)
        {
            toLeft = true;
        }

        SetSpeed();
    }
    void Start()
    {
        player = sceneScript.player;
    }

    void Update()
    {
        if(player != null)
        {
            float distFromPlayer = Vector2.Distance(transform.position, player.transform.position);

            if(distFromPlayer > 30)
            {
                
                if(transform.position.x > player.transform.position.x) //Right of player
                {
                    // Mirrors across the player on x while keeping y and z. For example, at 32
                    // units to the right, the new x is player.x minus a value from 27 to 31, which
                    // is inside the 30-unit limit again.
                    transform.position = new Vector3(player.transform.position.x - (distFromPlayer - Random.Range(1f, 5f)), transform.position.y, transform.position.z);

                }else //Left of player
                {
                    transform.position = new Vector3(player.transform.position.x + (distFromPlayer - Random.Range(1f, 5f)), transform.position.y, transform.position.z);

                }
                
                SetSpeed();
            }
        }
    }

    void FixedUpdate()
    {
        if(toLeft == true)
        {
            // Translate works in local space by default and transform.right is a world direction,
            // so the movement follows right only while the object is unrotated.
            transform.Translate(transform.right * -1 * speedCur * Time.fixedDeltaTime);

        }else
        {
            transform.Translate(transform.right * speedCur * Time.fixedDeltaTime);
        }

    }

    void SetSpeed()
    {
        // The float Random.Range includes both ends; speed.x is the lower bound and speed.y the
        // upper.
        speedCur = Random.Range(speed.x, speed.y);
        anim.SetFloat("walk_speed", speedCur);
    }

}

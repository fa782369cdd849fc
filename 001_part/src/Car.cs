/*
 * Moves a pooled car sideways across the camera view and hands control back to its spawner. On
 * enable it picks a random speed between speed.x and speed.y and, if sound is on, starts a normal
 * or police fly sound on soundParent; OnDisable stops that sound. FixedUpdate moves the car along
 * its right axis, reversed when toLeft, but only while the scene has a player. Once the car passes
 * camDifX beyond the camera's x on the side it is heading toward, it asks the parent CarSpawner
 * for the next car and deactivates itself.
 */
using UnityEngine;
using FMOD.Studio;

public class Car : MonoBehaviour
{
    public Vector2 speed;
    //Sound
    [Header("Sound")]
    [SerializeField]
    private bool soundOn;
    [SerializeField]
    private SoundParent soundParent;
    [SerializeField]
    private bool police;

    float speedCur;
    [HideInInspector] public bool toLeft;
    EventInstance soundInstance;

    SpriteRenderer sRenderer;
    Animator anim;
    SceneController sceneScript;
    CarSpawner carSpawner;

    void Awake()
    {
        SetInitials();
    }

    void SetInitials()
    {
        // Returns once sceneScript is set, so SetSpeed can call this on every enable while the
        // lookups happen only once.
        if(sceneScript != null)
        {
            return;
        }
        GameObject cameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = cameraParent.GetComponent<SceneController>();
        sRenderer = GetComponentInChildren<SpriteRenderer>();
        carSpawner = GetComponentInParent<CarSpawner>();
    }

    void OnEnable()
    {
        SetSpeed();
        if (soundOn)
        {
            if (police)
            {
                soundInstance = sceneScript.soundScript.Play_CarFly_Police(soundParent.gameObject);
            }
            else
            {
                soundInstance = sceneScript.soundScript.Play_CarFly(soundParent.gameObject);
            }
        }
    }

    void OnDisable()
    {
        sceneScript.soundScript.StopEventInstance(soundInstance);
    }

    void FixedUpdate()
    {
        if(sceneScript.player != null)
        {
            if (toLeft)
            {
                transform.Translate(transform.right * -1 * speedCur * Time.fixedDeltaTime);
            }
            else
            {
                transform.Translate(transform.right * speedCur * Time.fixedDeltaTime);
            }


            // Example: with the camera at x 10 and camDifX 15, a car heading left leaves below x
            // -5, and a car heading right leaves above x 25.
            if (toLeft && transform.position.x < carSpawner.sceneScript.cam.transform.position.x - carSpawner.camDifX || 
                !toLeft && transform.position.x > carSpawner.sceneScript.cam.transform.position.x + carSpawner.camDifX)
            {
                carSpawner.StartCarSpawn();
                gameObject.SetActive(false);
            }
        }
    }

    void SetSpeed()
    {
        SetInitials();
        speedCur = Random.Range(speed.x, speed.y);
    }

    public void SetDirection(bool toLeft)
    {
        this.toLeft = toLeft;
        // Negates scale x only when its sign disagrees with the new direction. A positive scale
        // turned left becomes negative, a negative scale turned right becomes positive, and any
        // other case keeps the scale.
        if(transform.localScale.x > 0 & toLeft)
        {
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }else if(transform.localScale.x < 0 && !toLeft)
        {
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }
    }
}

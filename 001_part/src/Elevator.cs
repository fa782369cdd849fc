/*
 * Moves a platform down while weighted objects rest on it and back up to its starting height once
 * they leave. Contacts arrive through the public AddToList and RemoveFromList, which add Weight
 * component values to curWeight. FixedUpdate sinks the platform at a rate set by curWeight; after
 * a delay coroutine sets toUp, it raises it at upSpeed and clamps it at the Y recorded in Awake.
 * Falling below y -8 resets the weight and starts a shorter delay through InstantUp. Red and green
 * light objects and FMOD sound instances follow this state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Elevator : MonoBehaviour
{
    // elevator only goes to up.
    // weight system makes it goes down, but if its defaultWeight is not 0 then it never goes up.

    public bool useWeightSystem;
    [SerializeField][Range(0f, 100f)] float defaultWeight;
    [SerializeField][Range(0f, 10f)] float upSpeed;
    [SerializeField][Range(0f, 0.1f)] float weightMultiplier;

    [SerializeField][Range(0f, 5f)] float beforeUpCool;
    [SerializeField][Range(0f, 1f)] float beforeUpCoolInstant;

    [Header("Light")]
    [SerializeField] GameObject redLight;
    [SerializeField] GameObject greenLight;

    [HideInInspector] public SoundParent soundParent;
    public bool reachedDestination { get; set; }
    /// <summary>
    /// Starting height taken in Awake; the rise snaps to it and stops.
    /// </summary>
    float upLimitY;
    /// <summary>
    /// Includes defaultWeight, and RemoveFromList never lets it drop below that.
    /// </summary>
    float curWeight;

    Coroutine beforeUpCoroutine;
    bool toUp;
    /// <summary>
    /// While true, FixedUpdate does not sink the platform and RemoveFromList does not start the
    /// normal delay.
    /// </summary>
    bool instantUpActive;

    FMOD.Studio.EventInstance soundInstance_Move;

    /// <summary>
    /// Holds every touching object, including ones with no Weight component, and any entry keeps
    /// RemoveFromList from arming the rise.
    /// </summary>
    ArrayList contactList;
    protected SceneController sceneController;
    private void Awake()
    {
        GameObject cameraHolder = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = cameraHolder.GetComponent<SceneController>();

        contactList = new ArrayList();
        upLimitY = transform.position.y;
        curWeight = defaultWeight;
        UpdateLights();
    }

    // go up itself
    private void FixedUpdate()
    {
        // if falled from map
        if (useWeightSystem == true && transform.position.y < -8f)
        {
            // Weight and contacts are reset; if an instant-up delay is already running, rising is
            // allowed at once instead.
            curWeight = defaultWeight;
            contactList.Clear();
            UpdateLights();

            if (instantUpActive == false)
            {
                InstantUp();
            }
            else
            {
                toUp = true;
            }
        }

        // ---

        // if there is a weight on it, then go down
        if (curWeight > 0 && reachedDestination == false && instantUpActive == false)
        {
            // Sinking wins over rising, and the return skips the rise in the same step. Example:
            // curWeight 20 with weightMultiplier 0.05 sinks 1 unit per second.
            toUp = false;
            BeforeUpCoolCoroutine_Stop();

            transform.Translate(Vector2.down * (curWeight * weightMultiplier) * Time.fixedDeltaTime);
            return;
        }

        // ---
        
        // if ready, go up itself
        if (transform.position.y < upLimitY && toUp == true)
        {
            transform.Translate(Vector2.up * upSpeed * Time.fixedDeltaTime);

            if (transform.position.y >= upLimitY)
            {
                // Overshoot is snapped back to upLimitY and the rise ends.
                transform.position = new Vector3(transform.position.x, upLimitY, transform.position.z);
                toUp = false;
            }
        }
    }

    // add when weighted object collided it
    public void AddToList(GameObject obj)
    {
        if (useWeightSystem == false) { return; }

        // Duplicates are ignored, so an object's weight is added once.
        if (contactList.Contains(obj) == false)
        {
            contactList.Add(obj);

            Weight weightController = obj.GetComponent<Weight>();
            if (weightController != null)
            {
                float oldWeight = curWeight;
                curWeight += weightController.weight;

                // order below is important
                
                // start initial elevator weight sound.
                if (reachedDestination == false && oldWeight <= defaultWeight && curWeight > defaultWeight)
                {
                    // Example with defaultWeight 0: a first object of weight 5 goes from 0 to 5
                    // and plays the start sound; a second object starts from 5 and plays nothing.
                    Sound_Play_ElevatorWeightStart();
                }
            }

            UpdateLights();
        }
    }

    // remove when weighted object leave it
    public void RemoveFromList(GameObject obj)
    {
        if (useWeightSystem == false) { return; }

        if (contactList.Contains(obj) == true)
        {
            contactList.Remove(obj);

            Weight weightController = obj.GetComponent<Weight>();
            if (weightController != null)
            {
                curWeight -= weightController.weight;
            }

            // if all object left it, reset to up

            if (curWeight < defaultWeight)
            {
                // Clamp at defaultWeight.
                curWeight = defaultWeight;
            }

            UpdateLights();

            // ---

            if (contactList.Count <= 0 && 
                curWeight <= 0 && 
                instantUpActive == false && 
                toUp == false)
            {
                // Reached only with no contacts and a weight of 0 or less, which the clamp above
                // allows only when defaultWeight is 0, and not during an instant up or an ongoing
                // rise.
                BeforeUpCoolCoroutine_Stop();

                if (gameObject.activeInHierarchy == true)
                {
                    beforeUpCoroutine = StartCoroutine(BeforeUpCoolCoroutine(beforeUpCool));
                }

                Sound_Stop_Move();
            }
        }
    }

    // instant up (when player falled from map, old weight values are transfered)
    public void InstantUp()
    {
        // Repeat calls while the instant delay runs are ignored.
        if (instantUpActive == true) { return; }

        instantUpActive = true;
        BeforeUpCoolCoroutine_Stop();
        beforeUpCoroutine = StartCoroutine(BeforeUpCoolCoroutine(beforeUpCoolInstant));

        // sound
        Sound_Stop_Move();
        Sound_Play_ElevatorWeightWarning();
    }

    // before up cooldown
    IEnumerator BeforeUpCoolCoroutine(float time)
    {
        // Ends by allowing the rise and clearing the instant flag, whichever delay started it.
        yield return new WaitForSeconds(time);

        // go to up!
        toUp = true;
        instantUpActive = false;
        beforeUpCoroutine = null;
    }
    void BeforeUpCoolCoroutine_Stop()
    {
        if (beforeUpCoroutine == null) { return; }

        StopCoroutine(beforeUpCoroutine);
        beforeUpCoroutine = null;
    }







    /// <summary>
    /// Swaps only the default part and keeps contact weight. Example: default 10 and curWeight 25
    /// with a new default of 4 gives 19. Lights are not refreshed here.
    /// </summary>
    public void DefaultWeight_Update(float newDefaultWight)
    {
        curWeight -= defaultWeight;
        defaultWeight = newDefaultWight;
        curWeight += defaultWeight;
    }

    public void SetReachedDestination(bool state)
    {
        reachedDestination = state;
        UpdateLights();
    }

    void UpdateLights()
    {
        if (useWeightSystem == false) { return; }

        // Green when nothing weighs it down or the destination is reached, red otherwise; nothing
        // changes without the weight system.
        if (curWeight <= 0 || reachedDestination == true)
        {
            ChangeToGreenLight();
        }
        else if (curWeight > 0)
        {
            ChangeToRedLight();
        }
    }
    void ChangeToRedLight()
    {
        if (useWeightSystem == false) { return; }

        greenLight.SetActive(false);
        redLight.SetActive(true);
    }
    void ChangeToGreenLight()
    {
        if (useWeightSystem == false) { return; }

        redLight.SetActive(false);
        greenLight.SetActive(true);
    }



    // ---

    // ---
    // ---

    // - sound below -

    public bool SetSoundParent()
    {
        // if have, then don't try to find
        if (soundParent != null) { return true; }

        // ---

        // if we don't have, then try to find
        soundParent = GetComponentInChildren<SoundParent>();

        // if found, return true
        if (soundParent != null)
        {
            return true;
        }

        // if not, return false
        // method can't continue
        return false;
    }
    /// <summary>
    /// Each sound method first resolves the cached child SoundParent and does nothing when there is
    /// none.
    /// </summary>
    public void Sound_Play_ElevatorStart()
    {
        if (SetSoundParent() == false) { return; }

        sceneController.soundScript.Play_Elevator_Start(soundParent.gameObject);

        Sound_Play_Move();
    }
    public void Sound_Play_ElevatorStop()
    {
        if (SetSoundParent() == false) { return; }

        sceneController.soundScript.Play_Elevator_Stop(soundParent.gameObject);

        Sound_Stop_Move();
    }
    public void Sound_Play_ElevatorWeightStart()
    {
        if (SetSoundParent() == false) { return; }

        sceneController.soundScript.Play_Elevator_WeightStart(soundParent.gameObject);

        Sound_Play_ElevatorWeightLoop();
    }
    public void Sound_Play_ElevatorWeightWarning()
    {
        if (SetSoundParent() == false) { return; }

        sceneController.soundScript.Play_Elevator_WeightWarning(soundParent.gameObject);
    }
    public void Sound_Play_ElevatorWeightLoop()
    {
        // The weight loop and the move loop share soundInstance_Move, so only one of them plays at
        // a time.
        if (soundInstance_Move.isValid() == true) { return; }
        if (SetSoundParent() == false) { return; }

        soundInstance_Move = sceneController.soundScript.Play_Elevator_WeightLoop(soundParent.gameObject);
    }
    public void Sound_Play_Move()
    {
        // The plain move loop is only for elevators without the weight system.
        if (useWeightSystem == true) { return; }
        if (soundInstance_Move.isValid() == true) { return; }
        if (SetSoundParent() == false) { return; }

        soundInstance_Move = sceneController.soundScript.Play_Elevator_MoveLoop(soundParent.gameObject);
    }
    void Sound_Stop_Move()
    {
        if (soundInstance_Move.isValid() == false) { return; }

        sceneController.soundScript.StopEventInstance(soundInstance_Move);
    }
}

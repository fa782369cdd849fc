/*
 * Spawns pooled blood effects and turns hits into floor spills that persist. CreateBloodParticle
 * takes a pooled particle from the scene's object pool, then asks CreateBloodSpill for a spill at
 * that particle's position. CreateBloodSpill rolls a damage-based chance and jitters the point. It
 * places the spill in the first active holder whose borders contain it, unless an exclude holder
 * also contains it, and reports it to the checkpoint controller. CreateBloodSpill_Custom rebuilds
 * such a saved spill without any roll. Every entry point returns early when blood is disabled in
 * the general settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class BloodEffectController : MonoBehaviour {

    [SerializeField]
    List<BloodSpillHolder> listBloodSpillHolders;

    [SerializeField]
    List<BloodSpillHolder> listBloodSpillHolders_Exclude;


    [Header("Randomization")]
    [SerializeField]
    AnimationCurve spillCreationChangeByDamage;

    [SerializeField]
    [Range(0, 2f)]
    float randomizeSpillPosX;
    [SerializeField]
    [Range(0, 2f)]
    float randomizeSpillPosY;



    /// <summary>
    /// SetInitials fills these once, with the holders active at Awake; holders activated later are
    /// never searched, and holders deactivated later stay in.
    /// </summary>
    List<BloodSpillHolder> listActiveBloodSpillHolders = new List<BloodSpillHolder>(); 
    List<BloodSpillHolder> listActiveBloodSpillHolders_Exclude = new List<BloodSpillHolder>(); 

    int bloodSpillsInScene;

    SceneController sceneController;



    void Awake ()
    {
        SetInitials();
    }

    void SetInitials()
    {
        // Needs an object tagged MainCameraParent carrying the SceneController whose object pool
        // and checkpoint controller the other methods use.
        GameObject mainCameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCameraParent.GetComponent<SceneController>();

        for (int i = 0; i < listBloodSpillHolders.Count; i++)
        {
            if(listBloodSpillHolders[i].gameObject.activeInHierarchy)
            {
                listActiveBloodSpillHolders.Add(listBloodSpillHolders[i]);
            }
        }

        for (int i = 0; i < listBloodSpillHolders_Exclude.Count; i++)
        {
            if (listBloodSpillHolders_Exclude[i].gameObject.activeInHierarchy)
            {
                listActiveBloodSpillHolders_Exclude.Add(listBloodSpillHolders_Exclude[i]);
            }
        }
    }
  




    public void CreateBloodParticle(BloodEffectType bloodEffectType, int direction, float posX, float posY, int damage = 100)
    {
        if (SaveSystem.Load_Settings_General().bloodDisabled)
            return;



        // Only the two particle types go through here; for any other type nothing is spawned and
        // no spill is tried.
        if(bloodEffectType != BloodEffectType.Particle180 && bloodEffectType != BloodEffectType.Particle360)
        {
            return;
        }


        

        Quaternion rot = Quaternion.identity;

        if(bloodEffectType == BloodEffectType.Particle180)
        {
            // Particle180 gets a -90 degree turn about X; Particle360 keeps the identity rotation.
            rot = Quaternion.Euler(-90, 0, 0);
        }

        GameObject objEffect = sceneController.objectPool.GetObj_Blood(bloodEffectType, direction, posX, posY, rot);

        // A null from the pool ends the call, so no spill is made without a particle.
        if (objEffect == null)
            return;


        // The spill starts from where the pool placed the particle, not from posX and posY
        // directly.
        CreateBloodSpill(objEffect.transform.position, direction, damage);
    }

    public void CreateBloodSpill(Vector3 originalPos, int direction, int damage = 100)
    {
        if (SaveSystem.Load_Settings_General().bloodDisabled)
            return;


        // Damage is capped at 100, so the curve is read no further right than 100; the default of
        // 100 reads that point.
        if (damage > 100)
            damage = 100;

        float spillChance = spillCreationChangeByDamage.Evaluate(damage);

        // The curve value acts as a percent: Random.Range(0, 101) yields 0 to 100, so a value of
        // 30 lets 31 of the 101 rolls through, and a value of 100 or more always passes.
        if (UnityEngine.Random.Range(0, 101) > spillChance)
        {
            return;
        }


        // X jitter runs from 0 to randomizeSpillPosX toward the facing side only, while Y jitter
        // spreads both ways; with randomizeSpillPosX 1 and direction -1 the spill moves between 0
        // and 1 unit left.
        float randomPosX = UnityEngine.Random.Range(0, randomizeSpillPosX);
        float randomPosY = UnityEngine.Random.Range(-randomizeSpillPosY, randomizeSpillPosY);
        



        if (direction < 0)
        {
            randomPosX = randomPosX * -1;
        }

        originalPos = new Vector3(originalPos.x + randomPosX, originalPos.y + randomPosY, originalPos.z);
        

        Vector3 bloodPos = Vector3.zero;
        BloodSpillHolder bloodSpillBorder = null;


        foreach (BloodSpillHolder holder in listActiveBloodSpillHolders)
        {
            bloodPos = holder.GetBloodPos_InsideBorders(originalPos);

            // Holders report an outside point as Vector3.zero, so the first holder giving any
            // other value wins, and list order sets priority.
            if (bloodPos != Vector3.zero)
            {
                bloodSpillBorder = holder;
                break;
            }
        }


        if(bloodPos == Vector3.zero)
        {
            return;
        }




        // An exclude holder vetoes the spill when it contains the jittered point, even though an
        // ordinary holder already accepted it.
        foreach (BloodSpillHolder holder in listActiveBloodSpillHolders_Exclude)
        {
            if (holder.GetBloodPos_InsideBorders(originalPos) != Vector3.zero)
            {
                return;
            }
        }


        GameObject objEffect = sceneController.objectPool.GetObj_Blood(BloodEffectType.Spill, direction, bloodPos, Quaternion.identity);
        // Parenting under the holder's bloodSpillParent keeps the spill with that holder.
        objEffect.transform.SetParent(bloodSpillBorder.bloodSpillParent);
       
        // The chosen sprite index is saved with the position and direction so the same spill can
        // be rebuilt later.
        int spriteIndex = objEffect.GetComponent<BloodSpill>().ActivateBlood_Randomly();

        bloodSpillsInScene += 1;


        if (sceneController.checkpointController != null)
        {
            sceneController.checkpointController.BloodSpill_Add(new BloodSpill_DetailSave(bloodPos, direction, spriteIndex));
        }
    }

    public void CreateBloodSpill_Custom(BloodSpill_DetailSave bloodSave)
    {
        if (SaveSystem.Load_Settings_General().bloodDisabled)
            return;



        // The saved position was already jittered and accepted, so it is reused as is: no chance
        // roll, no exclude check, no counting and no new checkpoint record.
        Vector3 bloodPos = bloodSave.pos;
        Vector3 bloodPos2 = bloodSave.pos;
        BloodSpillHolder bloodSpillBorder = null;

        foreach (BloodSpillHolder holder in listActiveBloodSpillHolders)
        {
            bloodPos2 = holder.GetBloodPos_InsideBorders(bloodPos);

            // On a match bloodPos2 holds the saved x and y with the holder's z.
            if (bloodPos2 != Vector3.zero)
            {
                bloodSpillBorder = holder;
                break;
            }
        }


        GameObject objEffect = sceneController.objectPool.GetObj_Blood(BloodEffectType.Spill, bloodSave.direction, bloodPos2, Quaternion.identity);
        objEffect.transform.SetParent(bloodSpillBorder.bloodSpillParent);

        objEffect.GetComponent<BloodSpill>().ActivateBlood_Custom(bloodSave.spriteIndex);
    }
}

/*
 * Shows one chosen blood animator child at a time and tracks which, so a pooled spill can be
 * reused and a saved one restored.
 */
using System.Collections.Generic;
using UnityEngine;

public class BloodSpill : MonoBehaviour {

    [SerializeField]
    List<Animator> listBlood;


    /// <summary>
    /// -1 means none is shown; DisableActiveBlood ignores any index outside the list.
    /// </summary>
    int activeBloodIndex = -1;



    /// <summary>
    /// Hiding the shown child on disable means a pooled spill comes back blank.
    /// </summary>
    void OnDisable()
    {
        DisableActiveBlood();
    }



    public int ActivateBlood_Randomly()
    {
        DisableActiveBlood();


        // The int overload excludes its upper bound, so with four entries the index is 0 to 3.
        int randomIndex = UnityEngine.Random.Range(0, listBlood.Count);

        activeBloodIndex = randomIndex;

        listBlood[randomIndex].gameObject.SetActive(true);


        return randomIndex;
    }

    public void ActivateBlood_Custom(int bloodIndex)
    {
        DisableActiveBlood();

        activeBloodIndex = bloodIndex;

        listBlood[bloodIndex].gameObject.SetActive(true);
    }



    void DisableActiveBlood()
    {
        if (activeBloodIndex < 0 || activeBloodIndex >= listBlood.Count)
            return;

        listBlood[activeBloodIndex].gameObject.SetActive(false);

        activeBloodIndex = -1;
    }
}

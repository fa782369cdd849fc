/*
 * On Awake, reads saved choice results and, only when they match the configured values, fires an
 * event, activates some objects and disables others. Matching is an AND across entries and an OR
 * within each entry's accepted strings. The single-choice fields apply only when the
 * multiple-choice list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class SaveShortcut_ChoiceActivate : MonoBehaviour
{
    [System.Serializable]
    public class SaveData_ChoiceList {
        public SaveData_Choice_Key key;

        [Tooltip("If choice result equals to this, activate object.")]
        public List<string> listDesiredResult;

        public SaveData_ChoiceList() {
        }
        public SaveData_ChoiceList(SaveData_Choice_Key key, List<string> listDesiredResult) {
            this.key = key;
            this.listDesiredResult = listDesiredResult;
        }
    }


    [Header("Single Choice")]
    [SerializeField] SaveData_Choice_Key key;
    [Tooltip("If choice result equals to this, activate object.")]
    [SerializeField] List<string> listDesiredResult;

    [Header("Multiple Choice")]
    [Tooltip("If list contains at least 1 item, it will override single choice data.")]
    [SerializeField] List<SaveData_ChoiceList> listSaveChoices;

    [Header("Result")]
    [SerializeField] List<GameObject> listObjsToActivate;
    [SerializeField] List<GameObject> listObjsToDisable;
    [SerializeField] UnityEvent event_Trigger;

    private void Awake() {
        //  WHEN LIST IS EMPTY, USE SINGLE CHOICE
        if (listSaveChoices.Count <= 0) {
            // Folds the single-choice fields into the list so one loop handles both modes. This
            // changes this instance's list at runtime.
            listSaveChoices.Add(new SaveData_ChoiceList(key, listDesiredResult));
        }

        foreach (SaveData_ChoiceList item in listSaveChoices) {
            string choiceResult = SaveSystem.GetChoiceResult(item.key); //  get choice
            bool canActivate = false;
            foreach (string desiredResult in item.listDesiredResult) { //  loop through desired result
                if (desiredResult == choiceResult) { //  if equals to, can activate, break the loop
                    canActivate = true;
                    break;
                }
            }

            // One failing entry ends Awake with nothing changed. For example, entries A:[x,y] and
            // B:[z] pass with saved A=y and B=z, but not with B=w. An entry with an empty list
            // never passes.
            if (!canActivate) {
                return;
            }
        }



        //  activate on awake
        event_Trigger?.Invoke();
        foreach (GameObject objToActivate in listObjsToActivate) {
            objToActivate.SetActive(true);
        }
        foreach (GameObject objToDisable in listObjsToDisable) {
            objToDisable.SetActive(false);
        }
    }
}

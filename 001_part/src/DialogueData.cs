/*
 * Builds the player's choice buttons for the current dialogue node and moves the cinematic on when
 * one is clicked. GetDialogues resets the node counters and forms the story name from the scene
 * name. SetButtons reads the choices of the next node and fills and positions the buttons. It
 * wires each button either to jump to that choice's target node or to end the cinematic, and after
 * either the caller's callback runs. It relies on the SceneController and CinematicController
 * found on the same object in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using I2.Loc;
using TMPro;

public class DialogueData : MonoBehaviour {

    XmlLoader xmlLoader = new XmlLoader();



    [HideInInspector]
    public bool endingDialogue;
    [HideInInspector]
    public string dialogueStoryName;
    [HideInInspector]
    public string portrait;

    string targetID;
    SceneController sceneController;
    CinematicController cinematicController;

    bool isQuestion;
    bool isLocked;
    [HideInInspector]
    public int dialogueID;
    int destinationID;

    [HideInInspector]
    public string dialogueType;
    string dialogueName;
    string dialogueMood;
    string dialogueLine;



    public bool IsQuestion
    {
        get {
            return isQuestion;
        }
    }

    public bool IsLocked
    {
        get {
            return isLocked;
        }
        set {
            isLocked = value;;
        }
    }

    public string DialogueName
    {
        get {
            return dialogueName;
        }
    }

    public string DialogueMood
    {
        get {
            return dialogueMood;
        }
    }

    public string DialogueLine
    {
        get {
            return dialogueLine;
        }
    }


    void Start () {
        // Both must sit on this GameObject; GetDialogues and SetButtons use them without null
        // checks, so Start must have run before either is called.
        sceneController = GetComponent<SceneController>();
        cinematicController = GetComponent<CinematicController>();
    }


    public void GetDialogues(string scenarioName)
    {
        dialogueID = 0;
        destinationID = 0;


        if (scenarioName.Length > 0)
        {
            // With scene name A and scenario B the story name becomes "A-B"; an empty scenario
            // leaves just "A".
            dialogueStoryName = sceneController.sceneName + "-" + scenarioName;
        }
        else
        {
            dialogueStoryName = sceneController.sceneName;
        }
    }

    public List<Button> SetButtons(List<Button> buttons, List<UIDialogueBtn> buttonsScript, VIDE_Data.VD2 vdData, Action callback, List<int> listSpriteIndex)
    {
        cinematicController.playerChoiceActive = true;

        sceneController.uiController.dialogueBoxButtonsScript.twoChoices = false;


        // The node returned here supplies the choice texts in comments and their targets in
        // creferences; buttons, buttonsScript and listSpriteIndex are indexed per choice, so each
        // needs at least that many entries.
        VIDE_Data.VD2.NodeData data = vdData.GetNext(true);


        int commentLen = data.comments.Length;

        for (int i = 0; i < commentLen; i++)
        {
            string comment = data.comments[i];

            buttonsScript[i].txtItem.text = comment;


            // A non-negative sprite index for a choice colors its text with that button's
            // clrEmotion; any negative index leaves it white.
            if (listSpriteIndex[i] >= 0)
            {
                buttonsScript[i].txtItem.color = buttonsScript[i].clrEmotion;
            }
            else
            {
                buttonsScript[i].txtItem.color = Color.white;
            } 


            buttons[i].gameObject.SetActive(true);


            if(data.creferences[i].outNode != null)
            {
                int targetNodeID = data.creferences[i].outNode.ID;
                // The loop variable is copied into locals so each listener keeps its own target
                // instead of the final value of i.
                int commentIndex = i;

                buttons[i].onClick.AddListener(() => BtnOnClickAdvance(commentIndex, targetNodeID, callback));
            }
            //End
            else
            {
                // A choice without an outgoing node ends the cinematic when clicked.
                buttons[i].onClick.AddListener(() => BtnOnClickEndCinematic(callback));
            }


            // Only the first two buttons are moved: with three choices they sit at y 80 and 0,
            // otherwise at 0 and -80, and a third button keeps its own position.
            if (i == 0)
            {
                if(commentLen == 3)
                {
                    buttons[i].transform.localPosition = new Vector3(buttons[i].transform.localPosition.x, 80, buttons[i].transform.localPosition.z);
                }
                else
                {
                    buttons[i].transform.localPosition = new Vector3(buttons[i].transform.localPosition.x, 0f, buttons[i].transform.localPosition.z);
                }
            }
            else if(i == 1)
            {
                if (commentLen == 3)
                {
                    buttons[i].transform.localPosition = new Vector3(buttons[i].transform.localPosition.x, 0f, buttons[i].transform.localPosition.z);
                }
                else
                {
                    buttons[i].transform.localPosition = new Vector3(buttons[i].transform.localPosition.x, -80f, buttons[i].transform.localPosition.z);
                }

                // twoChoices was reset to false at the start and becomes true once a second choice
                // exists.
                sceneController.uiController.dialogueBoxButtonsScript.twoChoices = true;
            }
        }

        // With one choice or none, the second button is cleared, deselected and hidden, so text
        // left from an earlier node is not shown.
        if(commentLen <= 1)
        {
            buttonsScript[1].txtItem.text = "";
            sceneController.uiController.dialogueBoxButtonsScript.DialogueButtonsScript[1].Select(false);
            buttons[1].gameObject.SetActive(false);
        }

        if(!sceneController.uiController.dialogueChoiceObj.activeInHierarchy)
        {
            sceneController.uiController.dialogueChoiceObj.SetActive(true);
        }
        



        return buttons;
    }

    private void BtnOnClickAdvance(int commentIndex, int targetNodeID, Action callback)
    {
        // Clicks during the confirm cooldown are dropped entirely, so the callback does not run
        // either.
        if (cinematicController.inputConfirm_OnCooldown)
            return;

        GoToButtonDestination(targetNodeID);
        callback();
    }
    private void BtnOnClickEndCinematic(Action callback)
    {
        if (cinematicController.inputConfirm_OnCooldown)
            return;

        cinematicController.EndCinematic();
        callback();
    }

    void GoToButtonDestination(int targetNodeID)
    {
        cinematicController.SetNodeData(targetNodeID);
    }
}

using System;
using UnityEngine;
using System.Collections.Generic;

public class DeskBuilding : MonoBehaviour 
{
    public List<DeskJob> jobs;
    public Sprite doneSprite;
    public Sprite busySprite;

    public static DeskBuilding instance;
    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Desk object i mirrors quest i; objects past the quest count are hidden, extra quests get no
    /// object.
    /// </summary>
    public void check() {
        for (int i = 0; i < jobs.Count; i++) {
            DeskJob pCurrJobStone = jobs[i];
            if (Quests.quests.Count <= i) {
                NGUITools.SetActive(pCurrJobStone.gameObject, false);
            } else {
                NGUITools.SetActive(pCurrJobStone.gameObject, true);
                if (Quests.quests[i].isDone) {
                    pCurrJobStone.gameObject.GetComponent<SpriteRenderer>().sprite = doneSprite;
                } else {
                    pCurrJobStone.gameObject.GetComponent<SpriteRenderer>().sprite = busySprite;
                }
            }
        }
    }
}

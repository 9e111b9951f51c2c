/*
 * Mirrors the quest list onto the desk's job markers: marker i shows quest i with the done or busy
 * sprite, and markers past the quest count are hidden. check must run again after Quests changes,
 * as cancelQuest does.
 */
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

    public void check() {
        for (int i = 0; i < jobs.Count; i++) {
            DeskJob job = jobs[i];
            // For example, 5 jobs and 3 quests hide jobs 3 and 4.
            if (Quests.quests.Count <= i) {
                NGUITools.SetActive(job.gameObject, false);
            } else {
                NGUITools.SetActive(job.gameObject, true);
                if (Quests.quests[i].isDone) {
                    job.gameObject.GetComponent<SpriteRenderer>().sprite = doneSprite;
                } else {
                    job.gameObject.GetComponent<SpriteRenderer>().sprite = busySprite;
                }
            }
        }
    }
}

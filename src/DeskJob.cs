/*
 * Unity component holding a quest reference for one desk job marker.
 */
using UnityEngine;

public class DeskJob : MonoBehaviour 
{
    public QuestType myQuest;
}

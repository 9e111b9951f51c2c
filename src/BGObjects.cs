/*
 * BGObjects keeps itself as a static instance from Awake and, on Start, gives each background
 * object a render queue equal to its array index. It then updates a smoke overlay. resetSmoke
 * finds the first entry of Terrains.terrLevels above the player's level. It hides the smoke when
 * no such entry exists, and otherwise shows the smoke clip at that index plus one.
 */
using UnityEngine;

public class BGObjects : MonoBehaviour
{
    public UnityEngine.GameObject[] GameObjects;
    public GameObject Smoke;

    public static BGObjects instance;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Sort();
        resetSmoke();
    }

    void Sort()
    {
        int i = 0;
        foreach (UnityEngine.GameObject go in GameObjects)
        {
            go.renderer.material.renderQueue = i;
            ++i;
        }
        if (Smoke)
            Smoke.renderer.sharedMaterial.renderQueue = 7000;
        if (Player.instance) //обновляем смоги, только если игрок зашел в игру, иначе будет все фигово
            resetSmoke();
    }

    public static void resetSmoke()
    {
        //если игра уже закончилась
        if (instance == null || Player.instance == null)
            return;

        int terrid;
        // Example: with terrLevels {1, 5, 10} and level 6, the loop stops at terrid 2, so the
        // smoke shows frame 3.
        for (terrid = 0; 
            terrid < Terrains.terrLevels.Length && 
            Terrains.terrLevels[terrid] <= Player.instance.level;
            terrid++)
        { }

        //если игра пройдена (доступны все террайны)
        if (terrid >= Terrains.terrLevels.Length)
        {
            if (instance.Smoke != null)
                instance.Smoke.SetActive(false);
            return;
        }

            
        if ((instance.Smoke != null))
        {
            if (!instance.Smoke.activeSelf)
                instance.Smoke.SetActive(true);
            StaticMovieClipBehaviour smokescript = instance.Smoke.GetComponent<StaticMovieClipBehaviour>();
            smokescript.gotoAndStopFrame = terrid+1;
            smokescript.Awake();
        }
    }
}

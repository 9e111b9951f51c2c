/*
 * One reel strip of the slot machine: a column of CasinoStuff symbols that CasinoWindow scrolls by
 * moving this transform. It refills its symbols at random from its slot's table, or with scripted
 * win or loss layouts that CasinoWindow chooses.
 */
using UnityEngine;

public class CasinoSlotController : MonoBehaviour {
    public int slotIndex;
    public CasinoStuff[] elements;

    public void UpdateSlot () {
	    for(int i =0; i<elements.Length; i++)  {
            elements[i].StuffType = CasinoStuff.GetRandomStuff(slotIndex);
        }
	}

    /// <summary>
    /// Static, so the fake-symbol cycle RUBY_5, NAIL_1, COIN_1000 is shared by all slot
    /// controllers.
    /// </summary>
    public static CasinoStuff.STUFF_TYPE lastFake = CasinoStuff.STUFF_TYPE.RUBY_5;

    private CasinoStuff.STUFF_TYPE GetFakeStuff()
    {
        switch (lastFake)
        {
            case CasinoStuff.STUFF_TYPE.RUBY_5:
                lastFake = CasinoStuff.STUFF_TYPE.NAIL_1;
                break;
            case CasinoStuff.STUFF_TYPE.NAIL_1:
                lastFake = CasinoStuff.STUFF_TYPE.COIN_1000;
                break;
            default:
                lastFake = CasinoStuff.STUFF_TYPE.RUBY_5;
                break;
        }
        return lastFake;

    }

    public void SetSlotWin(int lineIndex)
    {
        // With lastFake at RUBY_5, three elements and lineIndex 1, the result is NAIL_1, COIN_500,
        // COIN_1000.
        elements[lineIndex].StuffType = CasinoStuff.STUFF_TYPE.COIN_500;
        for(int i=0; i<elements.Length; i++) {
            if(i != lineIndex)  {
               elements[i].StuffType = GetFakeStuff();
            }
        }
    }

    public void SetSlotLoose(CasinoStuff[] excludeSlot)
    {
        // Assumes excludeSlot has at least as many elements. Each row gets COIN_500 unless the
        // other slot has COIN_500 there, so no row holds COIN_500 in both.
        for (int i = 0; i < elements.Length; i++)
        {
            if (excludeSlot[i].StuffType == CasinoStuff.STUFF_TYPE.COIN_500)
            {
                elements[i].StuffType = CasinoStuff.STUFF_TYPE.RUBY_1;
            }
            else
            {
                elements[i].StuffType = CasinoStuff.STUFF_TYPE.COIN_500;
            }
        }
    }

    public void AddToPosition(Vector3 addVector)
    {
        // Scaled by deltaTime, so addVector is a speed in units per second.
        transform.localPosition += addVector*Time.deltaTime ;
    }

    public void SetPositionY(float newPositionY)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, newPositionY, transform.localPosition.z);
    }

    public float GetPositionY()
    {
        return transform.localPosition.y;
    }
	// Update is called once per frame
	void Update () {
	
	}
}

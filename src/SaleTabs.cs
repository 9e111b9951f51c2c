/*
 * Holds the fence tab objects that Terrains.wallCleaner keeps or destroys, where tab i matches
 * terrain i+1.
 */
using UnityEngine;

public class SaleTabs : MonoBehaviour
{
	public GameObject[] Tabs;
}

/*
 * Serializable data for entity item types: the prefab, an unpackable flag, recipes and states.
 * Each recipe gives an output item, its price list, a time and a required level.
 */
using System;
using UnityEngine;

[Serializable]
public class EntityType : ItemTypeBase {
    public GameObject entityPrefab;
    public bool unpackable;
    public EntityRecipeType[] recipes;
    public EntityStateType[] states;
}

[Serializable]
public class EntityRecipeType {
    public ItemPrice item;
    public ItemPrice[] price;
    public float time;
    public int requiredLevel;
}

[Serializable]
public class EntityPrefab {
    public GameObject prefab;
    public Texture2D preview;
}

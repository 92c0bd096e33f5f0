/*
 * Serializable records for inspector lists and pooling: one pairs an ingredient type with a
 * prefab, the other with a pool size.
 */
using System;
using UnityEngine;
using static Norlera.Model.Chef;

[Serializable]
public class CH_IngredientPrefab
{
    public Ingredient IngredientType;
    public GameObject Prefab;
}
[Serializable]
public class CH_IngredientPoolEntry
{
    public CH_IngredientPoolEntry(Ingredient ingredientType, int amount)
    {
        IngredientType = ingredientType;
        Amount = amount;
    }

    public Ingredient IngredientType;
    public int Amount;
}

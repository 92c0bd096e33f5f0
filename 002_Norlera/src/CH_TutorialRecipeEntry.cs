/*
 * Serializable holder for two Ingredient arrays, exposed as public fields.
 */
using System;
using static Norlera.Model.Chef;
using UnityEngine;

[Serializable]
public class CH_TutorialRecipeEntry
{
    public Ingredient[] Ingredients;

    public Ingredient[] ExtraIngredients;
}

/*
 * Steps a dough ingredient's sprite through three stages as its parent ingredient bounces or turns
 * gold, and marks it ready at the second step; the sprite name ends in _G for golden ingredients
 * and _N otherwise.
 */
using System;
using UnityEngine;

public class CH_Dough : MonoBehaviour
{
    public bool IsReady { get; private set; }

    private CH_Ingredient m_Ingredient;

    private int m_Bounces;

    private Action m_HandleBounce;

    private void Awake()
    {

    }

    private void BounceHandler()
    {
        // The count is capped at 2, so the sprite number runs 1, 2, 3; at 2 it stops listening to
        // BounceEvent.
        m_Bounces = Mathf.Min(m_Bounces + 1, 2);
        SetDoughNumber(m_Bounces + 1);

        if (m_Bounces == 2)
        {
            IsReady = true;
            m_Ingredient.BounceEvent -= BounceHandler;
        }
    }

    private void OnEnable()
    {
        if (!m_Ingredient && transform.parent)
            m_Ingredient = transform.parent.GetComponent<CH_Ingredient>();

        if (m_Ingredient && m_Ingredient.Initialized)
        {
            IsReady = false;
            m_Bounces = 0;

            // Removing before adding keeps a single subscription when a reused object is enabled
            // again; setup only happens once the parent ingredient is initialized.
            m_Ingredient.BounceEvent -= BounceHandler;
            m_Ingredient.BounceEvent += BounceHandler;

            m_Ingredient.TurnGoldEvent -= BounceHandler;
            m_Ingredient.TurnGoldEvent += BounceHandler;

            SetDoughNumber(1);
        }
    }

    private void OnDisable()
    {
        if (m_Ingredient && m_Ingredient.Initialized)
        {
            m_Ingredient.BounceEvent -= BounceHandler;
            m_Ingredient.TurnGoldEvent -= BounceHandler;
        }
    }

    private void SetDoughNumber(int num)
    {
        string goldString = "_N";
        if (m_Ingredient.IngredientData.IsGolden)
            goldString = "_G";

        m_Ingredient.SetSpriteName("ING_Dough" + num + goldString);
    }
}

/*
 * Controller enums for achievements, game ids, upgrades and their purchase states, and the
 * placement states of puzzle pieces.
 */
using UnityEngine;

namespace Norlera.Controller
{
    /// <summary>
    /// Values are implicit from 0 in this order: GL_TEST is 0, BE_Lucky 1 and CH_FlyKeeper 12.
    /// Adding a member mid-list renumbers every later one.
    /// </summary>
    public enum AchievementId
    {
        GL_TEST,

        BE_Lucky,
        BE_Electric,
        BE_GoldStars,
        BE_5Gold,
        BE_Finished,
        BE_BeesKiller,
        BE_Survive,
        BE_Arachnaphobia,
        BE_Tired,
        BE_FreeFall,
        BE_FruitSalad,

        CH_FlyKeeper,
        CH_Bouncer,
        CH_Ricochet,
        CH_GoldCombo,
        CH_GoldStars,
        CH_5Gold,
        CH_Finished,
        CH_CrushRotten,
        CH_FlyKiller,
        CH_ComboMaster,
        CH_Bonus,

        ST_BigCandy,
        ST_Hidden,
        ST_SweetTooth,
        ST_CompleteThree,
        ST_CompleteAll,
        ST_LivingSurvivor,
        ST_KitchenSurvivor,
        ST_GardenSurvivor,
        ST_NoCandy,
        ST_GoldStars,
        ST_5Gold,
        ST_Finished,

        ED_GoldStars,
        ED_5Gold,
        ED_Finished,
        ED_FirstBonus,
        ED_AllBonus,
        ED_ComboLedA,
        ED_ComboLedB,
        ED_CollectLeds,
        ED_KillEnemy,
        ED_SlideEnemy,
        ED_CrashHead,

        /// <summary>
        /// These two sit after the ED block at 46 and 47, apart from GL_TEST at 0.
        /// </summary>
        GL_Finished,
        GL_GoldStars
    };

    /// <summary>
    /// NONE is 0, so an unset game id reads as NONE.
    /// </summary>
    public enum EnchGameId
    {
        NONE,
        GL,
        EN,
        BE,
        CH,
        ED,
        ST
    };

    public enum UpgradeId
    {
        LessDamage,
        BoostRefill,
        FourCombo
    }

    /// <summary>
    /// TooExpensive is 0, so a default UpgradeState is TooExpensive, not Bought.
    /// </summary>
    public enum UpgradeState
    {
        TooExpensive,
        ReadyToBuy,
        Bought
    }

    public enum PuzzlePieceState
    {
        InPool,
        AvailableNew,
        AvailableStandard,
        Placed
    }

}

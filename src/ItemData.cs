/*
 * Declares where an item currently is and which item it is; ItemType groups kinds into numeric
 * bands starting at 0, 500, 1001, 3001 and 5001.
 */
using UnityEngine;

public enum ItemState
{
    InHand,
    OnGround,
    Hidden
}

public enum ItemType
{
    None,

    #region Consumables
    Coal,
    MedKit,
    Food,
    #endregion

    #region Weapon Items
    ShotgunAmmo,
    PistolAmmo,

    Baterry,
    #endregion

    #region Modifications
    ModPistolLaserSight,
    ModPistolClip,
    ModPistolReload,
    ModPistolPiercing,

    ModShotgunLaserSight,
    ModShotgunClip,
    ModShotgunReload,
    #endregion

    #region Crafting Materials
    /// <summary>
    /// Numbering restarts here, so the crafting materials run from 500 to 505.
    /// </summary>
    CraftScraps = 500,
    CraftRags,
    CraftPills,

    CraftScrews,
    CraftCan,
    CraftGunpowder,
    #endregion

    #region Collectibles Items
    /// <summary>
    /// Collectibles run from 1001 through 1025, ending at Clothing.
    /// </summary>
    Scraps = 1001,
    Money,
    Handcuffs,

    Syringe,
    ChiefClothes,
    GuardianKeychain,
    OldBooks,

    Soap,
    ToiletPaper,
    Jars,
    Workwear,

    BottleOfBeer,
    CdDiscs,
    Pencil,
    Spoon,

    Screws,
    Wires,
    Rags,
    Pills,

    Coins,
    Whiskey,
    Cigarets,
    Glasses,

    Pants,
    Clothing,
    #endregion

    #region Keys
    /// <summary>
    /// Keys run from 3001 to 3008, with Newspaper at 3008.
    /// </summary>
    GoldKey = 3001,
    GoldKey2,

    FactoryKey,
    RailwayKey,

    KeyA,
    KeyB,

    Cooler,
    Newspaper,
    #endregion
    
    #region Weapons

    /// <summary>
    /// Weapons take the values 5001 to 5003.
    /// </summary>
    Shotgun = 5001,
    Pistol,
    Rifle,

    #endregion
}

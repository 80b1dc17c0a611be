/*
 * Names the kinds of slot a Container can be tagged with; Shoe reacts only to CharFeet and
 * TowelHead only to CharHat.
 */
using UnityEngine;

namespace Zalmera
{
    public enum TagName
    {
        /// <summary>
        /// Unity serializes enum fields by integer value, so inserting or reordering members
        /// changes the tag on existing containers.
        /// </summary>
        CharHandL,
        CharHandR,
        CharMouth,
        CharHat,
        CharGlasses,
        CharNeck,
        CharOutfit,
        CharMask,
        StandingArea,
        SittingArea,
        SleepingArea,
        Characters,
        Mannequin,
        Box,
        HangTowel,
        NailGloss,
        MixerCap,
        MixerFruit,
        MixerSocket,
        NailpolishContainer,
        Trash,
        Closet,
        HangingArea,
        CharHair,
        CharFeet,
        Weights,
        Bar,
        WaterAutomat,
        Dumbell,
        BarsOnWall,
        OnJacuzziTable,
        SoapSlot,
        SaunaBucket,
        SaunaStones,
        FlowerArea,
        CharAccesory
    }
}

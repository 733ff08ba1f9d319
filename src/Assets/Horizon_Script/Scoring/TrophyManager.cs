/*
 * Awards achievements once per run. AwardTrophy ignores a trophy already in the static awarded
 * list. Otherwise it logs the trophy with a 1-based player number and, when Steam is initialised,
 * sets the achievement named after the enum value and stores the stats.
 */
using UnityEngine;
using System.Collections.Generic;
using Steamworks;

public class TrophyManager
{
    public enum Trophy
    {
        FirstMatchWin,
        FourPlayerGame,
        RoofWin,
        WinFirstRound,
        NoHealthLoss,
        CompleteAll,
        CompletePhileas,
        CompleteSolene,
        CompleteJessica,
        CompleteKichirou,
    }

    /// <summary>
    /// Static and never cleared here, so a trophy stays awarded until the process ends.
    /// </summary>
    static List<Trophy> awarded = new List<Trophy>();

    // Each trophy is awarded once, and reported as a Steam achievement of the same name
    public static void AwardTrophy(Trophy trophy, int player)
    {
        if (awarded.Contains(trophy))
        {
            return;
        }
        awarded.Add(trophy);
        Debug.Log("Trophy " + trophy + " awarded (player " + (player + 1) + ")");

        if (SteamManager.Initialized)
        {
            SteamUserStats.SetAchievement(trophy.ToString());
            SteamUserStats.StoreStats();
        }
    }
}

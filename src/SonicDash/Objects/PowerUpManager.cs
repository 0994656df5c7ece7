/*
 * Decides which power-up a power-up spot on the track becomes: a random pick among the kinds the
 * spot allows, or a red star ring or ring bundle. Red star rings are capped per day; the day's count
 * is kept in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SonicDash.Objects;

namespace SonicDash
{
    public class PowerUpManager : MonoSingleton<PowerUpManager>
    {
        /// <summary>
        /// Keys for the two PlayerPrefs entries. One holds the date the count belongs to and the
        /// other holds the count. The count only applies while the stored date matches Today.
        /// </summary>
        private const string DayKey = "PowerUpManager.RSRDay";
        private const string CountKey = "PowerUpManager.RSRCount";

        /// <summary>
        /// Daily cap on red star rings. At 0 or below, neither PickRSROrBundles nor
        /// CanSpawnNoRandomPowerUp will ever allow one.
        /// </summary>
        public int m_rsrMaxPerDay = 5;
        [SerializeField]
        private float m_rsrChance = 0.25f;

        public int RSRCollectedToday
        {
            // Reads the stored count only when the stored date equals today and returns 0
            // otherwise, so a new day starts from zero without anything being cleared. For
            // example, a count of 5 stored yesterday reads as 0 today.
            get { return PlayerPrefs.GetString(DayKey, "") == Today ? PlayerPrefs.GetInt(CountKey, 0) : 0; }
        }

        private static string Today
        {
            // This is the local date in a fixed format, so comparing the plain strings is enough
            // to tell the day.
            get { return DateTime.Now.ToString("yyyy-MM-dd"); }
        }

        /// <summary>
        /// Builds a list of the kinds the spot allows, with Enerbeam allowed only on the main
        /// track, and returns null when the list is empty. The int Random.Range excludes its upper
        /// bound, so each listed kind has an equal chance; with three kinds listed, each gets 1/3.
        /// </summary>
        public PowerUp.Type? PickRandomPowerUp(bool isMainTrack, PowerUp source)
        {
            List<PowerUp.Type> allowed = new List<PowerUp.Type>();
            if (source.RandomIncludesEnerbeam && isMainTrack)
            {
                allowed.Add(PowerUp.Type.Enerbeam);
            }
            if (source.RandomIncludesMagnet)
            {
                allowed.Add(PowerUp.Type.Magnet);
            }
            if (source.RandomIncludesShield)
            {
                allowed.Add(PowerUp.Type.Shield);
            }
            if (source.RandomIncludesScoreDoubler)
            {
                allowed.Add(PowerUp.Type.ScoreDoubler);
            }
            if (allowed.Count == 0)
            {
                return null;
            }
            return allowed[UnityEngine.Random.Range(0, allowed.Count)];
        }

        public PowerUp.Type? PickRSROrBundles()
        {
            // A red star ring needs the day's count to be under the cap and a roll under
            // m_rsrChance. With a 0.25 chance and 3 of 5 used, that is 25%; at 5 of 5 it never
            // happens. Otherwise Range(0, 2) returns 0 or 1, giving small or large bundles half
            // the time each.
            if (RSRCollectedToday < m_rsrMaxPerDay && UnityEngine.Random.Range(0.0f, 1.0f) < m_rsrChance)
            {
                return PowerUp.Type.RedStarRing;
            }
            return UnityEngine.Random.Range(0, 2) == 0 ? PowerUp.Type.RingsSmall : PowerUp.Type.RingsLarge;
        }

        /// <summary>
        /// This is for spots with a fixed kind. A red star ring obeys the daily cap, Enerbeam needs
        /// the main track, and every other kind is allowed.
        /// </summary>
        public bool CanSpawnNoRandomPowerUp(PowerUp.Type type, bool isMainTrack, PowerUp source)
        {
            switch (type)
            {
            case PowerUp.Type.RedStarRing:
                return RSRCollectedToday < m_rsrMaxPerDay;
            case PowerUp.Type.Enerbeam:
                return isMainTrack;
            default:
                return true;
            }
        }

        public void RSRSpawned()
        {
            // The count is read through RSRCollectedToday, so a count left over from an earlier
            // day is dropped and the first spawn of a new day stores 1. Both keys are rewritten
            // together so the date and the count stay paired.
            int count = RSRCollectedToday + 1;
            PlayerPrefs.SetString(DayKey, Today);
            PlayerPrefs.SetInt(CountKey, count);
        }
    }
}

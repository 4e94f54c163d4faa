/*
 * Maps each game screen or reward point to a placement string and flattens them into arrays.
 * ToStringArray lists fifteen of the seventeen fields in a fixed order. ToUniqueStringArray
 * filters that list by dropping empty entries and duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

namespace IxlaVel.Gaming.Engine.Config
{
    public class Placenment
    {
        public string General;
        public string MainMenu;
        public string PauseMenu;
        public string GameOver;
        public string GameWin;
        public string LevelSelection;
        public string HelpMenu;
        public string RecordsMenu;
        public string Missions;
        public string Achievements;
        public string SettingMenu;
        public string StoreMenu;
        public string Profile;
        public string DailyBonus;
        public string FreeCoins;

        /// <summary>
        /// FreeContinue and FreeLevel are reset by SetDefult but are left out of ToStringArray, so
        /// neither array method returns them.
        /// </summary>
        public string FreeContinue;
        public string FreeLevel;

        public Placenment()
        {
            SetDefult();
        }


        public void SetDefult()
        {
			General = string.Empty;
			MainMenu = string.Empty;
			PauseMenu = string.Empty;
			GameOver = string.Empty;
			GameWin = string.Empty;
			LevelSelection = string.Empty;
			HelpMenu = string.Empty;
			RecordsMenu = string.Empty;
			Missions = string.Empty;
			Achievements = string.Empty;
			SettingMenu = string.Empty;
			StoreMenu = string.Empty;
			Profile = string.Empty;
			DailyBonus = string.Empty;
			FreeCoins = string.Empty;
			FreeContinue = string.Empty;
			FreeLevel = string.Empty;
        }


        /// <summary>
        /// Returns the non-empty placement strings with duplicates removed, keeping the last
        /// occurrence of each value. For General="a", MainMenu="b", PauseMenu="a" and the rest
        /// empty, the result is ["b","a"].
        /// </summary>
        public string[] ToUniqueStringArray()
        {
            List<int> removeIndexes = new List<int>();
            List<string> tmpquestsData = new List<string>();
            tmpquestsData.AddRange(ToStringArray());

            // Walks backwards so RemoveAt does not shift the entries still to be checked.
            for (int i = tmpquestsData.Count - 1; i >= 0; i--)
            {
                if (string.IsNullOrEmpty(tmpquestsData[i]))
                {
                    tmpquestsData.RemoveAt(i);
                }
            }

            // For each entry, marks every earlier index holding an equal string, using
            // case-sensitive ==. The Contains check keeps an index from being listed twice when a
            // value appears three or more times.
            for (int i = tmpquestsData.Count - 1; i >= 0; i--)
            {
                for (int j = i - 1; j >= 0; j--)
                {
                    if (tmpquestsData[i] == tmpquestsData[j])
                    {
                        if (!removeIndexes.Contains(j))
                            removeIndexes.Add(j);
                    }
                }
            }

            // Sorting and then removing from the highest index down keeps each stored index valid
            // while earlier items are removed.
            removeIndexes.Sort();

            for (int i = removeIndexes.Count - 1; i >= 0; i--)
            {
                tmpquestsData.RemoveAt(removeIndexes[i]);
            }
			return tmpquestsData.ToArray();
        }
		
		
		public string[] ToStringArray()
        {
            List<string> questArray = new List<string>();
            questArray.Add(General);
            questArray.Add(MainMenu);
            questArray.Add(PauseMenu);
            questArray.Add(GameOver);
            questArray.Add(GameWin);
            questArray.Add(LevelSelection);
            questArray.Add(HelpMenu);
            questArray.Add(RecordsMenu);
            questArray.Add(Missions);
            questArray.Add(Achievements);
            questArray.Add(SettingMenu);
            questArray.Add(StoreMenu);
            questArray.Add(Profile);
            questArray.Add(DailyBonus);
            questArray.Add(FreeCoins);
			return questArray.ToArray();
        }
    }
}

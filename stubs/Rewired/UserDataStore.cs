// Stands in for Rewired's UserDataStore and UserDataStore_PlayerPrefs: each player's maps saved to
// and loaded from PlayerPrefs, one key per controller type and map category.
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public abstract class UserDataStore
    {
        public abstract void Save();
        public abstract void Load();
    }

    public class UserDataStore_PlayerPrefs : UserDataStore
    {
        private static string Key(Player player, ControllerType type, string category)
        {
            return "RewiredSaveData|" + player.name + "|" + type + "|" + category;
        }

        public override void Save()
        {
            foreach (Player player in ReInput.players.AllPlayers)
            {
                foreach (ControllerMap map in player.controllers.maps.AllMaps)
                {
                    PlayerPrefs.SetString(Key(player, map.controllerType, map.categoryName), JsonUtility.ToJson(map));
                }
            }
            PlayerPrefs.Save();
        }

        /// <summary>Saved maps replace the current ones; maps never saved are left as they are.</summary>
        public override void Load()
        {
            foreach (Player player in ReInput.players.AllPlayers)
            {
                foreach (ControllerMap map in player.controllers.maps.AllMaps.ToList())
                {
                    string key = Key(player, map.controllerType, map.categoryName);
                    if (PlayerPrefs.HasKey(key))
                    {
                        player.controllers.maps.AddMap(JsonUtility.FromJson<ControllerMap>(PlayerPrefs.GetString(key)));
                    }
                }
            }
        }
    }
}

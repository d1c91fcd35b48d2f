/*
 * Keeps three machine-tag lists (recently played, popular and favorites) in
 * PlayerPreferencesWriter. Each is stored as a JSON string of the form {"machines":[...]} under
 * its own key. Every change reads the current list with getMachines, edits it in memory and writes
 * the whole list back through setMachines; nothing is cached in the object. The recent list is
 * kept most-recent-first and capped at MAX_RECENT_MACHINES.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class LobbyPlayerPreferencesData
    {
        private int MAX_RECENT_MACHINES = 12;
        
        private const string RECENT_MACHINES_PLAYED = "recentMachinesPlayed";
        private const string POPULAR_MACHINES = "popularMachines";
        private const string FAVORITE_MACHINES = "favoriteMachines";
        
        public LobbyPlayerPreferencesData()
        {
        }

        /// <summary>
        /// Moves an existing tag to the front, or adds a new tag at the front after dropping the
        /// last entry when the list is full. With 12 stored and a new tag, the last entry is
        /// removed and the count stays at 12. Re-adding a tag already present reorders the list
        /// without changing the count.
        /// </summary>
        public void addMachineToRecent(string machineTag)
        {
            List<string> recentMachines = getRecentMachinesPlayed();

            if (recentMachines.Contains(machineTag))
            {
                recentMachines.Remove(machineTag);
            }
			else if (recentMachines.Count == MAX_RECENT_MACHINES)
			{
				recentMachines.RemoveAt(recentMachines.Count - 1);
			}
            
            recentMachines.Insert(0,machineTag);
            
            setMachines(recentMachines, RECENT_MACHINES_PLAYED);
        }

        /// <summary>
        /// New tags go to the front and duplicates are ignored; the list is written back either
        /// way.
        /// </summary>
        public void addMachineToFavorites(string machineTag)
        {
            List<string> favoriteMachines = getFavoriteMachines();

            if (!favoriteMachines.Contains(machineTag))
            {
                favoriteMachines.Insert(0, machineTag);
            }
            
            setMachines(favoriteMachines, FAVORITE_MACHINES);
        }

        /// <summary>
        /// Removing an absent tag changes nothing, but the list is still written back.
        /// </summary>
        public void removeMachineFromFavorites(string machineTag)
        {
            List<string> favoriteMachines = getFavoriteMachines();

            if (favoriteMachines.Contains(machineTag))
            {
                favoriteMachines.Remove(machineTag);
            }
            setMachines(favoriteMachines, FAVORITE_MACHINES);
        }

        public void setPopularMachines(List<string> popularMachines)
        {
            setMachines(popularMachines, POPULAR_MACHINES);
        }
        
        /// <summary>
        /// Replaces whatever was stored under machinesKey. There is no PlayerPreferencesWriter.Save
        /// call here, so flushing waits for a later Save.
        /// </summary>
        private void setMachines(List<string> machinesList, string machinesKey)
        {
            JSONObject machines = new JSONObject();

            foreach (string m in machinesList)
            {
                machines.Add(m);
            }
            JSONObject obj = new JSONObject();
            obj.AddField("machines", machines);
            PlayerPreferencesWriter.SetString(machinesKey, obj.ToString());
        }

        public List<string> getRecentMachinesPlayed()
        {
            return  getMachines(RECENT_MACHINES_PLAYED);
        }

        public List<string> getPopularMachines()
        {
            return getMachines(POPULAR_MACHINES);
        }
        
        public List<string> getFavoriteMachines()
        {
            return getMachines(FAVORITE_MACHINES);
        }

        /// <summary>
        /// Returns an empty list when the key is missing, the field is absent, or the field
        /// serialises as null. Otherwise it takes each array element's str in stored order.
        /// </summary>
        public List<string> getMachines(string machinesKey)
        {
            List<string> machines = new List<string>();
            if (PlayerPreferencesWriter.HasKey(machinesKey))
            {
                string value = PlayerPreferencesWriter.GetString(machinesKey);
                JSONObject json = new JSONObject(value);
                
                if (json.HasField("machines"))
                {
                    JSONObject machinesObject = json.GetField("machines");
                    if(machinesObject != null && !(machinesObject.ToString() == "null"))
                    {
                        foreach (JSONObject jsonMachinesObject in machinesObject.list)
                        {
                            machines.Add(jsonMachinesObject.str);
                        }
                    }
                };
            }

            return machines;
        }
    }
}

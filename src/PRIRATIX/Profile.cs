/*
 * Keeps saved variables in memory and persists them through ES2 files in a Profiles folder under
 * the app's save path. One common file holds values shared by all profiles, including the profile
 * list and the selected name. Each profile has its own file, named from a hash of its name,
 * holding its global values and values grouped by location. The first call to any variable
 * function loads the common file, selects a profile (creating a default one if none is stored) and
 * loads that profile's file. Temp mode redirects every variable read and write to maps that are
 * never saved.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

namespace PRIRATIX
{
    class Profile : SingletonMB<Profile>
    {
        const bool PROFILE_OLD_VERSION = false;
        /// <summary>
        /// Written first in every file; a load that finds any other leading string gives up,
        /// leaving the map it just cleared empty.
        /// </summary>
        const string MAGIC_VAR = "_grprf_";
        /// <summary>
        /// Keys in the common map: the selected name, the profile count, and a prefix to which an
        /// index is appended, so three profiles occupy Profiles_Profile_0 to Profiles_Profile_2.
        /// </summary>
        const string SELECTED_PROFILE_VAR = "Profiles_CurrentProfile";
        const string NUM_PROFILES_VAR = "Profiles_NumProfiles";
        const string PROFILE_VAR = "Profiles_Profile_";

        private static string DefaultPlayerName = "player";
        private static string CommonProfile = "common.dat";
        /// <summary>
        /// File name of the selected profile, hash plus ".prf". It is empty until a profile is
        /// selected, and briefly again while DeleteProfile replaces the selected profile; an empty
        /// value makes SaveUnique skip writing.
        /// </summary>
        private static string UniqueProfile = string.Empty;
        private static bool _tempProfileMode = false;
        /// <summary>
        /// Setting this, even to its current value, discards all temp values. The event then
        /// reports GetSelectedProfile under the new mode: when switching on, the temp map was just
        /// emptied, so handlers receive an empty name.
        /// </summary>
        public static bool TempProfileMode
        {
            get { return _tempProfileMode; }
            set
            {
                _tempProfileMode = value;
                ClearTempVars();

                if (OnProfileTempModeSwitch != null) OnProfileTempModeSwitch(GetSelectedProfile());
            }
        }

        #region DELEGATES
        public delegate void ProfileHandler(string profileName);
        public static event ProfileHandler OnBeforeProfileCreated;
        public static event ProfileHandler OnProfileCreated;
        public static event ProfileHandler OnProfileDeleted;
        public static event ProfileHandler OnProfileSelected;
        public static event ProfileHandler OnProfileReseted;
		public static event ProfileHandler OnProfileTempModeSwitch;
        #endregion

        /// <summary>
        /// Per-instance flag checked by Initialize so that loading runs once.
        /// </summary>
        private bool bInitialized = false;
        public void SetUsInit()
        {
            bInitialized = true;
        }
        public bool GetIsInit() 
        {
            return bInitialized;
        }

        /// <summary>
        /// Set by the save functions and cleared by SaveCommon and SaveUnique, which write their
        /// files whether or not the flags are set.
        /// </summary>
        private static bool bCommonChanged = false;
        private static bool bUniqueChanged = false;
        /// <summary>
        /// Variables keyed by name; saving a name again replaces its entry.
        /// </summary>
        public class VarsMap
        {
            public Dictionary<string, VariableBase> Map = new Dictionary<string, VariableBase>();
        }
        /// <summary>
        /// Common globals, profile globals and temp globals, plus per-location maps for the profile
        /// and for temp mode; only the common and profile stores are written to disk.
        /// </summary>
        private static VarsMap GlobalVarsCommon = new VarsMap();
        private static VarsMap GlobalVarsUnique = new VarsMap();
        private static VarsMap GlobalVarsTemp = new VarsMap();
        private static Dictionary<string, VarsMap> LocalVarsUnique = new Dictionary<string, VarsMap>();
        private static Dictionary<string, VarsMap> LocalVarsTemp = new Dictionary<string, VarsMap>();

        #region GLOBAL VARS FUNCTIONS
        /// <summary>
        /// Temp mode takes precedence over bCommon, so while it is on even common keys such as the
        /// profile list go to the temp map. Values change only in memory until SaveCommon or
        /// SaveUnique runs.
        /// </summary>
        public static void SaveGlobalVar <T>(string varName, T varValue, bool bCommon = false)
        {
            Initialize();

            VariableBase varBase = new Variable<T>(varName, varValue);

            VarsMap varsMap = TempProfileMode ? GlobalVarsTemp : bCommon ? GlobalVarsCommon : GlobalVarsUnique;
            if (varsMap.Map.ContainsKey(varName))
                varsMap.Map[varName] = varBase;
            else
                varsMap.Map.Add(varName, varBase);

            if (bCommon)
                bCommonChanged = true;
            else
                bUniqueChanged = true;
        }
        /// <summary>
        /// Returns default(T) when the name is absent or stored with another type. For example, an
        /// int saved as 5 and read as float gives 0, because the as cast to Variable&lt;float&gt;
        /// yields null.
        /// </summary>
        public static T LoadGlobalVar<T>(string varName, bool bCommon = false)
        {
            Initialize();

            VariableBase varBase = null;
            Variable<T> variable = null;

            VarsMap varsMap = TempProfileMode ? GlobalVarsTemp : bCommon ? GlobalVarsCommon : GlobalVarsUnique;
            if (varsMap.Map.TryGetValue(varName, out varBase))
                variable = varBase as Variable<T>;

            return variable == null ? default(T) : variable.VarValue;
        }
        /// <summary>
        /// Removing an absent name does nothing.
        /// </summary>
        public static void DeleteGlobalVar(string varName, bool bCommon)
        {
            Initialize();

            VarsMap varsMap = TempProfileMode ? GlobalVarsTemp : bCommon ? GlobalVarsCommon : GlobalVarsUnique;
            varsMap.Map.Remove(varName);
        }
        public static bool IsGlobalVarExist(string varName, bool bCommon = false)
        {
            Initialize();

            VarsMap varsMap = TempProfileMode ? GlobalVarsTemp : bCommon ? GlobalVarsCommon : GlobalVarsUnique;
            return varsMap.Map.ContainsKey(varName);
        }
        #endregion

        #region LOCAL VARS FUNCTIONS
        /// <summary>
        /// Creates the location's map on first use, so the location is written to the profile file
        /// as soon as one value is saved there.
        /// </summary>
        public static void SaveLocalVar<T>(string varName, T varValue, string location)
        {
            Initialize();

            VariableBase varBase = new Variable<T>(varName, varValue);

            VarsMap varsMap = null;
            if (TempProfileMode)
            {
			    if (!LocalVarsTemp.TryGetValue(location, out varsMap))
			    {
				    varsMap = new VarsMap();
				    LocalVarsTemp.Add(location, varsMap);
			    }
            }
            else
            {
			    if (!LocalVarsUnique.TryGetValue(location, out varsMap))
			    {
				    varsMap = new VarsMap();
				    LocalVarsUnique.Add(location, varsMap);
			    }
            }
            if (varsMap != null)
            {
                if (varsMap.Map.ContainsKey(varName))
                    varsMap.Map[varName] = varBase;
                else
                    varsMap.Map.Add(varName, varBase);
            }

            bUniqueChanged = true;
        }
        /// <summary>
        /// Returns default(T) if the location, the name or a matching type is missing.
        /// </summary>
        public static T LoadLocalVar<T>(string varName, string location)
        {
            Initialize();
            VariableBase varBase = null;
            Variable<T> variable = null;

            VarsMap varsMap = null;
            if (TempProfileMode)
            {
			    if (LocalVarsTemp.TryGetValue(location, out varsMap))
			    {
                    if (varsMap.Map.TryGetValue(varName, out varBase))
					    variable = varBase as Variable<T>;
			    }
            }
            else
            {
			    if (LocalVarsUnique.TryGetValue(location, out varsMap))
			    {
                    if (varsMap.Map.TryGetValue(varName, out varBase))
					    variable = varBase as Variable<T>;
			    }
            }

            return variable == null ? default(T) : variable.VarValue;
        }
        public static void DeleteLocalVar(string varName, string location)
        {
            Initialize();

            VarsMap varsMap = null;
            if (TempProfileMode)
            {
			    if (LocalVarsTemp.TryGetValue(location, out varsMap))
				    varsMap.Map.Remove(varName);
            }
            else
            {
			    if (LocalVarsUnique.TryGetValue(location, out varsMap))
				    varsMap.Map.Remove(varName);
            }
        }
        public static bool IsLocalVarExist(string varName, string location)
        {
            Initialize();

            bool exists = false;
            VarsMap varsMap = null;
            if (TempProfileMode)
            {
			    if (LocalVarsTemp.TryGetValue(location, out varsMap))
				    exists = varsMap.Map.ContainsKey(varName);
            }
            else
            {
			    if (LocalVarsUnique.TryGetValue(location, out varsMap))
				    exists = varsMap.Map.ContainsKey(varName);
            }
            return exists;
        }
        #endregion

        private static void Initialize()
        {
            if (SingletonMB<Profile>.Instance.GetIsInit())
                return;

            // The flag must be set before loading. InitializeProfile calls IsGlobalVarExist, which
            // calls Initialize again; setting the flag later would recurse without end.
            SingletonMB<Profile>.Instance.SetUsInit();
            LoadCommon();
            // Must follow LoadCommon, which supplies the stored selection. At startup
            // UniqueProfile is still empty, so SelectProfile saves nothing before loading.
            InitializeProfile();
            LoadUnique();
        }

        /// <summary>
        /// With no stored selection, such as on a first run or when the common file is missing, a
        /// profile named "player" is created and selected.
        /// </summary>
        private static void InitializeProfile()
        {
            string selectedProfile = string.Empty;
            if (IsGlobalVarExist(SELECTED_PROFILE_VAR, true))
                selectedProfile = LoadGlobalVar<string>(SELECTED_PROFILE_VAR, true);
            else
                selectedProfile = CreateDefaultProfile();
            SelectProfile(selectedProfile);
        }
        private static string CreateDefaultProfile()
        {
            CreateProfile(DefaultPlayerName);
            return DefaultPlayerName;
        }

        /// <summary>
        /// Only the in-memory list changes; the name reaches the common file at the next
        /// SaveCommon, for example through SelectProfile. A new profile has no file until its
        /// values are saved, so loading it starts with empty maps.
        /// </summary>
        public static bool CreateProfile(string profileName)
        {
            bool result = false;
            if (profileName == string.Empty)
            {
                Debug.LogError("CreateProfile: profileName is empty");
            }
            else
            {
                List<string> profiles = new List<string>();
                GetProfiles(profiles);
                // A duplicate name is logged and returns false without firing any event.
                if (profiles.Contains(profileName))
                {
                    Debug.Log("CreateProfile: profile " + profileName + " is already exists!");
                }
                else
                {
                    // Fires before the name is added, so handlers still see the old list.
                    if (OnBeforeProfileCreated != null) OnBeforeProfileCreated(profileName);

                    profiles.Add(profileName);
                    CommitProfiles(profiles);
                    result = true;

                    if (OnProfileCreated != null) OnProfileCreated(profileName);
                }
            }
            return result;
        }
        /// <summary>
        /// Returns false and does nothing while only one profile exists; it removes at most one
        /// name, so this path never empties the list.
        /// </summary>
        public static bool DeleteProfile(string deleteProfileName)
        {
            bool result = false;
            List<string> profiles = new List<string>();
            GetProfiles(profiles);
            string oldSelectedProfile = GetSelectedProfile();
            if (profiles.Count > 1)
            {
                if (profiles.Contains(deleteProfileName))
                    profiles.Remove(deleteProfileName);

                //Удаляем профайл
                CommitProfiles(profiles);
                //Удаляем файл
                string deleteFileName = Hash(deleteProfileName) + ".prf";

                // Built from the same hash SelectProfile uses, so this is the file that profile
                // was saved to.
                deleteFileName = gzApplication.GetAppSaveDataPath() + "/Profiles/" + deleteFileName;
                Saver.DeleteFile(deleteFileName);

                Debug.Log("Profile deleted: Name = " + deleteProfileName + ", File name = " + deleteFileName);

                if (OnProfileDeleted != null) OnProfileDeleted(deleteProfileName);
                result = true;

                // UniqueProfile is cleared so the following SelectProfile does not save the
                // deleted profile's in-memory values back into the file just removed.
                if (oldSelectedProfile == deleteProfileName)
                {
                    //Выбрали другой профиль, т.к. выбранный профиль удалили
                    UniqueProfile = string.Empty;
                    // In either branch SelectProfile also rewrites the common file, which is how
                    // the shortened list reaches disk.
                    GetProfiles(profiles);
                    if (profiles.Count > 0)
                        SelectProfile(profiles[0]);
                    else
                        SelectProfile(CreateDefaultProfile());
                }
                else
                {
                    //Переключаем обратно, что бы загрузить все сохраненки
                    SelectProfile(oldSelectedProfile);
                }
            }
            return result;
        }

        /// <summary>
        /// The old file is saved before UniqueProfile changes, because LoadUnique then clears the
        /// in-memory maps. Reselecting the current profile saves and reloads the same file.
        /// </summary>
        public static void SelectProfile(string profileName)
        {
            if (profileName == string.Empty)
                Debug.LogError("SelectProfile: profileName is empty");
            else
            {
                //Сейвим старый профиль
                if (UniqueProfile != string.Empty)
                    SaveUnique();

                //Выбираем новый профиль
                UniqueProfile = Hash(profileName) + ".prf";

                //Загружаем всю инфу по новому профилю
                LoadUnique();
                // The name is stored and the common file rewritten at once, so the choice survives
                // a restart.
                SaveGlobalVar(SELECTED_PROFILE_VAR, profileName, true);
                SaveCommon();

                if (OnProfileSelected != null)
                    OnProfileSelected(profileName);
            }
        }

        public static void RenameSelectedProfile(string renameTo)
        {
            if (renameTo == string.Empty)
                Debug.LogError("RenameSelectedProfile: renameTo is empty!");
            else
            {
                string selectedName = GetSelectedProfile();
                if (selectedName == string.Empty)
                    Debug.LogError("RenameSelectedProfile: profile not selected!");
                else
                {
                    // Renaming to the current name does nothing; a name missing from the list
                    // leaves everything unchanged as well.
                    if (renameTo != selectedName)
                    {
                        if (IsProfileExist(renameTo))
                            Debug.LogError("RenameSelectedProfile: profile with name " + renameTo + " is already exist!");
                        else
                        {
                            List<string> profiles = new List<string>();
                            GetProfiles(profiles);
                            int selectedIndex = -1;
                            for (int i = 0; i < profiles.Count; i++)
                                if (profiles[i] == selectedName)
                                {
                                    selectedIndex = i;
                                    break;
                                }
                            if (selectedIndex >= 0)
                            {
                                profiles[selectedIndex] = renameTo;
                                CommitProfiles(profiles);
                                // The old file is deleted and UniqueProfile set to the new hash
                                // before SelectProfile. Its SaveUnique then writes the current
                                // values into the new file and LoadUnique reads them back, so the
                                // data moves with the name.
                                Saver.DeleteFile(gzApplication.GetAppSaveDataPath() + "/Profiles/" + UniqueProfile);
                                UniqueProfile = Hash(renameTo) + ".prf";
                                SelectProfile(renameTo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty string when no selection is stored.
        /// </summary>
        public static string GetSelectedProfile()
        {
            string result = string.Empty;
            if (IsGlobalVarExist(SELECTED_PROFILE_VAR, true))
                result = LoadGlobalVar<string>(SELECTED_PROFILE_VAR, true);
            return result;
        }

        /// <summary>
        /// Clears the caller's list first. An index with no stored name is logged and skipped, so
        /// the list can be shorter than the stored count.
        /// </summary>
        public static void GetProfiles(List<string> profiles)
        {
            profiles.Clear();
            if (IsGlobalVarExist(NUM_PROFILES_VAR, true))
            {
                int numProfiles = LoadGlobalVar<int>(NUM_PROFILES_VAR, true);
                for (int i = 0; i < numProfiles; i++)
                {
                    if (IsGlobalVarExist(PROFILE_VAR + i, true))
                        profiles.Add(LoadGlobalVar<string>(PROFILE_VAR + i, true));
                    else
                        Debug.LogError("Player profile var 'Profile" + i + "' not exists in common file!");
                }
            }
        }
        /// <summary>
        /// A missing index loads as null and so never matches a non-null name.
        /// </summary>
        public static bool IsProfileExist(string profileName)
        {
            bool result = false;
            if (IsGlobalVarExist(NUM_PROFILES_VAR, true))
            {
                int numProfiles = LoadGlobalVar<int>(NUM_PROFILES_VAR, true);
                for (int i = 0; i < numProfiles; i++)
                {
                    if (LoadGlobalVar<string>(PROFILE_VAR + i, true) == profileName)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes the old indexed keys up to the old count and rewrites them densely from 0. For
        /// example, removing b from [a, b, c] deletes indices 0 to 2 and writes 0 = a, 1 = c and a
        /// count of 2.
        /// </summary>
        private static void CommitProfiles(List<string> profiles)
        {
            if (IsGlobalVarExist(NUM_PROFILES_VAR, true))
            {
                int numProfiles = LoadGlobalVar<int>(NUM_PROFILES_VAR, true);
                DeleteGlobalVar(NUM_PROFILES_VAR, true);
                for (int i = 0; i < numProfiles; i++)
                    DeleteGlobalVar(PROFILE_VAR + i, true);
            }
            int n = 0;
            foreach (string profile in profiles)
            {
                SaveGlobalVar(PROFILE_VAR + n, profile, true);
                n++;
            }
            SaveGlobalVar(NUM_PROFILES_VAR, profiles.Count, true);
        }

        /// <summary>
        /// Builds a file name from a hash of the name that is the same in every run; two names can
        /// give the same file.
        /// </summary>
        private static string Hash(string name)
        {
            // Each char is XORed in and the result multiplied, with uint overflow wrapping in the
            // default unchecked context. The decimal text of the final value becomes the file name
            // stem.
            uint hash = 2166136261;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            string hashName = string.Format("{0}", hash);

            return hashName;
        }

        /// <summary>
        /// Empties the selected profile's values in memory only; its file keeps them until the next
        /// SaveUnique overwrites it. Common and temp values are untouched.
        /// </summary>
        public static void Reset()
        {
            GlobalVarsUnique.Map.Clear();
            foreach (VarsMap map in LocalVarsUnique.Values)
                map.Map.Clear();
            LocalVarsUnique.Clear();

            if (OnProfileReseted != null) OnProfileReseted(GetSelectedProfile());
        }

        public static int GetNumProfiles()
        {
            int numProfiles = 0;
            if (IsGlobalVarExist(NUM_PROFILES_VAR, true))
                numProfiles = LoadGlobalVar<int>(NUM_PROFILES_VAR, true);
            return numProfiles;
        }

        /// <summary>
        /// Drops temp values and triggers loading if no variable call has done so yet.
        /// </summary>
        void Awake()
        {
            ClearTempVars();
            Initialize();
        }
        /// <summary>
        /// Temp values are discarded and both files written, so in-memory changes persist when this
        /// object is destroyed.
        /// </summary>
        void OnDestroy ()
        {
            base.OnDestroy();
            ClearTempVars();
            Save();
        }
        private static void ClearTempVars()
        {
            GlobalVarsTemp.Map.Clear();
            foreach (VarsMap map in LocalVarsTemp.Values)
                map.Map.Clear();
            LocalVarsTemp.Clear();
        }
        /// <summary>
        /// Returns false, leaving the common map empty, when the file is missing or lacks
        /// MAGIC_VAR. Map.Add throws on a repeated name, which files written from a dictionary by
        /// SaveCommon do not contain.
        /// </summary>
        private static bool LoadCommon()
        {
            GlobalVarsCommon.Map.Clear();
            string fileName = CommonProfile;
            fileName = gzApplication.GetAppSaveDataPath() + "/Profiles/" + CommonProfile;
            if (!Saver.IsFileExist(fileName))
                return false;

            ES2Reader reader = ES2Reader.Create(fileName);
            string fileMagicVar = reader.Read<string>(); 
            if (fileMagicVar == null || fileMagicVar != MAGIC_VAR)
            {
                reader.Dispose();
                return false;
            }

            int numVars = reader.Read<int>();
            for (int i = 0; i < numVars; i++)
            {
                VariableBase variable = VariableBase.Read(reader);
                if (variable != null)
                    GlobalVarsCommon.Map.Add(variable.VarName, variable);
            }

            reader.Dispose();

            return true;
        }
        /// <summary>
        /// Clears before looking for the file, so a profile without a file starts empty. Reads in
        /// the order SaveUnique writes: magic, global count and variables, location count, then
        /// each location's name, count and variables.
        /// </summary>
        private static bool LoadUnique()
        {
            GlobalVarsUnique.Map.Clear();
            foreach (VarsMap map in LocalVarsUnique.Values)
                map.Map.Clear();
            LocalVarsUnique.Clear();

            string fileName = UniqueProfile;
            fileName = gzApplication.GetAppSaveDataPath() + "/Profiles/" + UniqueProfile;
            if (!Saver.IsFileExist(fileName))
                return false;

            ES2Reader reader = ES2Reader.Create(fileName);
            string fileMagicVar = reader.Read<string>();
            if (fileMagicVar == null || fileMagicVar != MAGIC_VAR)
            {
                reader.Dispose();
                return false;
            }

            int numVars = reader.Read<int>();
            for (int i = 0; i < numVars; i++)
            {
                VariableBase variable = VariableBase.Read(reader);
                if (variable != null)
                    GlobalVarsUnique.Map.Add(variable.VarName, variable);
            }
            int mapsCount = reader.Read<int>();
            for (int i = 0; i < mapsCount; i++)
            {
                string locationName = reader.Read<string>();
                LocalVarsUnique.Add(locationName, new VarsMap());
                numVars = reader.Read<int>();
                for (int j = 0; j < numVars; j++)
                {
                    VariableBase variable = VariableBase.Read(reader);
                    if (variable != null)
                        LocalVarsUnique[locationName].Map.Add(variable.VarName, variable);
                }
            }

            reader.Dispose();

            return true;
        }
        
        /// <summary>
        /// The profile file is skipped while no profile is selected.
        /// </summary>
        public static void Save()
        {
            SaveCommon();
            SaveUnique();
        }
        /// <summary>
        /// Overwrites the file with the whole common map each time: magic, count, then each
        /// variable's own record.
        /// </summary>
        protected  static void SaveCommon()
        {
            string fileName = CommonProfile;
            fileName = gzApplication.GetAppSaveDataPath() + "/Profiles/" + CommonProfile;
            ES2Writer writer = ES2Writer.Create(fileName);

            writer.Write(MAGIC_VAR);

            writer.Write(GlobalVarsCommon.Map.Count);
            foreach (VariableBase variable in GlobalVarsCommon.Map.Values)
                variable.Write(writer);

            writer.Save(false); 

            if (bCommonChanged)
                bCommonChanged = false;

            writer.Dispose();
        }
        protected static void SaveUnique()
        {
            if (string.IsNullOrEmpty(UniqueProfile))
                return;

            string fileName = UniqueProfile;
            fileName = gzApplication.GetAppSaveDataPath() + "/Profiles/" + UniqueProfile;
            ES2Writer writer = ES2Writer.Create(fileName);
            writer.Write(MAGIC_VAR);

            writer.Write(GlobalVarsUnique.Map.Count);
            foreach (VariableBase variable in GlobalVarsUnique.Map.Values)
                variable.Write(writer);

            writer.Write(LocalVarsUnique.Keys.Count);
            foreach (string locationName in LocalVarsUnique.Keys)
            {
                writer.Write(locationName);
                writer.Write(LocalVarsUnique[locationName].Map.Count);
                foreach (VariableBase variable in LocalVarsUnique[locationName].Map.Values)
                    variable.Write(writer);
            }

            writer.Save(false);

            if (bUniqueChanged)
                bUniqueChanged = false;

            writer.Dispose();
        }

        /// <summary>
        /// Holds the name ProfileButton.DeleteClick stores before opening its confirmation panel;
        /// OnPromtDeleteProfile then deletes that profile.
        /// </summary>
        private static string _profileToDelete = string.Empty;
        public static string ProfileToDelete
        {
            get { return _profileToDelete; }
            set { _profileToDelete = value; }
        }

        public static void OnPromtDeleteProfile() 
        {
            DeleteProfile(_profileToDelete);
        }
    }
}

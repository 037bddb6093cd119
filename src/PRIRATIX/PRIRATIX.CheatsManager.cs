/*
 * Detects typed key sequences that switch named debug flags, and lets UI read or set those flags
 * by name. Each CheatWatcher tracks how far the player has got through its sequence. The manager's
 * Update polls every watcher each frame and reports any flag change through a log line and the
 * static OnCheat event. The sequences are registered in Awake, and outside the editor Start
 * deactivates the object, which stops the polling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PRIRATIX
{
	public class CheatWatcher
	{
		protected string name;
		protected string cheat;
		/// <summary>
		/// Index of the next expected character in cheat; it stays below cheat.Length because
		/// reaching the length resets it to zero.
		/// </summary>
		protected int stage;
		protected bool cheatOn;
		/// <summary>
		/// When true, a completed sequence toggles cheatOn; when false, a completed sequence only
		/// ever turns it on.
		/// </summary>
		protected bool cheatReset;
		
		
		public CheatWatcher(string _name, string _cheat, bool bOn, bool bReset)
		{
			name = _name;
			cheat = _cheat;
			cheatOn = bOn;
			cheatReset = bReset;
            
			stage = 0;
		}
		
		public string Name
		{
			get
			{
				return name;
			}
		}
		
		public string Cheat
		{
			get
			{
				return cheat;
			}
		}
		
		
		public void ResetStage()
		{
			stage = 0;
		}
		
		public bool CheatOn
		{
			get
			{
				return cheatOn;
			}
			set
			{
				cheatOn = value;
			}
		}
		
		public bool CheatReset
		{
			get
			{
				return cheatReset;
			}
			set
			{
				cheatReset = value;
			}
		}
		
		/// <summary>
		/// Call once per frame; the key name passed to Input is the single character at position
		/// stage.
		/// </summary>
		public void CheckKeyDown()
		{
			// Only another key going down resets the progress; frames without keys keep it.
			if (Input.GetKeyDown(cheat.Substring(stage, 1)))
			{
				stage++;
			}
			else if (Input.anyKeyDown)
			{
				stage = 0;
			}
			
			if (stage == cheat.Length)
			{
				stage = 0;
				// Example: with cheatReset true, off becomes on and on becomes off; with
				// cheatReset false the result is always true.
				cheatOn = !cheatOn || !cheatReset;
			}
		}
	}
	
	public class CheatsManager : SingletonMB<CheatsManager> 
	{
		public delegate void OnCheatHandler(string name, bool bOn);
		public static event OnCheatHandler OnCheat;
		
		private List<CheatWatcher> cheats = new List<CheatWatcher>();
        
        /// <summary>
        /// Names are compared in lower case, matching how the public AddCheat stores them; an
        /// unknown name gives null.
        /// </summary>
        private CheatWatcher GetCheatClass(string name)
		{
			name = name.ToLower();
			foreach(CheatWatcher cheat in cheats)
			{
				if (cheat.Name == name)
				{
					return cheat;
				}
			}
			
			return null;
		}

		protected void AddCheat(CheatWatcher cheat)
		{
			if (!cheats.Contains(cheat))
			{
				cheats.Add(cheat);
			}
		}

		public void AddCheat(string name, string cheat, bool bOn, bool bReset)
		{
			name = name.ToLower();
			
			// не добавляем если уже есть
			if (GetCheatClass(name) != null)
			{
				return;
			}
			
			CheatWatcher checkCheat = new CheatWatcher(name, cheat, bOn, bReset);
			if (checkCheat != null)
			{
				AddCheat(checkCheat);
			}
		}
		
		public bool GetCheatOn(string name)
		{
			CheatWatcher cheat = GetCheatClass(name);
			if (cheat != null)
			{
				return cheat.CheatOn;
			}
			else
			{
				return false;
			}
		}
		
		/// <summary>
		/// Returns whether the name is known; the event fires only when the stored value actually
		/// changes.
		/// </summary>
		public bool SetCheatOn(string name, bool bOn)
		{
			CheatWatcher cheat = GetCheatClass(name);
			if (cheat != null)
			{
				if (bOn != cheat.CheatOn)
				{
					cheat.CheatOn = bOn;
					OnCheatOn(cheat.Name, bOn);
				}
				return true;
			}
			else
			{
				return false;
			}
		}

        private void OnCheatOn(string name, bool bOn)
        {
            Debug.Log("Cheat " + name + (bOn ? " enabled!" : " disabled!"));
            if (OnCheat != null)
            {
                OnCheat(name, bOn);
            }
        }
        
        void Awake()
        {
			SingletonMB<CheatsManager>.Instance.AddCheat("Add item", "add", false, true);
			SingletonMB<CheatsManager>.Instance.AddCheat("Auto", "auto", false, true);
			SingletonMB<CheatsManager>.Instance.AddCheat("Debug", "gzz", false, true);
			SingletonMB<CheatsManager>.Instance.AddCheat("Map", "map", false, true);
			SingletonMB<CheatsManager>.Instance.AddCheat("Bonus", "bonus", false, true);
			SingletonMB<CheatsManager>.Instance.AddCheat("Facts", "facts", false, true);
			SingletonMB<CheatsManager>.Instance.AddCheat("Clues", "clues", false, true);
			SingletonMB<CheatsManager>.Instance.AddCheat("TestHO", "testho", false, true);
			SingletonMB<CheatsManager>.Instance.AddCheat("Sound", "sound", false, true);
		}
		
		// Use this for initialization
		void Start()
		{
			if (!Application.isEditor)
			{
				gameObject.SetActive(false);
			}
			else
				gameObject.SetActive(true);
			
			Debug.Log("CheatManager cheats " + gameObject.activeSelf);
		}
		
		// Update is called once per frame
		void Update()
		{
			foreach (CheatWatcher cheat in cheats)
			{
				bool bOn = cheat.CheatOn;
				cheat.CheckKeyDown();
				// Comparing the values before and after CheckKeyDown limits notifications to
				// frames where a completed sequence changed the flag.
				if (bOn != cheat.CheatOn)
				{
					OnCheatOn(cheat.Name, cheat.CheatOn);
				}
			}
		}
	}
}

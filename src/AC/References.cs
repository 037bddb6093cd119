using UnityEngine;

namespace AC
{
    /**
	 * A single ScriptableObject that stores references to other assets that the game uses.
	 */
    [System.Serializable]
    public class References : ScriptableObject {
        /// <summary>
        /// Loaded once from Resources by AdvGame.GetReferences, then cached for the session.
        /// </summary>
        public ActionsManager actionsManager = null;
        public SceneManager sceneManager;
        public Adv.advActionsManager advActionsManager = null;
        public Adv.advInventoryManager advInventoryManager = null;
        public PRIRATIX.CursorsManager advCursorsManager = null;
        public PRIRATIX.SequencesManager sequencesManager = null;
        public PRIRATIX.TutorialsManager tutorialManager;
        public PRIRATIX.Achievements achievements;
    }
}

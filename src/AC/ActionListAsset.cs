namespace AC
{
    
    /**
	 * This is used for reusable ActionLists.
	 * These are prefab-like assets that store an ordered list of Actions.
	 */
    [System.Serializable]
    public class ActionListAsset : UnityEngine.ScriptableObject {
        /// <summary>
        /// Order matters: RuntimeActionList.Play copies these in this same sequence.
        /// </summary>
        public System.Collections.Generic.List<Action> actions = new System.Collections.Generic.List<Action>();
    }
    
}

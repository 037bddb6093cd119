namespace AC
{

    /**
     * This class derives from ActionList and is used to play the Actions of ActionListAssets.
     * This will allow you to have two or more ActionListAssets playing at once, and have the ActionList's EndCutscene() function
     * only called once all of its ActionLists have finished running.
     */
    public class RuntimeActionList : ActionList {
        private int numRunning;

        public void Play(ActionListAsset actionListAsset)
        {
            // A null or empty asset is ignored and leaves numRunning unchanged.
            if (actionListAsset != null && actionListAsset.actions.Count > 0)
            {
                // Counted per Play, so the base EndCutscene runs only when every play has
                // finished.
                ++numRunning;
                // Replaces rather than appends: a later Play overwrites earlier actions.
                actions.Clear();
                foreach (Action action in actionListAsset.actions)
                {
                    actions.Add(action);
                }
                Interact();
            }
        }

        protected override void EndCutscene()
        {
            --numRunning;
            if (numRunning > 0)
            {
                return;
            }
            base.EndCutscene();
        }

        public bool IsRunning()
        {
            if (nextActionNumber > -1)
                return true;
            else
                return false;
        }
    }

}

/*
 * Static hub that lets code announce scene loading and scene initialization to any subscribers;
 * the raise methods check for null because an event with no subscribers is null.
 */
namespace PRIRATIX {
	public static class StaticEvents
	{
		public delegate void SceneLoadHandler();
		public static event SceneLoadHandler OnSceneLoaded;

		public delegate void SceneInitializeHandler(RootObject scene);
		public static event SceneInitializeHandler OnSceneInitialized;

		public static void SceneLoaded()
		{
			if (OnSceneLoaded != null)
			{
				OnSceneLoaded();
			}
		}

		public static void SceneInitialized(RootObject scene)
		{
			if (OnSceneInitialized != null)
			{
				OnSceneInitialized(scene);
			}
		}
	}
}

namespace TF1
{
	using UnityEngine;

	/// <summary>
	/// Checkbox debug info.
	/// </summary>
	[RequireComponent(typeof(UIToggle))]
	public class CheckboxDebugInfo : PRIRATIX.ButtonBase
	{	
		public bool IsDebugInfo;
		public bool IsDebugScenes;
		public bool IsDebugSingletons;
		
		private UIToggle MyToggle;
		
		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake()
		{
			// Awake base.
			base.Awake();
			// Get toggle component.
			MyToggle = GetComponent<UIToggle>();
		}
		
		/// <summary>
		/// Raises the enable event.
		/// </summary>
		private void OnEnable()
		{
			// Calls base OnEnable to initialize OnClick delegate.
			base.OnEnable();

			// Only the first set flag is used; if several are ticked, IsDebugInfo wins, then
			// IsDebugScenes, then IsDebugSingletons.
			if (IsDebugInfo)
			{
				// The toggle is refreshed from the shared debug flag on every enable, so it shows
				// changes made elsewhere while it was hidden.
				MyToggle.value = PRIRATIX.DebugInfo.IsDebugInfoOn;
			}
			else if (IsDebugScenes)
			{
				MyToggle.value = PRIRATIX.DebugInfo.IsDebugScenesOn;
			}
			else if (IsDebugSingletons)
			{
				MyToggle.value = PRIRATIX.DebugInfo.IsDebugSingletonsOn;
			}
		}
		
		/// <summary>
		/// Raises the disable event.
		/// </summary>
		private void OnDisable()
		{
			// The toggle value is written back on disable as well as on click, so a change that
			// skipped OnClick is still kept.
			if (IsDebugInfo)
			{
				PRIRATIX.DebugInfo.IsDebugInfoOn = MyToggle.value;
			}
			else if (IsDebugScenes)
			{
				PRIRATIX.DebugInfo.IsDebugScenesOn = MyToggle.value;
			}
			else if (IsDebugSingletons)
			{
				PRIRATIX.DebugInfo.IsDebugSingletonsOn = MyToggle.value;
			}
		}
		
		/// <summary>
		/// Ons the click event.
		/// </summary>
		protected override void OnClick() 
		{
			if (IsDebugInfo)
			{
				PRIRATIX.DebugInfo.IsDebugInfoOn = MyToggle.value;
			}
			else if (IsDebugScenes)
			{
				PRIRATIX.DebugInfo.IsDebugScenesOn = MyToggle.value;
			}
			else if (IsDebugSingletons)
			{
				PRIRATIX.DebugInfo.IsDebugSingletonsOn = MyToggle.value;
			}
		}
	}
}

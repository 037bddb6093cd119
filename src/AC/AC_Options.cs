/*
 * Defines plain enumerations for option values: sprite flipping, menu button actions, cycle and
 * slider targets, directions, input and interaction modes, inventory box and label kinds,
 * navigation, paths, menu positioning and sizing, save lists and text categories. The types hold
 * no logic, and each member is a named integer constant.
 */
namespace AC
{

	/// <summary>
	/// Each enum here sets its first member to 0 and lets the rest count up by one, so
	/// RightMirrorsLeft is 2. Inserting or reordering members shifts the integer of every later
	/// member.
	/// </summary>
	public enum AC_2DFrameFlipping
	{
		None = 0,
		LeftMirrorsRight,
		RightMirrorsLeft
	}

	public enum AC_ButtonClickType
	{
		TurnOffMenu = 0,
		Crossfade,
		OffsetInventoryOrDialogue,
		RunActionList,
		CustomScript,
		OffsetJournal,
		SimulateInput
	}

	public enum AC_CycleType
	{
		Language = 0,
		CustomScript,
		Variable
	}

	public enum AC_Direction
	{
		None = 0,
		Up,
		Down,
		Left,
		Right
	}

	public enum AC_InputType
	{
		AlphaNumeric = 0,
		NumbericOnly
	}

	public enum AC_InteractionMethod
	{
		ContextSensitive = 0,
		ChooseInteractionThenHotspot,
		ChooseHotspotThenInteraction
	}

	public enum AC_InventoryBoxType
	{
		Default = 0,
		HostpotBased,
		CustomScript,
		DisplaySelected,
		DisplayLastSelected,
		Container
	}

	public enum AC_LabelType
	{
		Normal = 0,
		Hotspot,
		DialogueLine,
		DialogueSpeaker,
		DialoguePortrait,
		GlobalVariable
	}

	public enum AC_NavigationMethod
	{
		UnityNavigation = 0,
		meshCollider,
		PolygonCollider
	}

	public enum AC_OnOff
	{
		On = 0,
		Off
	}

	public enum AC_PathType
	{
		Loop = 0,
		PingPong,
		ForwardOnly,
		IsRandom
	}

	public enum AC_PositionType
	{
		Centred = 0,
		Aligned,
		Manual,
		FollowCursor,
		AppearAtCursorAndFreeze,
		OnHotspot,
		AboveSpeakingCharacter
	}

	public enum AC_PositionType2
	{
		Aligned = 0,
		Absolute,
		RelativeToMenuSize
	}

	public enum AC_SaveListType
	{
		Save = 0,
		Load
	}

	public enum AC_ShiftInventory
	{
		ShiftLeft = 0,
		ShiftRight
	}

	public enum AC_SizeType
	{
		Automatic = 0,
		Manual,
		Absolute
	}

	public enum AC_SliderType
	{
		Speech = 0,
		Music,
		SFX,
		CustomScript,
		Variable
	}

	public enum AC_TextType
	{
		Speech = 0,
		Hotspot,
		DialogueOption,
		InventoryItem,
		CursorIcon,
		MenuElement,
		HotspotPrefix,
		JournalEntry
	}

}

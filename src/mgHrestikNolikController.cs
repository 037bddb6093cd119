/*
 * Runs a line-making board game between the user and the computer on zone objects, where cell (i,
 * j) is zones[j * board_w + i] and active_objects holds the figure placed there.
 * SetMinigameActive(true) builds an empty slot per zone, hooks each zone's click and decides who
 * starts. A user click places the user's figure, passes the turn and calls CheckWinState;
 * ComputerTurn waits, lets the strategy place a figure, passes the turn back and checks again. A
 * line completed on the user's move wins the minigame; one on the computer's move, or a full
 * board, restarts it after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Minigames;

public class HrestikNolikItem
{
	public GameObject obj;
	public HrestikNolikFigure type_id;
};

public class mgHrestikNolikController : MinigameController {

	public List<GameObject> zones;
	public int board_w = 3;
	public int board_h = 3;
	public Object hrestikPrefab;
	public Object nolikkPrefab;
	public HrestikNolikFigure computer_figure = HrestikNolikFigure.Nolik;
	public bool computer_first_turn;
	public bool EasyMode;
	public float delay_turn_computer_by_seconds = 1.0f;
	public float delay_check_refresh_by_seconds = 1.0f;

	/// <summary>
	/// When strategy is null, ComputerTurn falls back to the first free cell, scanning column 0
	/// from the top before column 1.
	/// </summary>
	private IHrestikNolikSrategy strategy = new mgHrestikNolikStrategyThree();
	
	private List<HrestikNolikItem> active_objects;

	private MinigameTurn current_turn = MinigameTurn.User;
	// Use this for initialization
	protected void Start () {
		base.Start ();
		if (zones != null)
		{
			for(int i=0;i<zones.Count;i++)
			{
				zones[i].GetComponent<Renderer>().enabled = false;
			}
		}
	}

	private bool OnClicktHandler(PRIRATIX.ClickableObject obj)
	{
		if (current_turn == MinigameTurn.User) {
			// The user always gets the figure opposite computer_figure: with Nolik for the
			// computer, true places a Hrestik.
			CreateHrestikOrNolikByPrefab (obj.gameObject, computer_figure != HrestikNolikFigure.Hrestik);
			current_turn = MinigameTurn.Computer;
			CheckWinState ();
			// CheckWinState sets current_turn to None on a win or restart, which stops the
			// computer from moving.
			if(current_turn == MinigameTurn.Computer)
				StartCoroutine(ComputerTurn());
		}

		return true;
	}

	private IEnumerator ComputerTurn()
	{
		yield return new WaitForSeconds (delay_turn_computer_by_seconds);
		if (strategy != null) {
			// The strategy reports column i and row j; on a 3-wide board, (2, 1) becomes zone 1 *
			// 3 + 2 = 5, placed only if still free.
			strategy.calculate (delegate(int i, int j) {
					if (GetFreeByIndices (i, j))
						CreateHrestikOrNolikByPrefab (zones [j * board_w + i], computer_figure == HrestikNolikFigure.Hrestik);
			}, this);
		} else {
			bool is_check = false;
			for (int i = 0; i < board_w; i++) {
				for (int j = 0; j < board_w; j++)
					if (GetFreeByIndices (i, j)) {
						CreateHrestikOrNolikByPrefab (zones [j * board_w + i], computer_figure == HrestikNolikFigure.Hrestik);
						is_check = true;
						break;
					}
				if (is_check)
					break;
			}
				
		}
		// The turn goes back to the user before the check, so a line found here counts as the
		// computer's.
		current_turn = MinigameTurn.User;
		CheckWinState ();
		
	}
	public HrestikNolikFigure GetFigureByIndices(int i, int j)
	{
		// Out-of-board coordinates read as Unknown, the same as an empty cell.
		if (i < 0 || i >= board_w) return HrestikNolikFigure.Unknown;
		if (j < 0 || j >= board_h) return HrestikNolikFigure.Unknown;
		if (active_objects [j * board_w + i] != null)
			return active_objects [j * board_w + i].type_id;
		else
			return HrestikNolikFigure.Unknown;
	}

	private bool GetFreeByIndices(int i, int j)
	{
		if (i < 0 || i >= board_w) return false;
		if (j < 0 || j >= board_h) return false;

		return active_objects [j * board_w + i] == null;
	}

	void CreateHrestikOrNolikByPrefab(GameObject zone, bool is_hrestik)
	{
		HrestikNolikItem item = new HrestikNolikItem();
		// If the prefab is not a GameObject, obj is null and no figure appears, yet the cell is
		// still marked taken.
		item.obj = Instantiate (is_hrestik ? hrestikPrefab : nolikkPrefab) as GameObject;
		if (item.obj != null) {
			item.obj.transform.parent = zone.gameObject.transform.parent;
			item.obj.transform.position = zone.gameObject.transform.position;
		}
		item.type_id = is_hrestik ? HrestikNolikFigure.Hrestik : HrestikNolikFigure.Nolik;
		int nX = GetZoneIndexByZone (zone);
		active_objects [nX] = item;

		// Disabling the zone's click stops a second figure from going into the same cell.
		zone.GetComponent<PRIRATIX.ClickableObject>().enabled = false;
	}

	int GetZoneIndexByZone(GameObject zone)
	{
		for(int i=0;i<zones.Count;i++)
		{
			if(zones[i].gameObject == zone)
				return i;
		}

		return -1;
	}

	void checkFirstTurn()
	{
		if (computer_first_turn) {
			current_turn = MinigameTurn.Computer;
			StartCoroutine (ComputerTurn ());
		} else {
			current_turn = MinigameTurn.User;
		}
	}

	public override void SetMinigameActive(bool bActive)
	{
		if (bActive) {
			active_objects = new List<HrestikNolikItem>();
			for (int i = 0; i < zones.Count; i++)
			{
				zones[i].GetComponent<PRIRATIX.ClickableObject>().OnClick += OnClicktHandler;
				// One null slot per zone in the same order, so zone k and active_objects[k] are
				// the same cell.
				active_objects.Add(null);
			}

			checkFirstTurn();
		}
	}

	protected override void CheckWinState()
	{
		if (!IsActive ()) return;

		bool bFallout = false;
		for (int x = 0; x < board_w; x++) {
			bFallout = true;
			// A column is a line when every cell equals the one above it and none is Unknown.
			for (int y = 1; y < board_h; y++) {
				if(GetFigureByIndices(x, y) != GetFigureByIndices(x, y - 1)
				   || this.GetFigureByIndices(x, y) == HrestikNolikFigure.Unknown)
				{//minigame is continue		
					bFallout = false;
					break;
				}
			}
			if (bFallout)
				break;
		}

		if (!bFallout) {
			for (int y = 0; y < board_h; y++) {
				bFallout = true;
				for (int x = 1; x < board_w; x++) {
					if(GetFigureByIndices(x, y) != GetFigureByIndices(x - 1, y)
					   || this.GetFigureByIndices(x, y) == HrestikNolikFigure.Unknown)
					{//minigame is continue		
						bFallout = false;
						break;
					}
				}
				if(bFallout)
					break;
			}
		}

		//diagonal
		if (!bFallout) {
			bFallout = true;
			for (int i = 1; i < board_w; i++) {
				if (GetFigureByIndices (i, i) != GetFigureByIndices (i - 1, i - 1) 
				    || this.GetFigureByIndices (i, i) == HrestikNolikFigure.Unknown) { //minigame is continue		
					bFallout = false;
					break;
				}
			}
		}
		//anti diagonal
		if (!bFallout) {
			bFallout = true;
			int j = 0;
			// Walks the anti-diagonal: on 3x3 it compares (2,0) with (1,1), then (1,1) with (0,2).
			for (int i = board_w-1; i > 0; i--) {
				if (GetFigureByIndices (i, j) != GetFigureByIndices (i - 1, j + 1) 
				    || this.GetFigureByIndices (i, j) == HrestikNolikFigure.Unknown) { //minigame is continue		
					bFallout = false;
					break;
				}
				j++;
			}
		}
		
		if (bFallout) {
			for (int i=0;i<zones.Count;i++)
			{
				zones[i].GetComponent<PRIRATIX.ClickableObject>().enabled = false;
			}

			if(current_turn == MinigameTurn.Computer)
			{
				
			}else if(current_turn == MinigameTurn.User)
			{
				current_turn = MinigameTurn.None;
				StartCoroutine(RefreshGame());
				return;
			}

			current_turn = MinigameTurn.None;
			SetWinState (true);

		} else {
			// No line and no empty slot means a draw, which also restarts the board.
			if(NeedRefreshGame())
			{
				current_turn = MinigameTurn.None;
				StartCoroutine(RefreshGame());
			}
		}
		
	}


	public bool NeedRefreshGame()
	{
		if (!IsActive())
			return false;
		for (int i = 0; i < active_objects.Count; i++) {
			if (active_objects[i] == null)
				return false;
		}
		return true;
	}
	
	public IEnumerator RefreshGame()
	{
		// Yielding null only waits one frame; the delay and reset below run either way.
		if (!NeedRefreshGame()) {
			yield return null;
		}
		yield return new WaitForSeconds(delay_check_refresh_by_seconds);
		for (int i = 0; i < zones.Count; i++) {
			if(active_objects[i] != null)
			{
				Destroy(active_objects[i].obj);
				active_objects[i] = null;
			}
			zones[i].GetComponent<PRIRATIX.ClickableObject>().enabled = true;
		}
		
		checkFirstTurn ();
	}
}

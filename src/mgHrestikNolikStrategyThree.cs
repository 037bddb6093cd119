/*
 * Picks the computer's cell on a 3x3 board by reading the controller through GetFigureByIndices
 * and reporting one (column, row) pair through the delegate. Candidate cells go into the shared
 * list as flat x, y pairs, cleared before each search. When the computer moved first it opens at
 * the center, or a corner in easy mode, then takes a random free corner, then completes its own
 * line, else blocks the user's (skipped in easy mode), else takes the first free cell. When the
 * user moved first it takes the center if free, then follows the same win, block, first-free
 * order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class mgHrestikNolikStrategyThree : IHrestikNolikSrategy {
	/// <summary>
	/// Set on every calculate call before any board read.
	/// </summary>
	private mgHrestikNolikController ref_controller;
	/// <summary>
	/// Even indexes hold columns and odd ones rows, so entry k is (list[2k], list[2k + 1]).
	/// </summary>
	private List<int> list = new List<int>();

	public override void calculate (CalculateDlg dlg, mgHrestikNolikController controller)
	{
		ref_controller = controller;
		if (controller.computer_first_turn) {
			StrategyForFirstTurn (dlg);
		} else {
			StrategyForSecondTurn (dlg);
		}
	}

	private int GetCountFigures()
	{
		int nCount = 0;
		for (int i = 0; i < this.ref_controller.board_w; i++)
			for (int j = 0; j < this.ref_controller.board_h; j++) {
			if (!compareFigure(i, j, HrestikNolikFigure.Unknown))
				nCount++;
		}

		return nCount;
	}

	/// <summary>
	/// Appends matching cells column by column: (0,0), (0,1), (0,2), (1,0) and so on.
	/// </summary>
	private void SelectFigureIndices(HrestikNolikFigure figure)
	{
		for (int i = 0; i < this.ref_controller.board_w; i++)
			for (int j = 0; j < this.ref_controller.board_h; j++) {
				if(compareFigure(i, j, figure))
				{
					list.Add(i);
					list.Add(j);
				}
			}		
	}

	private bool compareFigure(int i, int j, HrestikNolikFigure figure)
	{
		return ref_controller.GetFigureByIndices (i, j) == figure;
	}

	/// <summary>
	/// For each row, column and diagonal holding two of figure and one empty cell, appends that
	/// empty cell; coordinates are fixed at 0 to 2. For example, Nolik at (0,1) and (2,1) with
	/// (1,1) empty adds 1, 1.
	/// </summary>
	private void CheckIfCanMatch(HrestikNolikFigure figure)
	{
		for (int i = 0; i < ref_controller.board_h; i++) {
			if ( compareFigure (0, i, HrestikNolikFigure.Unknown)
			    && compareFigure (1, i, figure)
			    && compareFigure (2, i, figure)) {
				list.Add (0);
				list.Add (i);
			}
			if ( compareFigure (0, i, figure)
			    && compareFigure (1, i, HrestikNolikFigure.Unknown)	
			    && compareFigure (2, i, figure)) {
				list.Add (1);
				list.Add (i);
			}
			if ( compareFigure (0, i, figure)
			    && compareFigure (1, i, figure)	
			    && compareFigure (2, i, HrestikNolikFigure.Unknown)) {
				list.Add (2);
				list.Add (i);
			}
		}

		for (int i = 0; i < ref_controller.board_w; i++) {
			if ( compareFigure (i, 0, HrestikNolikFigure.Unknown)
			    && compareFigure (i, 1, figure)	
			    && compareFigure (i, 2, figure)) {
				list.Add (i);
				list.Add (0);
			}
			if ( compareFigure (i, 0, figure)
			    && compareFigure (i, 1, HrestikNolikFigure.Unknown)	
			    && compareFigure (i, 2, figure)) {
				list.Add (i);
				list.Add (1);
			}
			if ( compareFigure (i, 0, figure)
			    && compareFigure (i, 1, figure)	
			    && compareFigure (i, 2, HrestikNolikFigure.Unknown)) {
				list.Add (i);
				list.Add (2);
			}
		}
		
		//Diagonal
		if ( compareFigure (0, 0, HrestikNolikFigure.Unknown)
		    && compareFigure (1, 1, figure)	
		    && compareFigure (2, 2, figure)) {
			list.Add (0);
			list.Add (0);
		}
		if ( compareFigure (0, 0, figure)
		    && compareFigure (1, 1, HrestikNolikFigure.Unknown)	
		    && compareFigure (2, 2, figure)) {
			list.Add (1);
			list.Add (1);
		}
		if ( compareFigure (0, 0, figure)
		    && compareFigure (1, 1, figure)	
		    && compareFigure (2, 2, HrestikNolikFigure.Unknown)) {
			list.Add (2);
			list.Add (2);
		}
		
		if ( compareFigure (2, 0, HrestikNolikFigure.Unknown)
		    && compareFigure (1, 1, figure)	
		    && compareFigure (0, 2, figure)) {
			list.Add (2);
			list.Add (0);		
		}
		if ( compareFigure (2, 0, figure)
		    && compareFigure (1, 1, HrestikNolikFigure.Unknown)	
		    && compareFigure (0, 2, figure)) {
			list.Add (1);
			list.Add (1);		
		}
		if ( compareFigure (2, 0, figure)
		    && compareFigure (1, 1, figure)	
		    && compareFigure (0, 2, HrestikNolikFigure.Unknown)) {
			list.Add (0);
			list.Add (2);
		}
	}

	/// <summary>
	/// Returns the pair listed most often, since a cell that closes two lines is added twice; ties
	/// keep the earliest pair and an empty list gives (-1, -1). For example, [1,1, 2,0, 1,1] yields
	/// (1,1).
	/// </summary>
	private void checkMaxCombinationsChecked(out int i, out int j)
	{
		i = -1;
		j = -1;

		if (list.Count > 0) {
			int index = -1;
			int jndex = -1;
			int max = 0;
			int current = 0;
			for (int k=0;k<list.Count;k+=2)
			{
				current = 0;
				for(int jj=0;jj<list.Count;jj+=2)
				{
					if(list[k] == list[jj] && list[k+1] == list[jj+1])
					{
						current++;
						if(current > max)
						{
							max = current;
							index = list[k];
							jndex = list[k+1];
						}
					}
				}
			}

			i = index;
			j = jndex;
		}
	}

	private void StrategyForFirstTurn(CalculateDlg dlg)
	{
		bool isEasyMode = (ref_controller) && ref_controller.EasyMode;
		// No figures yet: corner (0,0) in easy mode, center (1,1) otherwise.
		if (GetCountFigures () == 0) {
			if (dlg != null) {
				if(isEasyMode)
					dlg (0, 0);
				else
					dlg (1, 1);
			}
		} else if (GetCountFigures () == 2) {
			// Two figures on the board means this is the computer's second move: a random free
			// corner.
			list.Clear();
			if(compareFigure (0, 0, HrestikNolikFigure.Unknown))
			{
				list.Add(0);
				list.Add(0);
			}
			if(compareFigure (0, 2, HrestikNolikFigure.Unknown))
			{
				list.Add(0);
				list.Add(2);
			}
			if(compareFigure (2, 0, HrestikNolikFigure.Unknown))
			{
				list.Add(2);
				list.Add(0);
			}
			if(compareFigure (2, 2, HrestikNolikFigure.Unknown))
			{
				list.Add(2);
				list.Add(2);
			}

			int count = list.Count / 2;
			// With three free corners, a value of 0.5 gives rnd = 1, the second pair added.
			int rnd = (int)(UnityEngine.Random.value*count);

			if (dlg != null) {
				dlg(list[rnd*2], list[rnd*2+1]);
			}
		} else {
			int idx = -1;
			int jdx = -1;
			// Own figure first, so a winning cell is chosen before a blocking one.
			HrestikNolikFigure searchFigure = (ref_controller.computer_figure == HrestikNolikFigure.Hrestik) ? HrestikNolikFigure.Hrestik : HrestikNolikFigure.Nolik;
			list.Clear ();
			CheckIfCanMatch (searchFigure);
			checkMaxCombinationsChecked (out idx, out jdx);

			if (idx > -1 && jdx > -1) {
				if (dlg != null) {
					dlg (idx, jdx);
				}
			} else {
				if(!isEasyMode)
				{
					// The user's figure: a cell found here blocks a line the user could complete
					// next.
					searchFigure = (ref_controller.computer_figure == HrestikNolikFigure.Hrestik) ? HrestikNolikFigure.Nolik : HrestikNolikFigure.Hrestik;
					list.Clear ();
					CheckIfCanMatch (searchFigure);
					checkMaxCombinationsChecked (out idx, out jdx);
					if (idx > -1 && jdx > -1) {
						if (dlg != null) {
							dlg (idx, jdx);
						}
					} else {
						list.Clear ();
						SelectFigureIndices (HrestikNolikFigure.Unknown);
						if (list.Count > 1) {
							if (dlg != null) {
								dlg (list [0], list [1]);
							}
						}
					}
				}
				else
				{
					// Easy mode skips blocking and takes the first free cell.
					list.Clear ();
					SelectFigureIndices (HrestikNolikFigure.Unknown);
					if (list.Count > 1) {
						if (dlg != null) {
							dlg (list [0], list [1]);
						}
					}
				}
			}
		}
	}

	private void StrategyForSecondTurn(CalculateDlg dlg)
	{
		// Answers the user's first move with the center; if the user took it, nothing can be won
		// or blocked yet and the first free cell (0,0) is chosen.
		if (GetCountFigures () == 1 && compareFigure(1, 1, HrestikNolikFigure.Unknown)) {
			if (dlg != null) {
				dlg (1, 1);
			}
			return;
		}
		int idx = -1;
		int jdx = -1;
		HrestikNolikFigure searchFigure = (ref_controller.computer_figure == HrestikNolikFigure.Hrestik) ? HrestikNolikFigure.Hrestik : HrestikNolikFigure.Nolik;
		list.Clear ();
		CheckIfCanMatch (searchFigure);
		checkMaxCombinationsChecked (out idx, out jdx);
		
		if (idx > -1 && jdx > -1) {
			if (dlg != null) {
				dlg (idx, jdx);
			}
		} else {
			searchFigure = (ref_controller.computer_figure == HrestikNolikFigure.Hrestik) ? HrestikNolikFigure.Nolik : HrestikNolikFigure.Hrestik;
			list.Clear ();
			CheckIfCanMatch (searchFigure);
			checkMaxCombinationsChecked (out idx, out jdx);
			if (idx > -1 && jdx > -1) {
				if (dlg != null) {
					dlg (idx, jdx);
				}
			} else {
				list.Clear ();
				SelectFigureIndices (HrestikNolikFigure.Unknown);
				if (list.Count > 1) {
					if (dlg != null) {
						dlg (list [0], list [1]);
					}
				}
			}
		}
	}
}

/*
 * Base for computer move strategies; overrides report a cell through dlg, and this default reports
 * none.
 */
using UnityEngine;

public class IHrestikNolikSrategy {

	public delegate void CalculateDlg(int i, int j);

	public virtual void calculate(CalculateDlg dlg, mgHrestikNolikController controller)
	{
		
	}
}

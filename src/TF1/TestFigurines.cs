/*
 * Passes when every figurine in the assigned collection is collected, and lists each missing
 * figurine in the log and on the label. An unassigned collection counts as success and adds no
 * report lines.
 */
using UnityEngine;
using PRIRATIX;

namespace TF1
{
    public class TestFigurines : TestBase
    {
        public Collection FigurinesCollection;

        public override void CheckResults()
        {
            _isSuccess = true;
            if (FigurinesCollection)
            {
                foreach (CollectionItem item in FigurinesCollection.GetAllItems())
                {
                    if (!item.Collected)
                    {
                        _isSuccess = false;
                        // One uncollected figurine is enough to fail, so the scan stops there.
                        break;
                    }
                }
            }
        }

        public override void DetailedReport(UILabel label)
        {
            if (FigurinesCollection)
            {
                foreach (CollectionItem item in FigurinesCollection.GetAllItems())
                {
                    if (!item.Collected)
                    {
                        string msg = "Figurine " + item.Name + " is not collected!";
                        Debug.Log(msg);
                        label.text += msg + "\n";
                    }
                }
            }
        }
    }
}

/*
 * Checks that every item in three fact collections is collected and lists the missing ones. Both
 * methods run only when the sisters collection is assigned; the other two are then read without a
 * check of their own. CheckResults starts from success and clears it at the first uncollected
 * item, but all three loops still run. DetailedReport logs a labelled line for every uncollected
 * item in all three collections and appends it to the label.
 */
using UnityEngine;
using PRIRATIX;

namespace TF1
{
    public class TestFacts : TestBase
    {
        public Collection SistersFactsCollection;
        public Collection MothersFactsCollection;
        public Collection AdmissionsFactsCollection;

        public override void CheckResults()
        {
            _isSuccess = true;
            // Only this collection's assignment guards the block, so the mothers and admissions
            // collections must also be assigned whenever this one is.
            if (SistersFactsCollection)
            {
                foreach (CollectionItem item in SistersFactsCollection.GetAllItems())
                {
                    if (!item.Collected)
                    {
                        _isSuccess = false;
                        // Leaves only this loop; the next collection is still scanned, but the
                        // result cannot return to true.
                        break;
                    }
                }

                foreach (CollectionItem item in MothersFactsCollection.GetAllItems())
                {
                    if (!item.Collected)
                    {
                        _isSuccess = false;
                        break;
                    }
                }

                foreach (CollectionItem item in AdmissionsFactsCollection.GetAllItems())
                {
                    if (!item.Collected)
                    {
                        _isSuccess = false;
                        break;
                    }
                }
            }
        }

        public override void DetailedReport(UILabel label)
        {
            if (SistersFactsCollection)
            {
                foreach (CollectionItem item in SistersFactsCollection.GetAllItems())
                {
                    if (!item.Collected)
                    {
                        string msg = "Sisters fact " + item.Name + " is not collected!";
                        Debug.Log(msg);
                        // Each entry ends with a newline, so entries stack beneath any text
                        // already in the label.
                        label.text += msg + "\n";
                    }
                }

                foreach (CollectionItem item in MothersFactsCollection.GetAllItems())
                {
                    if (!item.Collected)
                    {
                        string msg = "Mothers fact " + item.Name + " is not collected!";
                        Debug.Log(msg);
                        label.text += msg + "\n";
                    }
                }

                foreach (CollectionItem item in AdmissionsFactsCollection.GetAllItems())
                {
                    if (!item.Collected)
                    {
                        string msg = "Admissions fact " + item.Name + " is not collected!";
                        Debug.Log(msg);
                        label.text += msg + "\n";
                    }
                }
            }
        }
    }
}

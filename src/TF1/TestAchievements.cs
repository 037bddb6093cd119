/*
 * Checks whether every achievement in an assigned collection has been collected, and reports the
 * missing ones. CheckResults starts from success and clears it at the first non-group, non-hidden
 * achievement that is not collected, with groups skipped as a whole. DetailedReport walks the same
 * items but expands each group and logs every uncollected member, then appends one line per
 * missing item to the label. With no collection assigned, the check passes and the report adds
 * nothing.
 */
using UnityEngine;
using PRIRATIX;

namespace TF1
{
    public class TestAchievements : TestBase
    {
        public Collection AchievementsCollection;

        public override void CheckResults()
        {
            // Starts as a pass, so an unassigned or empty collection counts as success.
            _isSuccess = true;
            if (AchievementsCollection)
            {
                foreach (CollectionItem item in AchievementsCollection.GetAllItems())
                {
                    if (item is Achievement)
                    {
                        Achievement achievement = item as Achievement;
                        // A group's own collected flag is not judged here; hidden achievements are
                        // skipped entirely.
                        if (achievement.IsGroup || achievement.IsHidden)
                        {
                            continue;
                        }
                        if (!achievement.Collected)
                        {
                            _isSuccess = false;
                            break;
                        }
                    }
                }
            }
        }

        public override void DetailedReport(UILabel label)
        {
            if (AchievementsCollection)
            {
                foreach (CollectionItem item in AchievementsCollection.GetAllItems())
                {
                    if (item is Achievement)
                    {
                        Achievement achievement = item as Achievement;
                        if (achievement.IsHidden)
                        {
                            continue;
                        }
                        if (achievement.IsGroup)
                        {
                            // Group members are reported one by one, and their own hidden flag is
                            // not checked.
                            foreach (CollectionItem itemInGroup in achievement.ItemsInGroup)
                            {
                                if (!itemInGroup.Collected)
                                {
                                    string msg = "Achievement " + itemInGroup.Name + " is not collected!";
                                    Debug.Log(msg);
                                    // The line is appended, so the label keeps any text that was
                                    // already in it.
                                    label.text += msg + "\n";
                                }
                            }
                        }
                        else
                        {
                            if (!achievement.Collected)
                            {
                                string msg = "Achievement " + achievement.Name + " is not collected!";
                                Debug.Log(msg);
                                label.text += msg + "\n";
                            }
                        }
                    }
                }
            }
        }
    }
}

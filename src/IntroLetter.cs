using UnityEngine;
using PRIRATIX;

/// <summary>
/// Конкретная кнопка.
/// </summary>
public class IntroLetter : ButtonBase
{
    public Adv.advActionMB actionTap;

    /// <summary>
    /// При нажатии
    /// </summary>
    protected override void OnClick()
    {
        // Tapping with no action assigned does nothing.
        if (actionTap)
        {
            actionTap.Execute();
        }
    }
}

/*
 * Enforces an order on a SwitchController's switches. Each time a switch reports its right state,
 * the list is scanned from the start, and the attempt is rejected if an earlier switch is not in
 * its right state. Rejection runs a coroutine that disables every switch and waits TurnOffTime. It
 * then plays the wrong-input effects, calls SwitchState(true) on each switch that was in its right
 * state, and re-enables them all.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace Minigames {

/// <summary>
/// Поскольку используюстя три отдельный контроллера (Switches; Minigame; Password), для начала игры
/// необходимо уведоить систему о кол-ве свитчей.
/// </summary>

[RequireComponent(typeof(SwitchController))]
public class Password : MonoBehaviour {

    protected SwitchController switchController;
    protected List<Switch> Switches;
    public PRIRATIX.gzEffect OnWrongEffect;
    public PRIRATIX.gzEffect OnWrongEffect_EachSwitch;

    public float TurnOffTime = 0.5f;

    void Awake() {

        switchController = GetComponent<SwitchController>();
        Switches = switchController.Switches;
        // Only switches already in the list at Awake get the handler; Switches holds the
        // controller's list by reference.
        foreach (Switch sw in Switches) {
            sw.OnSwitchRightState += sw_OnSwitchRightState;
        }
    }

    /// <summary>
    /// Поймаем событие включения нажатого свитча.
    /// </summary>
    /// <param name="_switch"></param>
    private void sw_OnSwitchRightState(Switch _switch) {
        // Example with switches A, B, C: turning B right while A is wrong hits the break at A and
        // starts the reset, while turning B right after A returns at B. If every switch is right
        // and none matches _switch, the loop also ends and the reset runs.
        foreach (Switch sw in Switches) {
            if (sw.IsInRightState && sw == _switch) {
                return;
            }
            if (!sw.IsInRightState) {
                break;
            }
        }
        StartCoroutine(TurnSwitchesOff());
    }

    private IEnumerator TurnSwitchesOff() {
        foreach (Switch sw in Switches) {
            sw.SetEnabled(false);
        }

        yield return new WaitForSeconds(TurnOffTime);

        if (OnWrongEffect != null) {
            PRIRATIX.gzEffect.InstantiateEffect(OnWrongEffect, transform, false, true);
        }

        foreach (Switch sw in Switches) {
            if (sw.IsInRightState) {
                sw.SwitchState(true);
                if (OnWrongEffect_EachSwitch != null) {
                    PRIRATIX.gzEffect.InstantiateEffect(OnWrongEffect_EachSwitch, sw.transform, true, true);
                }
            }
        }
        
        foreach (Switch sw in Switches) {
            sw.SetEnabled(true);
        }
    }
}

}

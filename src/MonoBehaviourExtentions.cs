/*
 * Lets a coroutine wait until several yield instructions have all finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

public static class MonoBehaviourExtentions
{
    public delegate void _WaitForCoroutinesCallback();

    public static Coroutine WaitForCoroutines(this MonoBehaviour mb, params YieldInstruction[] args)
    {
        return mb.StartCoroutine(_WaitForCoroutines(mb, args));
    }

    /// <summary>
    /// Starts one child coroutine on mb for each instruction, and they all share a counter captured
    /// by the lambda. Each child decrements the counter once its instruction completes, and the
    /// loop yields every frame until the count reaches zero. An empty args array ends at once
    /// without yielding.
    /// </summary>
    public static IEnumerator _WaitForCoroutines(this MonoBehaviour mb, YieldInstruction[] args)
    {
        int coroutine_count = 0;

        foreach (YieldInstruction yield_inst in args)
        {
            coroutine_count++;
            mb.StartCoroutine(_WaitForSingleCoroutine(mb, () =>
              {
                  coroutine_count--;
              }, yield_inst));
        }

        while(coroutine_count > 0)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Yields the single instruction and then reports completion through cb. The outer wait depends
    /// on cb running exactly once per instruction.
    /// </summary>
    public static IEnumerator _WaitForSingleCoroutine(this MonoBehaviour mb, _WaitForCoroutinesCallback cb, YieldInstruction instruction)
    {
        yield return instruction;
        cb();
    }
}

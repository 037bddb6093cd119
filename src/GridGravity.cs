using UnityEngine;
using System.Collections;
using DG.Tweening;
using PRIRATIX;
using Minigames;

public class GridGravity : MonoBehaviour
{
    public gzEffect FallBeginEffect;
    public gzEffect FallEndEffect;

    bool bNeedUpdate = false;
    GridItem Item = null;
    bool bFalling = false;


    /// <summary>
    /// Starts in the falling state so broadcasts during scene loading are ignored until Start has
    /// waited a frame.
    /// </summary>
    void Awake()
    {
        bFalling = true;
    }

	IEnumerator Start ()
	{
        // item component
        Item = GetComponent<GridItem>();
        if (!Item)
            Debug.LogError("GridGravity: GridItem component are requaired");

        // move event
        GridItem.OnItemMovedBroadcast += GridItem_OnItemMovedBroadcast;

        // wait for load
        yield return null;

        // disable falling
        bFalling = false;

        // start first update gravity
        GridItem_OnItemMovedBroadcast(null);
    }

    void OnDestroy()
    {
        GridItem.OnItemMovedBroadcast -= GridItem_OnItemMovedBroadcast;
    }

    void GridItem_OnItemMovedBroadcast(GridItem item)
    {
        if (bFalling)
            return;             // контроллер сам так обновил сетку, не нужно самому на это реагировать

        // Several broadcasts in one frame start only one coroutine.
        if (!bNeedUpdate)
            StartCoroutine(UpdateGravity());

        bNeedUpdate = true;     // пометка о том, что нужно обновить гравитацию
    }

    IEnumerator UpdateGravity()
    {
        int equal_count = 0;

        // минимум два кадра - вдруг некоторые эвенты приходят с задержкой
        while(equal_count<2)
        {
            yield return null;

            int NewX, NewY;
            Item.TestMoveInDirection(Item.X, Item.Y, 0, -1, out NewX, out NewY);

            if(Item.Y == NewY)
                equal_count++;
            else
                equal_count = 0;

            if(Item.Y != NewY)      // шаг падения
                ExecuteFall(NewX, NewY);
        }

        // All Done
        bNeedUpdate = false;
    }


    void ExecuteFall(int NewX, int NewY)
    {
         // первый шаг - удаляем из сетки
        bFalling = true;
        Item.controller.MoveItemInGrid(Item, Item.X, Item.Y, NewX, NewY);

        // второй шаг - ставим сразу на сетку
        Vector3 p = transform.position;
        Item.SetPositionToGrid(NewX, NewY);

        // save pos
        Item.SavePosition();

        // третий шаг - перемещение визуального представления
        transform.DOMove(p, Item.controller.TweakingTime).From().OnComplete(OnMoveComplete);

        // звуки и эффекты
        if(FallBeginEffect)
            gzEffect.InstantiateEffect(FallBeginEffect, transform, false, true);

    }

    void OnMoveComplete()
    {
        bFalling = false;

        if (FallEndEffect)
            gzEffect.InstantiateEffect(FallEndEffect, transform, false, true);
    }

}

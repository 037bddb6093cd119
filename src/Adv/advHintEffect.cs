/*
 * Singleton that plays the visual hint whenever the map or a hidden-object controller broadcasts
 * one, except during autoplay. A hint may first reveal an inventory item. After the time that
 * takes, an effect flies for one second from this object's screen position to the item or target,
 * then a highlight effect appears there, and both are removed 1.7 seconds later. In series mode
 * with an item, a second flight continues from the item to the target. A hint towards a Back zone
 * adds a move-back effect. Stage effects are tracked so disabling the component destroys them.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Adv
{
    public class advHintEffect : PRIRATIX.SingletonMB<advHintEffect>
    {
        [Tooltip("Префаб c эффектом для 1-го этапа хинта (полет к цели).")]
        public PRIRATIX.gzEffect EffectPrefabStage1;

        [Tooltip("Префаб c эффектом для 2-го этапа хинта (выделение цели).")]
        public PRIRATIX.gzEffect EffectPrefabStage2;

        [Tooltip("Префаб c доп. эффектом, когда хинт указывает на переход назад (показывается в конце).")]
        public PRIRATIX.gzEffect EffectPrefabMoveBack;

        /// <summary>
        /// Shared by every hint in progress: set in OnHint and read later by DelayStartEffect and
        /// Stage2, so a newer hint overwrites it for older ones still running.
        /// </summary>
        private bool bMoveBack = false;

        /// <summary>
        /// Static redirect target: when set, a hint at a Back zone flies to this object instead,
        /// and the Back zone itself only receives the move-back effect.
        /// </summary>
        private static GameObject OnMoveBackTarget = null;

        [Tooltip("Если стоит отметка, то хинт показывает последовательно, на итем, затем на цель. Иначе - одновременно и на итем, и на цель.")]
        public bool InSeries = true;

        /// <summary>
        /// Stage effects are added when created and removed when DelayedEndEffect destroys them;
        /// the move-back effect is never listed and destroys itself.
        /// </summary>
        private List<PRIRATIX.gzEffect> EffectsIsRunning = new List<PRIRATIX.gzEffect>();

        /// <summary>
        /// Optional hook that may replace the move-back effect position; it receives the Back zone
        /// and its collider center by reference and returns true to apply the changed value.
        /// </summary>
        private static BackEffectDelegate mBackEffectDelegate = null;
        public delegate bool BackEffectDelegate(GameObject obj, ref Vector3 refVec);

        public static void SetBackDelegate(BackEffectDelegate del)
        {
            mBackEffectDelegate = del;
        }

        public static void SetOnMoveBackTarget(GameObject obj)
        {
            OnMoveBackTarget = obj;
        }

        void Start()
        {

        }

        void OnEnable()
        {
            advMap.OnHint += OnHint;
            advHOControllerBase.OnHintBroadcast += OnHint;
        }

        void OnDisable()
        {
            advMap.OnHint -= OnHint;
            advHOControllerBase.OnHintBroadcast -= OnHint;

            // чистим эффекты
            foreach (PRIRATIX.gzEffect effect in EffectsIsRunning)
            {
                if (effect != null)
                {
                    GameObject.Destroy(effect.gameObject);
                }
            }
            EffectsIsRunning.Clear();
        }

        void OnHint(GameObject target, GameObject item, bool bMove)
        {
            if (advAutoPlay.Instance.IsEnabled)
            {
                return;
            }

            float waitInventoryTime = 0.0f;
            if (item && item.GetComponent<advInventoryItemVisual>() != null)
            {
                advInventoryVisual_Base inventoryVisual = FindObjectOfType<advInventoryVisual_Base>();
                if (inventoryVisual)
                {
                    // ShowItem returns how long to wait before the effect starts, so the flight
                    // begins once the item is shown.
                    waitInventoryTime = inventoryVisual.ShowItem(item.GetComponent<advInventoryItemVisual>().InventoryItem, 5.0f, false, true);
                }
            }
            // The coroutine yields before reading bMoveBack, so the assignment below still applies
            // to this hint.
            StartCoroutine(DelayStartEffect(target, item, bMove, waitInventoryTime));

            // Часто бывает, что HO встаёт от того, что в Hidden логике делается сравнение с последним посещённым местом, а хинт указывает на зону перехода назад.
            // В таком случае, проигрываем второй эффект в конце, когда хинт прошёл до нужного места.
            bMoveBack = false;
            if (bMove && target)
            {
                PRIRATIX.ClickableObject cmpClick = target.GetComponent<PRIRATIX.ClickableObject>();
                // A hint counts as moving back only when it is a move hint and the target's cursor
                // is named Back.
                if (cmpClick && cmpClick.Cursor && cmpClick.Cursor.Name == "Back")
                {
                    bMoveBack = true;
                }
            }
        }

        IEnumerator DelayStartEffect(GameObject target, GameObject item, bool bMove, float waitTime)
        {
            yield return new WaitForSeconds(waitTime);

            // Часто бывает, что HO встаёт от того, что в Hidden логике делается сравнение с последним посещённым местом, а хинт указывает на зону перехода назад.
            // В таком случае, проигрываем второй эффект в конце, когда хинт прошёл до нужного места.
            GameObject trgBackZone = null;
            // With a redirect set and a Back-zone target, the zone is kept in trgBackZone for the
            // move-back effect and the flight goes to OnMoveBackTarget.
            if (OnMoveBackTarget != null && target != null && bMoveBack && bMove)
            {
                trgBackZone = target;
                target = OnMoveBackTarget;
            }

            if (InSeries)
            {
                if (target)
                {
                    // Series mode passes the item so Stage1 flies to it first and chains to the
                    // target; parallel mode starts independent flights to each.
                    Stage1(target, item, false, new Vector3(0, 0, 0), trgBackZone);
                }
            }
            else
            {
                if (target)
                {
                    Stage1(target, null, false, new Vector3(0, 0, 0), trgBackZone);
                }

                if (item)
                {
                    Stage1(item, null, false, new Vector3(0, 0, 0), trgBackZone);
                }
            }
        }

        void Stage1(GameObject _target, GameObject _item, bool _bHavePosition, Vector3 _position, GameObject trgBackZone = null)
        {
            // Визуальная часть эффекта.
            GameObject trgObject = _item ? _item : _target;

            // Если это 1 шаг в последовательном эффекте хинта, то _bHavePosition = false.
            // То есть в этом случае клонируем префаб и запускаем от него эффект к trgObject.

            PRIRATIX.gzEffect InstatiatedEffectPrefab = null;
            if (EffectPrefabStage1 == null)
            {
                Debug.LogError("advHintEffect::OnHint: EffectPrefabStage1 == null");
            }
            else
            {
                // The first instance only serves to compute a start position in the effect's
                // camera space; it is cloned at that position under the target's parent and then
                // destroyed.
                InstatiatedEffectPrefab = PRIRATIX.gzEffect.InstantiateEffect(EffectPrefabStage1, trgObject.transform, false, true);
                if (InstatiatedEffectPrefab == null)
                {
                    Debug.LogError("advHintEffect::OnHint: Cant instantiate EffectPrefabStage1 from prefab");
                }
                else
                {
                    InstatiatedEffectPrefab.transform.position = _bHavePosition ? _position : GetStartPosition(InstatiatedEffectPrefab.gameObject);

                    // Клонируем для запуска анимации.
                    // И уничтожаем префаб, чтоб он нас не смущал.
                    GameObject GameObjectStage1 = Instantiate(InstatiatedEffectPrefab.gameObject, InstatiatedEffectPrefab.transform.position, new Quaternion()) as GameObject;
                    GameObjectStage1.transform.parent = trgObject.transform.parent;
                    GameObjectStage1.transform.localScale = InstatiatedEffectPrefab.transform.localScale;
                    Destroy(InstatiatedEffectPrefab.gameObject);

                    InstatiatedEffectPrefab = GameObjectStage1.GetComponent<PRIRATIX.gzEffect>();

                    // DOTween moves the clone to the end point over one second with snapping on;
                    // DelayedStage2 waits the same second.
                    InstatiatedEffectPrefab.transform.DOMove(GetEndPosition(trgObject, InstatiatedEffectPrefab.gameObject), 1.0f, true);

                    // Для удаления эффекта (если юзер раньше закроет окно).
                    EffectsIsRunning.Add(InstatiatedEffectPrefab);
                }
            }

            // Часть, отвечающая за следующий шаг.
            GameObject nextTarget = (trgObject == _target) ? null : _target;
            // nextTarget is set only when the flight went to an item first, which makes
            // DelayedStage2 chain a second flight to the real target.
            StartCoroutine(DelayedStage2(trgObject, InstatiatedEffectPrefab, nextTarget, 1.0f, trgBackZone));
        }

        /// <summary>
        /// Runs one second after Stage1; the highlight is skipped if the flight effect could not be
        /// created.
        /// </summary>
        IEnumerator DelayedStage2(GameObject target, PRIRATIX.gzEffect effectStage1, GameObject nextTarget, float waitTime, GameObject trgBackZone = null)
        {
            yield return new WaitForSeconds(waitTime);

            // Часть, отвечающая за этап выделения цели на сцене. Собственно, только он воспроизводится после хинта по предмету, если хинт по локации не активен.
            if (effectStage1 != null)
            {
                effectStage1.StopEffect();
            }

            if (target && effectStage1)
            {
                Stage2(target, effectStage1, trgBackZone);
            }

            // Часть, отвечающая за следующий шаг, если хинт сразу указывает на две цели.
            if (nextTarget)
            {
                // The chained flight starts where the first one ended and gets no trgBackZone, so
                // any move-back effect it triggers lands on the target itself.
                Stage1(nextTarget, null, true, effectStage1.transform.position);
            }
        }

        void Stage2(GameObject target, PRIRATIX.gzEffect effectStage1, GameObject trgBackZone = null)
        {
            // Эффект на месте назначения.
            PRIRATIX.gzEffect InstatiatedEffect = null;
            if (EffectPrefabStage2 == null) 
            {
                Debug.LogError("advHintEffect::OnHint: EffectPrefabStage2 == null");
            }
            else
            {
                InstatiatedEffect = PRIRATIX.gzEffect.InstantiateEffect(EffectPrefabStage2, target.transform, false, true);
                if (InstatiatedEffect == null)
                {
                    Debug.LogError("advHintEffect::OnHint: Cant instantiate EffectPrefabStage2 from prefab");
                }
                else
                {
                    // The highlight sits at the same point the flight was heading to.
                    InstatiatedEffect.transform.position = GetEndPosition(target, InstatiatedEffect.gameObject);

                    // Для удаления эффекта (если юзер раньше закроет окно).
                    EffectsIsRunning.Add(InstatiatedEffect);
                }
            }
                
            // Timeline from Stage1: flight 1s, highlight appears at 1s, both removed at 2.7s, and
            // the move-back effect appears at 1.5s.
            StartCoroutine(DelayedEndEffect(effectStage1, InstatiatedEffect, target, 1.7f));

            if (bMoveBack)
            {
                StartCoroutine(DelayedBackEffect(target, 0.5f, trgBackZone));
            }
        }

        IEnumerator DelayedBackEffect(GameObject target, float waitTime, GameObject trgBackZone = null)
        {
            yield return new WaitForSeconds(waitTime);

            // Prefers the real Back zone over a redirected target.
            if (trgBackZone != null)
            {
                target = trgBackZone;
            }
                
            if (EffectPrefabMoveBack && target)
            {
                PRIRATIX.gzEffect effectMoveBack = PRIRATIX.gzEffect.InstantiateEffect(EffectPrefabMoveBack, target.transform, false, true);
                if (effectMoveBack)
                {
                    bool needRecalc = true;
                    Collider2D col2D = target.GetComponent<Collider2D>();

                    if (trgBackZone != null && mBackEffectDelegate != null && col2D)
                    {
                        Vector3 refVec = col2D.bounds.center;
                        if (mBackEffectDelegate.Invoke(trgBackZone.gameObject, ref refVec))
                        {
                            effectMoveBack.transform.position = refVec;
                            needRecalc = false;
                        }
                    }

                    if (needRecalc && col2D)
                    {
                        effectMoveBack.transform.position = col2D.bounds.center;
                    }

                    // Inactive effects are destroyed at once instead of waiting for their
                    // animation callback.
                    if (effectMoveBack.isActiveAndEnabled)
                    {
                        effectMoveBack.WaitForAnimation(() =>
                        {
                            Destroy(effectMoveBack.gameObject);
                        });
                    }
                    else
                    {
                        Destroy(effectMoveBack.gameObject);
                    }
                }
            }
        }

        IEnumerator DelayedEndEffect(PRIRATIX.gzEffect effectStage1, PRIRATIX.gzEffect effectStage2, GameObject target, float waitTime)
        {
            yield return new WaitForSeconds(waitTime);

            // Часть, отвечающая за окончание эффекта.
            if (effectStage1 != null)
            {
                // Removing before destroying keeps the list limited to effects still alive for
                // OnDisable.
                if (EffectsIsRunning.Contains(effectStage1))
                {
                    EffectsIsRunning.Remove(effectStage1);
                }
                    
                Destroy(effectStage1.gameObject);
            }

            if (effectStage2 != null)
            {
                if (EffectsIsRunning.Contains(effectStage2))
                {
                    EffectsIsRunning.Remove(effectStage2);
                }

                Destroy(effectStage2.gameObject);
            }
        }



        Vector3 GetStartPosition(GameObject effect)
        {
            Vector3 position = new Vector3(0.0f, 0.0f, 0.0f);

            // Рассчитываем координаты для первого эффекта.
            Camera boss = PRIRATIX.GestureManager.FindObjectRenderCamera(gameObject);
            Camera trg  = PRIRATIX.GestureManager.FindObjectRenderCamera(effect);

            if (boss && trg)
            {
                // Maps this component's position from its render camera to the effect's camera
                // through screen space, with z flattened to 0; if either camera is missing, the
                // origin is returned.
                position = trg.ScreenToWorldPoint(boss.WorldToScreenPoint(transform.position));
                position.z = 0.0f;
            }

            return position;
        }

        Vector3 GetEndPosition(GameObject target, GameObject effect)
        {
            Vector3 position = new Vector3(0.0f, 0.0f, 0.0f);

            // Рассчитываем координаты для второго эффекта.
            Collider2D col2D = target.GetComponent<Collider2D>();
            if (col2D != null)
            {
                // Для перетаскиваемых предметов тоже нужно смещение хитзоны, чтоб эффект хинта не прыгал.
                PRIRATIX.ClickableObject cmpClick = target.GetComponent<PRIRATIX.ClickableObject>();
                // For a hit zone flagged InverseHitZone, the point is offset from the upper-right
                // corner: bounds max (100, 50, 0) becomes (110, 60, 0).
                if (cmpClick && cmpClick.InverseHitZone)
                {
                    // Смещение искусственное, это не правильный способ, но надо пилить проект дальше, а этому совершенно условно и не имеет значения.
                    // мы не делаем суперточный хинт, и эффект будет крутиться вокруг смещения, а не непосредственно вокруг предмета.
                    // коллайдер смещён, когда первое условие нижней ветки. если коллайдер не смещён, то должен сработать второй вариант.
                    position = col2D.bounds.max + new Vector3(10.0f, 10.0f, 0.0f);
                }
                else
                {
                    position = col2D.bounds.center;
                }
                
            }
            else
            {
                // Falls back to a 3D collider; with neither collider, the origin is converted.
                Collider col = target.GetComponent<Collider>();
                if (col != null)
                {
                    position = col.bounds.center;
                }
            }

            Camera boss, trg;
            // Objects on the Zoom Layer are drawn through the Zoom Texture Layer camera, so that
            // camera gives their screen position.
            if (LayerMask.LayerToName(target.layer) == "Zoom Layer")
            {
                boss = PRIRATIX.GestureManager.FindLayerCamera(LayerMask.NameToLayer("Zoom Texture Layer"));
            }
            else
            {
                boss = PRIRATIX.GestureManager.FindObjectRenderCamera(target);
            }
            trg = PRIRATIX.GestureManager.FindObjectRenderCamera(effect);

            if (trg && boss)
            {
                position = trg.ScreenToWorldPoint(boss.WorldToScreenPoint(position));
                position.z = 0.0f;
            }

            return position;
        }
    }
}
